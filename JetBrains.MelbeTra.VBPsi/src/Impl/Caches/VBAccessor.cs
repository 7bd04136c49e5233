/*
 * Cached declared element for a Visual Basic accessor. Refresh takes the accessor's keyword token
 * from its tree node and turns it into an AccessorKind, which then persists through serialization
 * next to the base class's data. It answers every kind query as an accessor only, returns itself
 * from ToAccessor and null for method or operator, and reports no type parameters and no super
 * members. Because its parent is the owning property or event rather than a type part, the
 * containing type is reached through that owner.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
  [Serializable]
  internal sealed class VBAccessor : VBFunction, IAccessor
  {
    /// <summary>
    /// Assigned only by Refresh and by the serialization constructor; Kind returns it unchanged.
    /// </summary>
    private AccessorKind myKind;

    /// <summary>
    /// Construction goes through Refresh, so a new element and a reused one fill their state along
    /// the same path.
    /// </summary>
    public VBAccessor(IAccessorDeclaration declaration)
    {
      Refresh(declaration);
    }

    /// <summary>
    /// Reuse is limited to accessor declarations because Refresh asserts and casts to
    /// IAccessorDeclaration.
    /// </summary>
    public override bool CanBeReusedForDeclaration(IDeclaration declaration)
    {
      return declaration is IAccessorDeclaration;
    }

    public override void Refresh(IDeclaration declaration)
    {
      // The base refresh runs before the kind is computed, so the inherited state is current
      // first.
      base.Refresh(declaration);
      IAccessorDeclaration accessorDeclaration = declaration as IAccessorDeclaration;
      Logger.Assert(accessorDeclaration != null);
      // The cast requires the tree node to implement IAccessorDeclarationNode; any other node
      // throws InvalidCastException here.
      IAccessorDeclarationNode accessorDeclarationNode = (IAccessorDeclarationNode) accessorDeclaration.ToTreeNode();
      ITokenNode keyword = accessorDeclarationNode.Keyword;
      // An accessor node without a keyword token gets AccessorKind.NONE.
      if (keyword == null)
      {
        myKind = AccessorKind.NONE;
        return ;
      }
      // The text is lower-cased before matching, so any casing maps the same way: "AddHandler"
      // becomes "addhandler" and gives ADDER, and "GET" gives GETTER.
      switch(keyword.GetText().ToLower())
      {
      case "get":
        myKind = AccessorKind.GETTER;
        break;
      case "set":
        myKind = AccessorKind.SETTER;
        break;
      case "addhandler":
        myKind = AccessorKind.ADDER;
        break;
      case "removehandler":
        myKind = AccessorKind.REMOVER;
        break;
      case "raiseevent":
        myKind =AccessorKind.FIRER;
        break;
      // Any keyword text other than the five listed gives NONE.
      default:
        myKind = AccessorKind.NONE;
        break;
      }
    }

    public override bool IsConstructor
    {
      get { return false; }
    }

    public override bool IsMethod
    {
      get { return false; }
    }

    public override bool IsAccessor
    {
      get { return true; }
    }

    public override bool IsOperator
    {
      get { return false; }
    }

    public override IAccessor ToAccessor()
    {
      return this;
    }

    public override IOperator ToOperator()
    {
      return null;
    }

    public override IMethod ToMethod()
    {
      return null;
    }

    public override DeclaredElementType GetElementType()
    {
      return DeclaredElementType.ACCESSOR;
    }

    #region IAccessor Members

    public ITypeParameter[] TypeParameters
    {
      get { return EmptyArray.TYPE_PARAMETER; }
    }

    public IDeclaredType QualifyingInterfaceType
    {
      get { return null; }
    }

    public IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi)
    {
      return EmptyArray.OVERRIDABLE_MEMBER;
    }

    public IOverridableMember[] GetRootSuperMembers(bool searchQuasi)
    {
      return EmptyArray.OVERRIDABLE_MEMBER;
    }

    public bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi)
    {
      return false;
    }

    /// <summary>
    /// Null when the parent is not an ITypeMember.
    /// </summary>
    public ITypeMember OwnerMember
    {
      get { return Parent as ITypeMember; }
    }

    public AccessorKind Kind
    {
      get { return myKind;}
    }

    public IFunction AccessorFunction
    {
      get { return this;}
    }

    #endregion

    /// <summary>
    /// This overrides the inherited lookup, which would cast Parent to a type part; here the parent
    /// is the owning member, so the lookup is delegated to it, and null is returned when the parent
    /// is not a VBTypeMemberBase.
    /// </summary>
    public override ITypeElement GetContainingType()
    {
      VBTypeMemberBase typeMember = Parent as VBTypeMemberBase;
      if (typeMember == null)
        return null;
      return typeMember.GetContainingType();
    }

    /// <summary>
    /// The children are the accessor's parameter declarations; when no declaration is left, an
    /// empty array is returned.
    /// </summary>
    public override IEnumerable GetChildDeclarations()
    {
      IAccessorDeclaration declaration = (IAccessorDeclaration) GetDeclaration();
      if (declaration == null)
        return EmptyArray.DECLARATION;
      return declaration.ParameterDeclarations;
    }

    #region Serialization

    protected VBAccessor(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      // The base class stores its decoration under MY_FIELDb, so the kind has a key of its own; the
      // key must stay in step with GetObjectData.
      myKind = (AccessorKind) info.GetInt32(ReflectionFieldNames.MY_FIELDc);
    }

    /// <summary>
    /// Base data is written first and the kind is stored as an int, the form the serialization
    /// constructor casts back to AccessorKind.
    /// </summary>
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue(ReflectionFieldNames.MY_FIELDc, (int) myKind);
    }

    #endregion
  }
}
