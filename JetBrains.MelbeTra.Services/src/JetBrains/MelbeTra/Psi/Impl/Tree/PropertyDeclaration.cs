/*
 * Implements a C# property declaration node that is also the declared property element. Accessors
 * are found by scanning AccessorDeclarations. GetBody and SetBody match the accessor keyword text
 * against GET and SET, while Getter and Setter match the declared accessor's Kind; IsReadable and
 * IsWritable follow from Getter and Setter. Accessor insertion and removal run under a write lock
 * cookie created from IsPhysical(). Name, type and interface qualification edits go through
 * SharedImplUtil and CSharpParserUtil. Overriding queries go to OverridableMemberImpl and doc
 * comments to XMLDocUtil.
 */
using System;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal partial class PropertyDeclaration : PropertyDeclarationStub, IProperty, IPropertyDeclaration, IPropertyDeclarationNode, IModifiersListOwnerNode, IInterfaceQualificationOwner
  {
    public IReferenceNameNode InterfaceQualificationReference
    {
      // Null when the property has no explicit interface qualification; otherwise this is the
      // qualifier name inside it.
      get { return InterfaceQualification != null ? InterfaceQualification.Qualifier : null; }
    }

    public void SetInterfaceQualificationReference(IReferenceNameNode qualifier)
    {
      // The qualifier is wrapped by CSharpParserUtil into a full interface qualification node
      // before it replaces the current one.
      SetInterfaceQualification(CSharpParserUtil.OwnerQualification(qualifier, GetManager()));
    }

    /// <summary>
    /// Keyword texts that Body compares against an accessor's name.
    /// </summary>
    public const string GET = "get";
    public const string SET = "set";

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitPropertyDeclaration(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitPropertyDeclarationNode(this);
    }

    public IAccessorDeclaration AddAccessorDeclarationAfter(IAccessorDeclaration param, IAccessorDeclaration anchor)
    {
      IAccessorDeclaration result;
      // The tree is changed only while the write lock cookie is held; the returned accessor is
      // taken from the node that ModifyUtil returns, not from param.
      using(WriteLockCookie.Create(IsPhysical()))
      {
        // A null anchor inserts the accessor directly after the opening brace, making it the first
        // accessor.
        if (anchor == null)
        {
          // i.e. add to the beginning
          result = (IAccessorDeclaration) ModifyUtil.AddChildAfter(LBrace, param.ToTreeNode()).ToElement();
        }
        else
        {
          // add after the anchor
          result = (IAccessorDeclaration) ModifyUtil.AddChildAfter(anchor.ToTreeNode(), param.ToTreeNode()).ToElement();
        }
      }
      return result;
    }

    public IAccessorDeclaration AddAccessorDeclarationBefore(IAccessorDeclaration param, IAccessorDeclaration anchor)
    {
      IAccessorDeclaration result;
      using(WriteLockCookie.Create(IsPhysical()))
      {
        // A null anchor inserts the accessor directly before the closing brace, making it the last
        // accessor.
        if (anchor == null)
        {
          // i.e. add to the end
          result = (IAccessorDeclaration) ModifyUtil.AddChildBefore(RBrace, param.ToTreeNode()).ToElement();
        }
        else
        {
          // add before the anchor
          result = (IAccessorDeclaration) ModifyUtil.AddChildBefore(anchor.ToTreeNode(), param.ToTreeNode()).ToElement();
        }
      }
      return result;
    }

    public void RemoveAccessorDeclaration(IAccessorDeclaration param)
    {
      using(WriteLockCookie.Create(IsPhysical()))
      {
        // Removal also runs under the write lock.
        ModifyUtil.DeleteChild(param.ToTreeNode());
      }
    }

    #region IVariable

    public void SetType(IType type)
    {
      // Builds a type usage node for the new type from the current TypeUsage; if none can be
      // built, the assert fires and the declaration is left unchanged.
      ITypeUsageNode newTypeUsage = CSharpParserUtil.TypeUsage(type, TypeUsage);
      if (newTypeUsage == null)
      {
        Logger.Assert(false);
        return;
      }

      SetTypeUsage(newTypeUsage);
    }

    #endregion IVariable

    #region IAttributesHolder Members

    public override bool HasAttributes
    {
      // Attributes count as present exactly when an attributes node exists.
      get { return AttributesInternal != null; }
    }
    #endregion

    #region IDeclaration
    public override string DeclaredName
    {
      // The declared name takes the interface qualification into account through SharedImplUtil.
      get { return SharedImplUtil.DeclaredName(InterfaceQualification, NameInternal); }
    }

    public override void SetName(string name)
    {
      SharedImplUtil.ReplaceIdentifier(NameInternal, name);
    }

    public override TextRange GetNameRange()
    {
      IIdentifierNode name = NameInternal;
      // A declaration without a name identifier reports TextRange.InvalidRange.
      return name != null ? name.GetRange() : TextRange.InvalidRange;
    }

    #endregion IDeclaration

    #region IProperty implementation

    public IType Type
    {
      get
      {
        // A new type is built from the TypeUsage node on each access.
        return TypeFactory.CreateType(TypeUsage);
      }
    }

    private IBlock Body(string name)
    {
      // The first accessor whose keyword name equals name supplies the body, so with duplicate
      // accessors the earlier one wins; null means no such accessor.
      foreach (IAccessorDeclaration accessor in AccessorDeclarations)
      {
        if (((IAccessorDeclarationNode) accessor.ToTreeNode()).AccessorName.Name == name)
          return accessor.Body;
      }
      return null;
    }

    public IBlock GetBody
    {
      get { return Body(GET); }
    }

    public IBlock SetBody
    {
      get { return Body(SET); }
    }

    public IAccessor Getter
    {
      get
      {
        foreach (IAccessorDeclaration accessor in AccessorDeclarations)
        {
          // Assumes each accessor's declared element is an IAccessor; the first one whose Kind is
          // GETTER is returned.
          IAccessor declaredElement = (IAccessor) accessor.DeclaredElement;
          if (declaredElement.Kind == AccessorKind.GETTER)
            return declaredElement;
        }
        return null;
      }
    }

    public IAccessor Setter
    {
      get
      {
        foreach (IAccessorDeclaration accessor in AccessorDeclarations)
        {
          IAccessor declaredElement = (IAccessor)accessor.DeclaredElement;
          if (declaredElement.Kind == AccessorKind.SETTER)
            return declaredElement;
        }
        return null;
      }
    }

    public bool IsReadable
    {
      // Readability depends only on a getter accessor existing, not on whether it has a body.
      get { return Getter != null; }
    }

    public bool IsWritable
    {
      get { return Setter != null; }
    }
    #endregion visible

    #region IDeclaredElement

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitProperty(this);
    }

    public override string ShortName
    {
      get
      {
        IIdentifierNode name = NameInternal;
        // A missing name identifier yields SharedImplUtil.MISSING_DECLARATION_NAME instead of
        // null.
        return name != null ? ResolveUtil.ReferenceName(name.Name) : SharedImplUtil.MISSING_DECLARATION_NAME;
      }
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.PROPERTY;
    }

    #endregion IDeclaredElement
    #region IOverridableMember

    public IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi)
    {
      return OverridableMemberImpl.GetImmediateSuperMembers(this, searchQuasi);
    }

    public IOverridableMember[] GetRootSuperMembers(bool searchQuasi)
    {
      return OverridableMemberImpl.GetRootSuperMembers(this, searchQuasi);
    }

    public bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi)
    {
      return OverridableMemberImpl.IsSuperMemberFor(this, member, includeQuasi);
    }

    public IDeclaredType QualifyingInterfaceType
    {
      // Null without an interface qualification; otherwise the qualifier is turned into a declared
      // type.
      get { return InterfaceQualification != null ? TypeFactory.CreateType(InterfaceQualification.Qualifier) : null; }
    }

    #endregion

    #region IJavadocOwner Implementation

    public IDocCommentBlockNode GetDocCommentBlockNode()
    {
      return XMLDocUtil.GetDocCommentBlockNode(this);
    }

    public void SetDocCommentBlockNode(IDocCommentBlockNode node)
    {
      XMLDocUtil.SetDocCommentBlockNode(this, node);
    }
    #endregion

  }
}
