/*
 * Base for the Visual Basic type members. Every modifier query reads the MemberDecoration field,
 * which is persisted as an int under MY_FIELDb. A member is valid only if it is still in its
 * parent type part's child chain and that part is still valid in its type element. The XML doc
 * comes from the first declaration that has one.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
  [Serializable]
  internal abstract class VBTypeMemberBase : VBCachedSimpleBase, ITypeMember
  {
    /// <summary>
    /// Read by every modifier property below; restored from an int by the serialization
    /// constructor.
    /// </summary>
    private MemberDecoration myDecoration;

    protected VBTypeMemberBase()
    {
    }

    public override void Refresh(IDeclaration declaration)
    {
      base.Refresh(declaration);
    }

    public sealed override ISearchDomain GetAccessibilityDomain()
    {
      return SharedImplUtil.GetAccessibilityDomain(this);
    }

    public sealed override XmlNode GetXMLDoc(bool inherit)
    {
      // Declarations are tried in order and the first non-null doc is returned; with no
      // declarations, or none with docs, the result is null.
      foreach (IDeclaration declaration in GetDeclarations())
      {
        XmlNode xmlDoc = declaration.GetXMLDoc(inherit);
        if (xmlDoc != null)
          return xmlDoc;
      }
      return null;
    }

    public sealed override XmlNode GetXMLDescriptionSummary(bool inherit)
    {
      return XMLDocUtil.ExtractSummary(GetXMLDoc(inherit));
    }

    public override ITypeElement GetContainingType()
    {
      // The parent must be a VBTypePart or the cast throws; VBAccessor overrides this because its
      // parent is a member.
      return (ITypeElement) ((VBTypePart) Parent).MultiDeclaredElement;
    }

    /// <summary>
    /// A member whose parent is not a type part is invalid at once.
    /// </summary>
    public sealed override bool IsValid()
    {
      VBTypePart typePart = Parent as VBTypePart;
      if (typePart == null)
        return false;
      CachedDeclarationBase member = typePart.FirstChild;
      // A linear walk of the siblings; a member no longer in the chain is invalid.
      while (member != null)
      {
        if (member == this)
        {
          TypeElementBase td = typePart.MultiDeclaredElement as TypeElementBase;
          // Even when found, the member is valid only if the type element still accepts this part.
          return td != null && td.HasValidPart(typePart);
        }
        member = member.Next;
      }
      return false;
    }

    #region ITypeMember Members

    public AccessRights AccessibilityDomain
    {
      get { return SharedImplUtil.CalcAccessibilityDomain(this); }
    }

    public ITypeMember[] GetHiddenMembers()
    {
      return HiddenMemberImpl.GetHiddenMembers(this);
    }

    #endregion

    #region IModifiersOwner Members

    public AccessRights GetAccessRights()
    {
      return myDecoration.AccessRights;
    }

    public bool IsAbstract
    {
      get { return myDecoration.IsAbstract; }
    }

    public bool IsSealed
    {
      get { return myDecoration.IsSealed; }
    }

    public bool IsVirtual
    {
      get { return myDecoration.IsVirtual;}
    }

    public bool IsOverride
    {
      get { return myDecoration.IsOverride; }
    }

    public bool IsStatic
    {
      get { return myDecoration.IsStatic; }
    }

    public bool IsReadonly
    {
      get { return myDecoration.IsReadonly; }
    }

    public bool IsExtern
    {
      get { return myDecoration.IsExtern; }
    }

    public bool IsUnsafe
    {
      get { return myDecoration.IsUnsafe; }
    }

    public bool IsVolatile
    {
      get { return myDecoration.IsVolatile; }
    }

    /// <summary>
    /// True when any of the three flags is set; an abstract member that is not virtual still
    /// counts.
    /// </summary>
    public bool IsOverridable
    {
      get { return myDecoration.IsVirtual || myDecoration.IsAbstract || myDecoration.IsOverride; }
    }

    #endregion

    #region Serialization

    protected VBTypeMemberBase(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      // The key must match GetObjectData; VBAccessor keeps its kind under MY_FIELDc so it does not
      // collide with this value.
      myDecoration = MemberDecoration.FromInt(info.GetInt32(ReflectionFieldNames.MY_FIELDb));
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      // Written after the base data as an int from ToInt, the form FromInt reads back.
      info.AddValue(ReflectionFieldNames.MY_FIELDb, myDecoration.ToInt());
    }

    #endregion
  }
}
