/*
 * Classifies and edits the children of a type body. GetChildRole maps each child's element type to
 * a brace role or to one of the member-kind roles, and the typed array properties read children
 * back through FindChildrenByRole with those roles. The Add and Remove methods pass the work to
 * ChildRoleUtil. Insertion ignores member kind: a new member goes before or after the given
 * anchor. With no anchor, it goes last before the closing brace or first after the opening brace,
 * so members of different kinds may interleave in the tree.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// The body of a class, struct or interface: the braces and the member declarations, each kind
  /// in its own role (the numbers the member owner declarations read the body by).
  /// </summary>
  internal abstract class ClassBodyStub : CompositeElement, IClassBodyNode
  {
    /// <summary>
    /// These role values are what GetChildRole returns and what the array properties filter by.
    /// Changing one value without the other leaves that member kind unfindable.
    /// </summary>
    public const ChildRole CONSTANTS = (ChildRole) 37;
    public const ChildRole EVENTS = (ChildRole) 38;
    public const ChildRole OPERATORS = (ChildRole) 39;
    public const ChildRole TYPES = (ChildRole) 40;
    public const ChildRole CONSTRUCTORS = (ChildRole) 41;
    public const ChildRole DESTRUCTORS = (ChildRole) 42;
    public const ChildRole INDEXERS = (ChildRole) 43;
    public const ChildRole METHODS = (ChildRole) 44;
    public const ChildRole PROPERTIES = (ChildRole) 45;
    public const ChildRole FIELDS = (ChildRole) 48;

    /// <summary>
    /// Every instance is tagged as a class body element type, whichever kind of type declaration
    /// owns it.
    /// </summary>
    protected ClassBodyStub() : base(ElementType.CLASS_BODY)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitClassBodyNode(this);
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      // Several element types share a role: both single and multiple event declarations map to
      // EVENTS. All five nested type kinds, class, struct, interface, enum and delegate, map to
      // TYPES.
      switch (child.type)
      {
        case Lexing.CSharpTokenType.LBRACE:
          return ChildRole.CSHARP_LBRACE;
        case Lexing.CSharpTokenType.RBRACE:
          return ChildRole.CSHARP_RBRACE;
        case ElementType.MULTIPLE_CONSTANT_DECLARATION:
          return CONSTANTS;
        case ElementType.MULTIPLE_EVENT_DECLARATION:
        case ElementType.EVENT_DECLARATION:
          return EVENTS;
        case ElementType.SIGN_OPERATOR_DECLARATION:
        case ElementType.CONVERSION_OPERATOR_DECLARATION:
          return OPERATORS;
        case ElementType.CLASS_DECLARATION:
        case ElementType.STRUCT_DECLARATION:
        case ElementType.INTERFACE_DECLARATION:
        case ElementType.ENUM_DECLARATION:
        case ElementType.DELEGATE_DECLARATION:
          return TYPES;
        case ElementType.CONSTRUCTOR_DECLARATION:
          return CONSTRUCTORS;
        case ElementType.DESTRUCTOR_DECLARATION:
          return DESTRUCTORS;
        case ElementType.INDEXER_DECLARATION:
          return INDEXERS;
        case ElementType.METHOD_DECLARATION:
          return METHODS;
        case ElementType.PROPERTY_DECLARATION:
          return PROPERTIES;
        case ElementType.MULTIPLE_FIELD_DECLARATION:
          return FIELDS;
      }
      // Whitespace, comments and any unlisted element type get NONE, so no role accessor ever
      // returns them.
      return ChildRole.NONE;
    }

    public ITokenNode LBrace
    {
      // Null when the body has no child of this token type.
      get { return (ITokenNode) FindChildByRole(ChildRole.CSHARP_LBRACE); }
    }

    public ITokenNode RBrace
    {
      get { return (ITokenNode) FindChildByRole(ChildRole.CSHARP_RBRACE); }
    }

    public IMultipleConstantDeclarationNode[] ConstantDeclarations
    {
      // Gathers the children that GetChildRole maps to CONSTANTS; a body with none gives the empty
      // array passed in rather than null.
      get { return (IMultipleConstantDeclarationNode[]) FindChildrenByRole(CONSTANTS, new IMultipleConstantDeclarationNode[0]); }
    }

    public IConstructorDeclarationNode[] Constructors
    {
      get { return (IConstructorDeclarationNode[]) FindChildrenByRole(CONSTRUCTORS, new IConstructorDeclarationNode[0]); }
    }

    public IDestructorDeclarationNode[] Destructors
    {
      get { return (IDestructorDeclarationNode[]) FindChildrenByRole(DESTRUCTORS, new IDestructorDeclarationNode[0]); }
    }

    public IMultipleEventDeclarationNode[] EventDeclarations
    {
      // The EVENTS role covers both event declaration element types, so children of either kind
      // are gathered here.
      get { return (IMultipleEventDeclarationNode[]) FindChildrenByRole(EVENTS, new IMultipleEventDeclarationNode[0]); }
    }

    public IMultipleFieldDeclarationNode[] FieldDeclarations
    {
      get { return (IMultipleFieldDeclarationNode[]) FindChildrenByRole(FIELDS, new IMultipleFieldDeclarationNode[0]); }
    }

    public IIndexerDeclarationNode[] Indexers
    {
      get { return (IIndexerDeclarationNode[]) FindChildrenByRole(INDEXERS, new IIndexerDeclarationNode[0]); }
    }

    public IMethodDeclarationNode[] Methods
    {
      get { return (IMethodDeclarationNode[]) FindChildrenByRole(METHODS, new IMethodDeclarationNode[0]); }
    }

    public IOperatorDeclarationNode[] Operators
    {
      get { return (IOperatorDeclarationNode[]) FindChildrenByRole(OPERATORS, new IOperatorDeclarationNode[0]); }
    }

    public IPropertyDeclarationNode[] Properties
    {
      get { return (IPropertyDeclarationNode[]) FindChildrenByRole(PROPERTIES, new IPropertyDeclarationNode[0]); }
    }

    public ITypeDeclarationNode[] TypeDeclarations
    {
      // Nested classes, structs, interfaces, enums and delegates are all gathered here, since they
      // share the TYPES role.
      get { return (ITypeDeclarationNode[]) FindChildrenByRole(TYPES, new ITypeDeclarationNode[0]); }
    }

    public IMultipleConstantDeclarationNode AddConstantDeclarationBefore(IMultipleConstantDeclarationNode param, IMultipleConstantDeclarationNode anchor)
    {
      // With a null anchor the declaration goes last, just before the closing brace, or at the
      // very end if there is no closing brace. The role order plays no part in where it lands.
      return (IMultipleConstantDeclarationNode) ChildRoleUtil.AddBefore(this, param, anchor, ChildRole.CSHARP_RBRACE);
    }

    public IMultipleConstantDeclarationNode AddConstantDeclarationAfter(IMultipleConstantDeclarationNode param, IMultipleConstantDeclarationNode anchor)
    {
      // With a null anchor the declaration goes first, just after the opening brace. Without an
      // opening brace it goes before the first child, or becomes the only child.
      return (IMultipleConstantDeclarationNode) ChildRoleUtil.AddAfter(this, param, anchor, ChildRole.CSHARP_LBRACE);
    }

    public void RemoveConstantDeclaration(IMultipleConstantDeclarationNode param)
    {
      // Deletes the node directly, without checking that this body is its parent.
      ChildRoleUtil.Remove(param);
    }

    public IConstructorDeclarationNode AddConstructorBefore(IConstructorDeclarationNode param, IConstructorDeclarationNode anchor)
    {
      return (IConstructorDeclarationNode) ChildRoleUtil.AddBefore(this, param, anchor, ChildRole.CSHARP_RBRACE);
    }

    public IConstructorDeclarationNode AddConstructorAfter(IConstructorDeclarationNode param, IConstructorDeclarationNode anchor)
    {
      return (IConstructorDeclarationNode) ChildRoleUtil.AddAfter(this, param, anchor, ChildRole.CSHARP_LBRACE);
    }

    public void RemoveConstructor(IConstructorDeclarationNode param)
    {
      ChildRoleUtil.Remove(param);
    }

    public IDestructorDeclarationNode AddDestructorBefore(IDestructorDeclarationNode param, IDestructorDeclarationNode anchor)
    {
      return (IDestructorDeclarationNode) ChildRoleUtil.AddBefore(this, param, anchor, ChildRole.CSHARP_RBRACE);
    }

    public IDestructorDeclarationNode AddDestructorAfter(IDestructorDeclarationNode param, IDestructorDeclarationNode anchor)
    {
      return (IDestructorDeclarationNode) ChildRoleUtil.AddAfter(this, param, anchor, ChildRole.CSHARP_LBRACE);
    }

    public void RemoveDestructor(IDestructorDeclarationNode param)
    {
      ChildRoleUtil.Remove(param);
    }

    public IMultipleEventDeclarationNode AddEventDeclarationBefore(IMultipleEventDeclarationNode param, IMultipleEventDeclarationNode anchor)
    {
      return (IMultipleEventDeclarationNode) ChildRoleUtil.AddBefore(this, param, anchor, ChildRole.CSHARP_RBRACE);
    }

    public IMultipleEventDeclarationNode AddEventDeclarationAfter(IMultipleEventDeclarationNode param, IMultipleEventDeclarationNode anchor)
    {
      return (IMultipleEventDeclarationNode) ChildRoleUtil.AddAfter(this, param, anchor, ChildRole.CSHARP_LBRACE);
    }

    public void RemoveEventDeclaration(IMultipleEventDeclarationNode param)
    {
      ChildRoleUtil.Remove(param);
    }

    public IMultipleFieldDeclarationNode AddFieldDeclarationBefore(IMultipleFieldDeclarationNode param, IMultipleFieldDeclarationNode anchor)
    {
      // Same placement as the other Before methods: a new field declaration goes wherever the
      // anchor or closing brace dictates, not grouped with existing fields.
      return (IMultipleFieldDeclarationNode) ChildRoleUtil.AddBefore(this, param, anchor, ChildRole.CSHARP_RBRACE);
    }

    public IMultipleFieldDeclarationNode AddFieldDeclarationAfter(IMultipleFieldDeclarationNode param, IMultipleFieldDeclarationNode anchor)
    {
      return (IMultipleFieldDeclarationNode) ChildRoleUtil.AddAfter(this, param, anchor, ChildRole.CSHARP_LBRACE);
    }

    public void RemoveFieldDeclaration(IMultipleFieldDeclarationNode param)
    {
      ChildRoleUtil.Remove(param);
    }

    public IIndexerDeclarationNode AddIndexerBefore(IIndexerDeclarationNode param, IIndexerDeclarationNode anchor)
    {
      return (IIndexerDeclarationNode) ChildRoleUtil.AddBefore(this, param, anchor, ChildRole.CSHARP_RBRACE);
    }

    public IIndexerDeclarationNode AddIndexerAfter(IIndexerDeclarationNode param, IIndexerDeclarationNode anchor)
    {
      return (IIndexerDeclarationNode) ChildRoleUtil.AddAfter(this, param, anchor, ChildRole.CSHARP_LBRACE);
    }

    public void RemoveIndexer(IIndexerDeclarationNode param)
    {
      ChildRoleUtil.Remove(param);
    }

    public IMethodDeclarationNode AddMethodBefore(IMethodDeclarationNode param, IMethodDeclarationNode anchor)
    {
      return (IMethodDeclarationNode) ChildRoleUtil.AddBefore(this, param, anchor, ChildRole.CSHARP_RBRACE);
    }

    public IMethodDeclarationNode AddMethodAfter(IMethodDeclarationNode param, IMethodDeclarationNode anchor)
    {
      return (IMethodDeclarationNode) ChildRoleUtil.AddAfter(this, param, anchor, ChildRole.CSHARP_LBRACE);
    }

    public void RemoveMethod(IMethodDeclarationNode param)
    {
      ChildRoleUtil.Remove(param);
    }

    public IOperatorDeclarationNode AddOperatorBefore(IOperatorDeclarationNode param, IOperatorDeclarationNode anchor)
    {
      return (IOperatorDeclarationNode) ChildRoleUtil.AddBefore(this, param, anchor, ChildRole.CSHARP_RBRACE);
    }

    public IOperatorDeclarationNode AddOperatorAfter(IOperatorDeclarationNode param, IOperatorDeclarationNode anchor)
    {
      return (IOperatorDeclarationNode) ChildRoleUtil.AddAfter(this, param, anchor, ChildRole.CSHARP_LBRACE);
    }

    public void RemoveOperator(IOperatorDeclarationNode param)
    {
      ChildRoleUtil.Remove(param);
    }

    public IPropertyDeclarationNode AddPropertieBefore(IPropertyDeclarationNode param, IPropertyDeclarationNode anchor)
    {
      // The result is cast back to the property declaration type; the cast holds because
      // ChildRoleUtil returns the node that was put in the tree.
      return (IPropertyDeclarationNode) ChildRoleUtil.AddBefore(this, param, anchor, ChildRole.CSHARP_RBRACE);
    }

    public IPropertyDeclarationNode AddPropertieAfter(IPropertyDeclarationNode param, IPropertyDeclarationNode anchor)
    {
      return (IPropertyDeclarationNode) ChildRoleUtil.AddAfter(this, param, anchor, ChildRole.CSHARP_LBRACE);
    }

    public void RemovePropertie(IPropertyDeclarationNode param)
    {
      ChildRoleUtil.Remove(param);
    }

    public ITypeDeclarationNode AddTypeDeclarationBefore(ITypeDeclarationNode param, ITypeDeclarationNode anchor)
    {
      // Any of the five nested type kinds can be added here, since the method takes the common
      // type declaration node.
      return (ITypeDeclarationNode) ChildRoleUtil.AddBefore(this, param, anchor, ChildRole.CSHARP_RBRACE);
    }

    public ITypeDeclarationNode AddTypeDeclarationAfter(ITypeDeclarationNode param, ITypeDeclarationNode anchor)
    {
      return (ITypeDeclarationNode) ChildRoleUtil.AddAfter(this, param, anchor, ChildRole.CSHARP_LBRACE);
    }

    public void RemoveTypeDeclaration(ITypeDeclarationNode param)
    {
      // Like every Remove method here, this removes only the declaration node; neighbouring
      // whitespace and comments stay in place.
      ChildRoleUtil.Remove(param);
    }

    public override string ToString()
    {
      // Gives the interface name rather than the node's text, as a fixed label when debugging.
      return "IClassBody";
    }
  }
}
