/*
 * Gives the compilation unit node its child roles and its role-based accessors. GetChildRole tags
 * each child by its element type, and the properties fetch children back by those same roles
 * through FindChildByRole and FindChildrenByRole. The edit methods place or remove children
 * through ModifyUtil, and the add methods pick an anchor when none is given. Each getter must ask
 * for the role that GetChildRole hands out, or it finds nothing.
 */
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// The compilation unit node: a using list, global attribute sections, namespace declarations
  /// and top-level type declarations. The roles are the ones the file navigators test.
  /// </summary>
  internal abstract class FileStub : FileElement, _IFileNode
  {
    protected FileStub() : base(ElementType.FILE)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitFileNode((IFileNode) this);
    }

    /// <summary>
    /// Roles come from the child's element type alone, not from its position. The five type
    /// declaration kinds share one role, so TypeDeclarationNodes returns classes, structs,
    /// interfaces, enums and delegates together. Any other child, such as a token, gets NONE and no
    /// accessor here reaches it.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case ElementType.USING_LIST:
          return ChildRole.CSHARP_ARGLIST_OR_DECL_QUOTE;
        case ElementType.ATTRIBUTE_SECTION:
          return ChildRole.CSHARP_ATTRIBUTES;
        case ElementType.NAMESPACE_DECLARATION:
          return ChildRole.CSHARP_CONDITIONAL_AND_EXPRESSION;
        case ElementType.CLASS_DECLARATION:
        case ElementType.STRUCT_DECLARATION:
        case ElementType.INTERFACE_DECLARATION:
        case ElementType.ENUM_DECLARATION:
        case ElementType.DELEGATE_DECLARATION:
          return ChildRole.CSHARP_ATTR_TARGET_SPECIFIER;
      }
      return ChildRole.NONE;
    }

    public IUsingListNode ImportsList
    {
      get { return (IUsingListNode) FindChildByRole(ChildRole.CSHARP_ARGLIST_OR_DECL_QUOTE); }
    }

    public INamespaceDeclarationNode[] NamespaceDeclarationNodes
    {
      get { return (INamespaceDeclarationNode[]) FindChildrenByRole(ChildRole.CSHARP_CONDITIONAL_AND_EXPRESSION, new INamespaceDeclarationNode[0]); }
    }

    public IAttributeSectionNode[] Sections
    {
      get { return (IAttributeSectionNode[]) FindChildrenByRole(ChildRole.CSHARP_ATTRIBUTES, new IAttributeSectionNode[0]); }
    }

    public ITypeDeclarationNode[] TypeDeclarationNodes
    {
      get { return (ITypeDeclarationNode[]) FindChildrenByRole(ChildRole.CSHARP_ATTR_TARGET_SPECIFIER, new ITypeDeclarationNode[0]); }
    }

    /// <summary>
    /// At most one using list is kept: an existing one is replaced, and a new one is added with a
    /// null anchor only when there is none.
    /// </summary>
    public IUsingListNode SetImportsList(IUsingListNode param)
    {
      IUsingListNode old = ImportsList;
      if (old != null)
        return (IUsingListNode) ModifyUtil.ReplaceChild(old, param);
      return (IUsingListNode) ModifyUtil.AddChildAfter(this, null, param);
    }

    /// <summary>
    /// A null anchor hands off to AddNamespaceDeclarationNodeAfter with a null anchor, so a
    /// declaration added "before nothing" goes at the end of the file, not the start.
    /// </summary>
    public INamespaceDeclarationNode AddNamespaceDeclarationNodeBefore(INamespaceDeclarationNode param, INamespaceDeclarationNode anchor)
    {
      if (anchor == null)
        return AddNamespaceDeclarationNodeAfter(param, null);
      return (INamespaceDeclarationNode) ModifyUtil.AddChildBefore(anchor, param);
    }

    /// <summary>
    /// With no anchor the declaration goes after the last child.
    /// </summary>
    public INamespaceDeclarationNode AddNamespaceDeclarationNodeAfter(INamespaceDeclarationNode param, INamespaceDeclarationNode anchor)
    {
      if (anchor == null)
        return (INamespaceDeclarationNode) ModifyUtil.AddChild(this, param);
      return (INamespaceDeclarationNode) ModifyUtil.AddChildAfter(anchor, param);
    }

    public IAttributeSectionNode AddSectionBefore(IAttributeSectionNode param, IAttributeSectionNode anchor)
    {
      if (anchor == null)
        return AddSectionAfter(param, null);
      return (IAttributeSectionNode) ModifyUtil.AddChildBefore(anchor, param);
    }

    /// <summary>
    /// With no anchor the section goes after the using list, or first when there is none.
    /// </summary>
    public IAttributeSectionNode AddSectionAfter(IAttributeSectionNode param, IAttributeSectionNode anchor)
    {
      // The fallbacks run in this order. An explicit anchor wins. Otherwise the section goes after
      // the last existing one, so with sections [s1, s2] it lands after s2. Only when there are no
      // sections does it go after ImportsList, which passes a null anchor when the file has no
      // using list.
      if (anchor != null)
        return (IAttributeSectionNode) ModifyUtil.AddChildAfter(anchor, param);
      IAttributeSectionNode[] sections = Sections;
      if (sections.Length > 0)
        return (IAttributeSectionNode) ModifyUtil.AddChildAfter(sections[sections.Length - 1], param);
      return (IAttributeSectionNode) ModifyUtil.AddChildAfter(this, (ITreeNode) ImportsList, param);
    }

    public void RemoveNamespaceDeclarationNode(INamespaceDeclarationNode param)
    {
      ModifyUtil.DeleteChild(param);
    }

    public void RemoveSection(IAttributeSectionNode param)
    {
      ModifyUtil.DeleteChild(param);
    }

    public override string ToString()
    {
      return "IFile";
    }
  }
}
