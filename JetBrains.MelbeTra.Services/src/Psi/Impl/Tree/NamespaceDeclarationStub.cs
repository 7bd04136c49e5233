/*
 * Tree nodes for a namespace declaration, its body and the owner qualification of a qualified
 * name. Each class maps a child's element or token type to a role in GetChildRole, and its typed
 * properties fetch children by those roles. A child whose type is not listed gets NONE and is
 * unreachable through them. The body also edits its children through ChildRoleUtil, passing the
 * expected role order so new children land in the right slot. It finds its owning declaration by
 * checking which role the parent gives it.
 */
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// "namespace A.B.C { ... }": the keyword, the owner qualification (A.B.), the name (C), the body
  /// and an optional semicolon.
  /// </summary>
  internal abstract class NamespaceDeclarationStub : CompositeElement, INamespaceDeclarationNode
  {
    /// <summary>
    /// This local role constant is shared by GetChildRole and NamespaceKeyword, so both always
    /// agree on it.
    /// </summary>
    public const ChildRole KEYWORD = (ChildRole) 35;

    protected NamespaceDeclarationStub() : base(ElementType.NAMESPACE_DECLARATION)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitNamespaceDeclarationNode(this);
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      // Roles here come from the child's type alone, not its position, so the order of children
      // does not change which role each gets.
      switch (child.type)
      {
        case CSharpTokenType.NAMESPACE_KEYWORD:
          return KEYWORD;
        case ElementType.OWNER_QUALIFICATION:
          return ChildRole.CSHARP_QUALIFIER;
        case CSharpTokenType.IDENTIFIER:
          return ChildRole.CSHARP_NAME;
        case ElementType.NAMESPACE_BODY:
          return ChildRole.CSHARP_BLOCK;
        case CSharpTokenType.SEMICOLON:
          return ChildRole.CSHARP_SEMICOLON;
      }
      return ChildRole.NONE;
    }

    public ITokenNode NamespaceKeyword
    {
      get { return (ITokenNode) FindChildByRole(KEYWORD); }
    }

    public IOwnerQualificationNode OwnerQualification
    {
      get { return (IOwnerQualificationNode) FindChildByRole(ChildRole.CSHARP_QUALIFIER); }
    }

    /// <summary>
    /// Only the last segment of the name, C in "A.B.C"; the "A.B." part lives in
    /// OwnerQualification.
    /// </summary>
    public IIdentifierNode NameInternal
    {
      get { return (IIdentifierNode) FindChildByRole(ChildRole.CSHARP_NAME); }
    }

    public INamespaceBodyNode Body
    {
      get { return (INamespaceBodyNode) FindChildByRole(ChildRole.CSHARP_BLOCK); }
    }

    public override string ToString()
    {
      return "INamespaceDeclaration";
    }
  }

  /// <summary>
  /// The body of a namespace declaration: the braces, the using list, the nested namespace
  /// declarations and the type declarations, in the roles the navigators read them by.
  /// </summary>
  internal abstract class NamespaceBodyStub : CompositeElement, INamespaceBodyNode, IElement
  {
    /// <summary>
    /// These three roles, with the two braces, also form the order passed to SetImportsList.
    /// </summary>
    public const ChildRole IMPORTS = (ChildRole) 36;
    public const ChildRole NAMESPACES = (ChildRole) 37;
    public const ChildRole TYPES = (ChildRole) 38;

    protected NamespaceBodyStub() : base(ElementType.NAMESPACE_BODY)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitNamespaceBodyNode(this);
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      // All five type declaration kinds share the single TYPES role, so TypeDeclarationNodes
      // returns classes, structs, interfaces, enums and delegates together.
      switch (child.type)
      {
        case CSharpTokenType.LBRACE:
          return ChildRole.CSHARP_LBRACE;
        case CSharpTokenType.RBRACE:
          return ChildRole.CSHARP_RBRACE;
        case ElementType.USING_LIST:
          return IMPORTS;
        case ElementType.NAMESPACE_DECLARATION:
          return NAMESPACES;
        case ElementType.CLASS_DECLARATION:
        case ElementType.STRUCT_DECLARATION:
        case ElementType.INTERFACE_DECLARATION:
        case ElementType.ENUM_DECLARATION:
        case ElementType.DELEGATE_DECLARATION:
          return TYPES;
      }
      return ChildRole.NONE;
    }

    public ITokenNode LBrace
    {
      get { return (ITokenNode) FindChildByRole(ChildRole.CSHARP_LBRACE); }
    }

    public ITokenNode RBrace
    {
      get { return (ITokenNode) FindChildByRole(ChildRole.CSHARP_RBRACE); }
    }

    public IUsingListNode ImportsList
    {
      get { return (IUsingListNode) FindChildByRole(IMPORTS); }
    }

    public INamespaceDeclarationNode[] NamespaceDeclarationNodes
    {
      // An empty array of the interface type is passed so the result can be cast to that array
      // type.
      get { return (INamespaceDeclarationNode[]) FindChildrenByRole(NAMESPACES, new INamespaceDeclarationNode[0]); }
    }

    public ITypeDeclarationNode[] TypeDeclarationNodes
    {
      get { return (ITypeDeclarationNode[]) FindChildrenByRole(TYPES, new ITypeDeclarationNode[0]); }
    }

    /// <summary>
    /// The namespace declaration this is the body of.
    /// </summary>
    public INamespaceDeclarationNode NamespaceDeclaration
    {
      get
      {
        // Since roles follow child type here, a NAMESPACE_BODY child always gets CSHARP_BLOCK. The
        // role check therefore passes whenever the parent is a NamespaceDeclarationStub, and null
        // comes back only when the parent is something else.
        NamespaceDeclarationStub declaration = parent as NamespaceDeclarationStub;
        if (declaration == null || declaration.GetChildRole(this) != ChildRole.CSHARP_BLOCK)
          return null;
        return declaration;
      }
    }

    public IUsingListNode SetImportsList(IUsingListNode param)
    {
      // The array lists the body's children in their expected order, left brace, usings,
      // namespaces, types, right brace, and SetChildByRole uses it to position the using list.
      return (IUsingListNode) ChildRoleUtil.SetChildByRole(this, IMPORTS, param,
        new ChildRole[] { ChildRole.CSHARP_LBRACE, IMPORTS, NAMESPACES, TYPES, ChildRole.CSHARP_RBRACE });
    }

    public INamespaceDeclarationNode AddNamespaceDeclarationNodeBefore(INamespaceDeclarationNode param, INamespaceDeclarationNode anchor)
    {
      return (INamespaceDeclarationNode) ChildRoleUtil.AddBefore(this, param, anchor, ChildRole.CSHARP_RBRACE);
    }

    /// <summary>
    /// With no anchor the declaration goes first, after the using list.
    /// </summary>
    public INamespaceDeclarationNode AddNamespaceDeclarationNodeAfter(INamespaceDeclarationNode param, INamespaceDeclarationNode anchor)
    {
      // If the body has no using list either, ImportsList is null, so AddAfter gets a null anchor
      // along with the left brace role.
      return (INamespaceDeclarationNode) ChildRoleUtil.AddAfter(this, param, anchor == null ? (ITreeNode) ImportsList : anchor, ChildRole.CSHARP_LBRACE);
    }

    public void RemoveNamespaceDeclarationNode(INamespaceDeclarationNode param)
    {
      // Only the node is passed, so removal works from param itself, not from this body.
      ChildRoleUtil.Remove(param);
    }

    public override string ToString()
    {
      return "INamespaceBody";
    }
  }

  /// <summary>
  /// The "A.B." before the last name of a qualified declaration name: the qualifier and the dot.
  /// </summary>
  internal class OwnerQualification : CompositeElement, IOwnerQualificationNode
  {
    public OwnerQualification() : base(ElementType.OWNER_QUALIFICATION)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitOwnerQualificationNode(this);
    }

    /// <summary>
    /// In "namespace A.B.C" this node covers "A.B.": the reference name A.B gets CSHARP_QUALIFIER
    /// and the trailing dot gets CSHARP_DOT.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case ElementType.REFERENCE_NAME:
          return ChildRole.CSHARP_QUALIFIER;
        case CSharpTokenType.DOT:
          return ChildRole.CSHARP_DOT;
      }
      return ChildRole.NONE;
    }

    public ITokenNode Dot
    {
      get { return (ITokenNode) FindChildByRole(ChildRole.CSHARP_DOT); }
    }

    public IReferenceNameNode Qualifier
    {
      get { return (IReferenceNameNode) FindChildByRole(ChildRole.CSHARP_QUALIFIER); }
    }

    public IReferenceNameNode SetQualifier(IReferenceNameNode param)
    {
      // The qualifier is expected before the dot, and SetChildByRole is given that order to place
      // it.
      return (IReferenceNameNode) ChildRoleUtil.SetChildByRole(this, ChildRole.CSHARP_QUALIFIER, param,
        new ChildRole[] { ChildRole.CSHARP_QUALIFIER, ChildRole.CSHARP_DOT });
    }

    public override string ToString()
    {
      return "IOwnerQualification";
    }
  }
}
