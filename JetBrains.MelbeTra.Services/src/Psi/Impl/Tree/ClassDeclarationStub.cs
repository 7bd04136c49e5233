/*
 * Gives a class declaration node typed access to its children by role. GetChildRole maps each
 * child's element or token type to a role, and every getter asks FindChildByRole for that role, so
 * a child type missing from the switch cannot be reached through these properties. The setters
 * pass the role, the new node and ourOrder, the fixed role sequence, to
 * ChildRoleUtil.SetChildByRole. The member lists come from the inherited MembersOf, filtered by
 * declaration interface.
 */
using System.Collections;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// The class declaration node: attribute sections, modifiers, the keyword, the name, the
  /// base list, the body and an optional semicolon, in this order.
  /// </summary>
  internal abstract class ClassDeclarationStub : MemberOwnerDeclarationBase, IClassDeclarationNode, IModifiersListOwnerNode
  {
    /// <summary>
    /// MODIFIERS and KEYWORD are roles of this class only; GetChildRole returns them and ourOrder
    /// places them between the attributes and the name.
    /// </summary>
    public const ChildRole MODIFIERS = (ChildRole) 36;
    public const ChildRole KEYWORD = (ChildRole) 37;

    /// <summary>
    /// Role sequence handed to every setter; it must match the child order the summary gives, e.g.
    /// a modifiers list sits after CSHARP_ATTRIBUTES and before the class keyword.
    /// </summary>
    private static readonly ChildRole[] ourOrder = new ChildRole[] {
      ChildRole.CSHARP_ATTRIBUTES, MODIFIERS, KEYWORD, ChildRole.CSHARP_NAME, ChildRole.CSHARP_BASE, ChildRole.CSHARP_BLOCK, ChildRole.CSHARP_SEMICOLON };

    protected ClassDeclarationStub() : base(ElementType.CLASS_DECLARATION)
    {
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case ElementType.ATTRIBUTE_SECTION_LIST:
          return ChildRole.CSHARP_ATTRIBUTES;
        case ElementType.MODIFIERS_LIST:
          return MODIFIERS;
        case CSharpTokenType.CLASS_KEYWORD:
          return KEYWORD;
        case CSharpTokenType.IDENTIFIER:
          return ChildRole.CSHARP_NAME;
        case ElementType.EXTENDS_LIST:
          return ChildRole.CSHARP_BASE;
        case ElementType.CLASS_BODY:
          return ChildRole.CSHARP_BLOCK;
        case CSharpTokenType.SEMICOLON:
          return ChildRole.CSHARP_SEMICOLON;
      }
      // Any other child type, such as whitespace or a comment token, gets ChildRole.NONE and so is
      // never returned by FindChildByRole here.
      return ChildRole.NONE;
    }

    public IAttributeSectionListNode AttributesInternal
    {
      get { return (IAttributeSectionListNode) FindChildByRole(ChildRole.CSHARP_ATTRIBUTES); }
    }

    /// <summary>
    /// Every attribute of every section, in tree order.
    /// </summary>
    public IAttribute[] Attributes
    {
      get
      {
        // When there is no attribute section list the result is an empty array, not null.
        ArrayList list = new ArrayList();
        IAttributeSectionListNode sections = AttributesInternal;
        if (sections != null)
          foreach (IAttributeNode attribute in sections.Attributes)
            list.Add(attribute);
        // ToArray with typeof(IAttribute) builds an IAttribute[] rather than an object[], which
        // the cast needs.
        return (IAttribute[]) list.ToArray(typeof (IAttribute));
      }
    }

    public IModifiersListNode ModifiersList
    {
      get { return (IModifiersListNode) FindChildByRole(MODIFIERS); }
    }

    public IModifiersListNode SetModifiersList(IModifiersListNode param)
    {
      return (IModifiersListNode) ChildRoleUtil.SetChildByRole(this, MODIFIERS, param, ourOrder);
    }

    public ITokenNode ClassKeyword
    {
      get { return (ITokenNode) FindChildByRole(KEYWORD); }
    }

    public IIdentifierNode NameInternal
    {
      get { return (IIdentifierNode) FindChildByRole(ChildRole.CSHARP_NAME); }
    }

    public IExtendsListNode ExtendsList
    {
      get { return (IExtendsListNode) FindChildByRole(ChildRole.CSHARP_BASE); }
    }

    public IExtendsListNode SetExtendsList(IExtendsListNode param)
    {
      return (IExtendsListNode) ChildRoleUtil.SetChildByRole(this, ChildRole.CSHARP_BASE, param, ourOrder);
    }

    public IDeclaredTypeUsageNode[] InheritedTypeUsages
    {
      get
      {
        IExtendsListNode extendsList = ExtendsList;
        // With no extends list this returns an empty array rather than null, as Attributes does.
        return extendsList == null ? new IDeclaredTypeUsageNode[0] : extendsList.ExtendedInterfaces;
      }
    }

    public ITreeNode Body
    {
      // Returns the same child as BodyInternal, without the IClassBodyNode cast.
      get { return FindChildByRole(ChildRole.CSHARP_BLOCK); }
    }

    public IClassBodyNode BodyInternal
    {
      get { return (IClassBodyNode) FindChildByRole(ChildRole.CSHARP_BLOCK); }
    }

    public ITreeNode SetBody(ITreeNode param)
    {
      return ChildRoleUtil.SetChildByRole(this, ChildRole.CSHARP_BLOCK, param, ourOrder);
    }

    public ITokenNode LBrace
    {
      // Both braces belong to the class body node, so without a body LBrace and RBrace are null.
      get { return BodyInternal == null ? null : BodyInternal.LBrace; }
    }

    public ITokenNode RBrace
    {
      get { return BodyInternal == null ? null : BodyInternal.RBrace; }
    }

    public ITokenNode Semicolon
    {
      get { return (ITokenNode) FindChildByRole(ChildRole.CSHARP_SEMICOLON); }
    }

    /// <summary>
    /// Each of these lists asks MembersOf for the members implementing one interface and casts the
    /// result to that interface's array type.
    /// </summary>
    public IConstantDeclaration[] ConstantDeclarations
    {
      get { return (IConstantDeclaration[]) MembersOf(typeof (IConstantDeclaration)); }
    }

    public IConstructorDeclaration[] ConstructorDeclarations
    {
      get { return (IConstructorDeclaration[]) MembersOf(typeof (IConstructorDeclaration)); }
    }

    public IDestructorDeclaration[] DestructorDeclarations
    {
      get { return (IDestructorDeclaration[]) MembersOf(typeof (IDestructorDeclaration)); }
    }

    public IEventDeclaration[] EventDeclarations
    {
      get { return (IEventDeclaration[]) MembersOf(typeof (IEventDeclaration)); }
    }

    public IFieldDeclaration[] FieldDeclarations
    {
      get { return (IFieldDeclaration[]) MembersOf(typeof (IFieldDeclaration)); }
    }

    public IIndexerDeclaration[] IndexerDeclarations
    {
      get { return (IIndexerDeclaration[]) MembersOf(typeof (IIndexerDeclaration)); }
    }

    public IMethodDeclaration[] MethodDeclarations
    {
      get { return (IMethodDeclaration[]) MembersOf(typeof (IMethodDeclaration)); }
    }

    public ITypeDeclaration[] NestedTypeDeclarations
    {
      get { return (ITypeDeclaration[]) MembersOf(typeof (ITypeDeclaration)); }
    }

    public IOperatorDeclaration[] OperatorDeclarations
    {
      get { return (IOperatorDeclaration[]) MembersOf(typeof (IOperatorDeclaration)); }
    }

    public IPropertyDeclaration[] PropertyDeclarations
    {
      get { return (IPropertyDeclaration[]) MembersOf(typeof (IPropertyDeclaration)); }
    }

    public override string ToString()
    {
      // Returns a fixed string, the same for every class declaration, not the declaration's text.
      return "IClassDeclaration";
    }
  }
}
