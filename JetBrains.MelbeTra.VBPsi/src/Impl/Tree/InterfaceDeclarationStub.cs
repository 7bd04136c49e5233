/*
 * Defines the abstract syntax-tree node for a Visual Basic interface declaration, which reads and
 * edits its children by role rather than by index. GetChildRole turns each child's element or
 * token type into a short role number, and each read accessor passes one of those numbers to
 * FindChildByRole or FindChildrenByRole. The four Set methods instead walk the children in their
 * expected order with GetNextFilteredChild. Each one stops at the first child that breaks that
 * order, then inserts, replaces or deletes through ModificationUtil while a WriteLockCookie is
 * held. The role constants are shared between GetChildRole and the accessors, so both must change
 * together.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi;
  using JetBrains.MelbeTra.Shell;

  /// <summary>
  /// Abstract base for the interface-declaration node. Each child is given a role number in
  /// GetChildRole, and every accessor below looks children up by that role rather than by position.
  /// </summary>
  internal abstract class InterfaceDeclarationStub : TypeMemberOwnerDeclarationBase, IInterfaceDeclarationNode, IInterfaceDeclaration
  {
    public virtual JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration AddConstructorDeclarationAfter(JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration param, JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration anchor) {
      throw new System.NotImplementedException("AddConstructorDeclarationAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration AddConstructorDeclarationBefore(JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration param, JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration anchor) {
      throw new System.NotImplementedException("AddConstructorDeclarationBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IEventDeclaration AddEventDeclarationAfter(JetBrains.MelbeTra.VB.Psi.IEventDeclaration param, JetBrains.MelbeTra.VB.Psi.IEventDeclaration anchor) {
      throw new System.NotImplementedException("AddEventDeclarationAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IEventDeclaration AddEventDeclarationBefore(JetBrains.MelbeTra.VB.Psi.IEventDeclaration param, JetBrains.MelbeTra.VB.Psi.IEventDeclaration anchor) {
      throw new System.NotImplementedException("AddEventDeclarationBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IMethodDeclaration AddFunctionDeclarationAfter(JetBrains.MelbeTra.VB.Psi.IMethodDeclaration param, JetBrains.MelbeTra.VB.Psi.IMethodDeclaration anchor) {
      throw new System.NotImplementedException("AddFunctionDeclarationAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IMethodDeclaration AddFunctionDeclarationBefore(JetBrains.MelbeTra.VB.Psi.IMethodDeclaration param, JetBrains.MelbeTra.VB.Psi.IMethodDeclaration anchor) {
      throw new System.NotImplementedException("AddFunctionDeclarationBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration AddOperatorDeclarationAfter(JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration param, JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration anchor) {
      throw new System.NotImplementedException("AddOperatorDeclarationAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration AddOperatorDeclarationBefore(JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration param, JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration anchor) {
      throw new System.NotImplementedException("AddOperatorDeclarationBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration AddPropertyDeclarationAfter(JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration param, JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration anchor) {
      throw new System.NotImplementedException("AddPropertyDeclarationAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration AddPropertyDeclarationBefore(JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration param, JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration anchor) {
      throw new System.NotImplementedException("AddPropertyDeclarationBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IMethodDeclaration AddSubDeclarationAfter(JetBrains.MelbeTra.VB.Psi.IMethodDeclaration param, JetBrains.MelbeTra.VB.Psi.IMethodDeclaration anchor) {
      throw new System.NotImplementedException("AddSubDeclarationAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IMethodDeclaration AddSubDeclarationBefore(JetBrains.MelbeTra.VB.Psi.IMethodDeclaration param, JetBrains.MelbeTra.VB.Psi.IMethodDeclaration anchor) {
      throw new System.NotImplementedException("AddSubDeclarationBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration AddTypeDeclarationAfter(JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration param, JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration anchor) {
      throw new System.NotImplementedException("AddTypeDeclarationAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration AddTypeDeclarationBefore(JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration param, JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration anchor) {
      throw new System.NotImplementedException("AddTypeDeclarationBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration AddTypeParameterDeclarationAfter(JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration param, JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration anchor) {
      throw new System.NotImplementedException("AddTypeParameterDeclarationAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration AddTypeParameterDeclarationBefore(JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration param, JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration anchor) {
      throw new System.NotImplementedException("AddTypeParameterDeclarationBefore");
    }

    public virtual void RemoveConstructorDeclaration(JetBrains.MelbeTra.VB.Psi.IConstructorDeclaration param) {
      throw new System.NotImplementedException("RemoveConstructorDeclaration");
    }

    public virtual void RemoveEventDeclaration(JetBrains.MelbeTra.VB.Psi.IEventDeclaration param) {
      throw new System.NotImplementedException("RemoveEventDeclaration");
    }

    public virtual void RemoveFunctionDeclaration(JetBrains.MelbeTra.VB.Psi.IMethodDeclaration param) {
      throw new System.NotImplementedException("RemoveFunctionDeclaration");
    }

    public virtual void RemoveOperatorDeclaration(JetBrains.MelbeTra.VB.Psi.IOperatorDeclaration param) {
      throw new System.NotImplementedException("RemoveOperatorDeclaration");
    }

    public virtual void RemovePropertyDeclaration(JetBrains.MelbeTra.VB.Psi.IPropertyDeclaration param) {
      throw new System.NotImplementedException("RemovePropertyDeclaration");
    }

    public virtual void RemoveSubDeclaration(JetBrains.MelbeTra.VB.Psi.IMethodDeclaration param) {
      throw new System.NotImplementedException("RemoveSubDeclaration");
    }

    public virtual void RemoveTypeDeclaration(JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclaration param) {
      throw new System.NotImplementedException("RemoveTypeDeclaration");
    }

    public virtual void RemoveTypeParameterDeclaration(JetBrains.MelbeTra.VB.Psi.ITypeParameterDeclaration param) {
      throw new System.NotImplementedException("RemoveTypeParameterDeclaration");
    }


    public virtual JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode AddConstructorDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode anchor) {
      throw new System.NotImplementedException("AddConstructorDeclarationsNodeAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode AddConstructorDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode anchor) {
      throw new System.NotImplementedException("AddConstructorDeclarationsNodeBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode AddEventDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode anchor) {
      throw new System.NotImplementedException("AddEventDeclarationsNodeAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode AddEventDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode anchor) {
      throw new System.NotImplementedException("AddEventDeclarationsNodeBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode AddFunctionDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode anchor) {
      throw new System.NotImplementedException("AddFunctionDeclarationsNodeAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode AddFunctionDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode anchor) {
      throw new System.NotImplementedException("AddFunctionDeclarationsNodeBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode AddInheritsClauseAfter(JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode param, JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode anchor) {
      throw new System.NotImplementedException("AddInheritsClauseAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode AddInheritsClauseBefore(JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode param, JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode anchor) {
      throw new System.NotImplementedException("AddInheritsClauseBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode AddOperatorDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode anchor) {
      throw new System.NotImplementedException("AddOperatorDeclarationsNodeAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode AddOperatorDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode anchor) {
      throw new System.NotImplementedException("AddOperatorDeclarationsNodeBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode AddPropertyDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode anchor) {
      throw new System.NotImplementedException("AddPropertyDeclarationsNodeAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode AddPropertyDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode anchor) {
      throw new System.NotImplementedException("AddPropertyDeclarationsNodeBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode AddSubDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode anchor) {
      throw new System.NotImplementedException("AddSubDeclarationsNodeAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode AddSubDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode anchor) {
      throw new System.NotImplementedException("AddSubDeclarationsNodeBefore");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode AddTypeDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode param, JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode anchor) {
      throw new System.NotImplementedException("AddTypeDeclarationsNodeAfter");
    }

    public virtual JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode AddTypeDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode param, JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode anchor) {
      throw new System.NotImplementedException("AddTypeDeclarationsNodeBefore");
    }

    public virtual void RemoveConstructorDeclarationsNode(JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode param) {
      throw new System.NotImplementedException("RemoveConstructorDeclarationsNode");
    }

    public virtual void RemoveEventDeclarationsNode(JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode param) {
      throw new System.NotImplementedException("RemoveEventDeclarationsNode");
    }

    public virtual void RemoveFunctionDeclarationsNode(JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode param) {
      throw new System.NotImplementedException("RemoveFunctionDeclarationsNode");
    }

    public virtual void RemoveInheritsClause(JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode param) {
      throw new System.NotImplementedException("RemoveInheritsClause");
    }

    public virtual void RemoveOperatorDeclarationsNode(JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode param) {
      throw new System.NotImplementedException("RemoveOperatorDeclarationsNode");
    }

    public virtual void RemovePropertyDeclarationsNode(JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode param) {
      throw new System.NotImplementedException("RemovePropertyDeclarationsNode");
    }

    public virtual void RemoveSubDeclarationsNode(JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode param) {
      throw new System.NotImplementedException("RemoveSubDeclarationsNode");
    }

    public virtual void RemoveTypeDeclarationsNode(JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode param) {
      throw new System.NotImplementedException("RemoveTypeDeclarationsNode");
    }


    /// <summary>
    /// The class is abstract, so this constructor runs only through a subclass. It tags the node as
    /// INTERFACE_DECLARATION, which is also one of the types that GetChildRole below maps to
    /// TYPE_DECLARATION when an interface is nested inside another.
    /// </summary>
    public InterfaceDeclarationStub() : base(ElementType.INTERFACE_DECLARATION)
    {
    }

    /// <summary>
    /// Role numbers are what FindChildByRole and FindChildrenByRole match on. Several element types
    /// can share one role, so changing a value here changes which accessor returns those children.
    /// </summary>
    public const short VB_ATTRIBUTE_LIST = 31;
    /// <summary>
    /// The values from 102 upward are local to this node. VB_ATTRIBUTE_LIST, VB_NAME,
    /// VB_TYPE_PARAMETERS_LIST and VB_END_DECLARATION use lower numbers. Any new role must differ
    /// from all of them, or GetChildRole would merge two kinds of child under one accessor.
    /// </summary>
    public const short MODIFIERS_LIST = 102;
    /// <summary>
    /// Besides marking the Interface keyword here, this constant is the role that
    /// TypeParameterDeclarations passes when it searches inside the type-parameter list. Changing
    /// its value therefore changes that lookup too.
    /// </summary>
    public const short INTERFACE_KEYWORD = 103;
    public const short VB_NAME = 37;
    public const short VB_TYPE_PARAMETERS_LIST = 27;
    /// <summary>
    /// A declaration can hold several line terminators, so this role is read with
    /// FindChildrenByRole through the lineTerminator array and not as a single child.
    /// </summary>
    public const short LINE_TERMINATOR = 106;
    public const short INHERITS_CLAUSE = 107;
    /// <summary>
    /// Enum, interface, class, delegate and structure declarations all land on this single role.
    /// TypeDeclarations therefore returns every nested type in child order, whatever its kind.
    /// </summary>
    public const short TYPE_DECLARATION = 110;
    public const short EVENT_DECLARATION = 115;
    /// <summary>
    /// Ordinary subs and external subs share this role, so SubDeclarations returns both kinds mixed
    /// in child order.
    /// </summary>
    public const short SUB_DECLARATION = 116;
    public const short CONSTRUCTOR_DECLARATION = 117;
    /// <summary>
    /// Ordinary functions and external functions share this role, as SUB_DECLARATION does for subs.
    /// </summary>
    public const short FUNCTION_DECLARATION = 118;
    public const short PROPERTY_DECLARATION = 121;
    public const short OPERATOR_DECLARATION = 122;
    /// <summary>
    /// The END_INTERFACE token maps here, and EndInterface reads it back as a single token node.
    /// </summary>
    public const short VB_END_DECLARATION = 40;

    /// <summary>
    /// Double dispatch. Calling this on the element-level visitor routes to its
    /// interface-declaration handler.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitInterfaceDeclaration(this);
    }

    /// <summary>
    /// The same dispatch for the node-level visitor. It is kept separate so that tree walkers see
    /// the node interface and not the element interface.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitInterfaceDeclarationNode(this);
    }

    /// <summary>
    /// Maps each child's element or token type to a role. Any type not listed gets 0, which no role
    /// constant uses, so such children stay in the tree but no accessor returns them.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      // External (declared) functions share the FUNCTION_DECLARATION role, so FunctionDeclarations
      // returns them together with ordinary functions.
      if (child.type == ElementType.EXTERNAL_FUNCTION_DECLARATION)
        return FUNCTION_DECLARATION;
      // Each type appears in one check only, so the order of these checks does not change the
      // result. A new mapping can go anywhere in the chain as long as its type is not already
      // listed.
      if (child.type == ElementType.V_B_IDENTIFIER)
        return VB_NAME;
      // External subs are likewise merged into SUB_DECLARATION alongside ordinary subs.
      if (child.type == ElementType.EXTERNAL_SUB_DECLARATION)
        return SUB_DECLARATION;
      if (child.type == ElementType.SUB_DECLARATION)
        return SUB_DECLARATION;
      if (child.type == ElementType.PROPERTY_DECLARATION)
        return PROPERTY_DECLARATION;
      // END_INTERFACE is a token type, not an element type. The chain compares child.type against
      // both kinds, so leaf tokens and composite nodes are matched the same way.
      if (child.type == TokenType.END_INTERFACE)
        return VB_END_DECLARATION;
      if (child.type == ElementType.FUNCTION_DECLARATION)
        return FUNCTION_DECLARATION;
      if (child.type == TokenType.INTERFACE_KEYWORD)
        return INTERFACE_KEYWORD;
      // InheritsClauses reads this role as an array, so each INTERFACE_BASE_CLAUSE child is
      // returned in child order.
      if (child.type == ElementType.INTERFACE_BASE_CLAUSE)
        return INHERITS_CLAUSE;
      // Enums, interfaces, classes, delegates and structures all map to one TYPE_DECLARATION role,
      // so TypeDeclarations holds every nested type in child order.
      if (child.type == ElementType.ENUM_DECLARATION)
        return TYPE_DECLARATION;
      if (child.type == ElementType.INTERFACE_DECLARATION)
        return TYPE_DECLARATION;
      if (child.type == ElementType.CLASS_DECLARATION)
        return TYPE_DECLARATION;
      if (child.type == ElementType.DELEGATE_DECLARATION)
        return TYPE_DECLARATION;
      // Only the list node itself maps here. The parameters inside it are reached through
      // TypeParameterDeclarations, which searches the list's own children.
      if (child.type == ElementType.TYPE_PARAMETER_LIST)
        return VB_TYPE_PARAMETERS_LIST;
      if (child.type == ElementType.EVENT_DECLARATION)
        return EVENT_DECLARATION;
      // Constructor, event, operator and property declarations each keep a role of their own, so
      // none of them appears in another accessor's result.
      if (child.type == ElementType.CONSTRUCTOR_DECLARATION)
        return CONSTRUCTOR_DECLARATION;
      if (child.type == ElementType.OPERATOR_DECLARATION)
        return OPERATOR_DECLARATION;
      // STRUCTURE_DECLARATION is the fifth type folded into TYPE_DECLARATION, after enum,
      // interface, class and delegate above.
      if (child.type == ElementType.STRUCTURE_DECLARATION)
        return TYPE_DECLARATION;
      if (child.type == ElementType.ATTRIBUTE_LIST)
        return VB_ATTRIBUTE_LIST;
      if (child.type == ElementType.MODIFIER_LIST)
        return MODIFIERS_LIST;
      // Line terminators get a role, so they can be read back through lineTerminator even though
      // they carry no declaration content.
      if (child.type == TokenType.LINE_TERMINATOR)
        return LINE_TERMINATOR;

      // Zero is returned for any type not listed above. Whitespace, comments or any other unlisted
      // child fall into this case and are skipped by every role lookup.
      return 0;
    }

    /// <summary>
    /// Returns null when no child has the attribute-list role. SetAttributeList is the way to add,
    /// replace or remove that child.
    /// </summary>
    public IAttributeListNode AttributeList
    {
      get
      {
        return (IAttributeListNode)FindChildByRole(VB_ATTRIBUTE_LIST);
      }
    }

    /// <summary>
    /// Collection accessors pass a typed empty array, so a missing role gives an empty array rather
    /// than null. Single-child accessors return null when the role is absent.
    /// </summary>
    public IConstructorDeclaration[] ConstructorDeclarations
    {
      get
      {
        return (IConstructorDeclaration[])FindChildrenByRole(CONSTRUCTOR_DECLARATION, EmptyArrays.EMPTY_IConstructorDeclaration);
      }
    }

    /// <summary>
    /// This property reads the same role as ConstructorDeclarations. The two differ only in the
    /// interface type of the returned array, which matches the typed empty array passed in.
    /// </summary>
    public IConstructorDeclarationNode[] ConstructorDeclarationsNode
    {
      get
      {
        return (IConstructorDeclarationNode[])FindChildrenByRole(CONSTRUCTOR_DECLARATION, EmptyArrays.EMPTY_IConstructorDeclarationNode);
      }
    }

    /// <summary>
    /// Returns null when no END_INTERFACE token child is present, so callers must check before
    /// reading it.
    /// </summary>
    public ITokenNode EndInterface
    {
      get
      {
        return (ITokenNode)FindChildByRole(VB_END_DECLARATION);
      }
    }

    /// <summary>
    /// Returns the EVENT_DECLARATION children in child order. When there are none, the result is
    /// the shared empty event array.
    /// </summary>
    public IEventDeclaration[] EventDeclarations
    {
      get
      {
        return (IEventDeclaration[])FindChildrenByRole(EVENT_DECLARATION, EmptyArrays.EMPTY_IEventDeclaration);
      }
    }

    public IEventDeclarationNode[] EventDeclarationsNode
    {
      get
      {
        return (IEventDeclarationNode[])FindChildrenByRole(EVENT_DECLARATION, EmptyArrays.EMPTY_IEventDeclarationNode);
      }
    }

    /// <summary>
    /// External functions are included here, because GetChildRole maps them to FUNCTION_DECLARATION
    /// along with ordinary functions.
    /// </summary>
    public IMethodDeclaration[] FunctionDeclarations
    {
      get
      {
        return (IMethodDeclaration[])FindChildrenByRole(FUNCTION_DECLARATION, EmptyArrays.EMPTY_IMethodDeclaration);
      }
    }

    public IMethodDeclarationNode[] FunctionDeclarationsNode
    {
      get
      {
        return (IMethodDeclarationNode[])FindChildrenByRole(FUNCTION_DECLARATION, EmptyArrays.EMPTY_IMethodDeclarationNode);
      }
    }

    /// <summary>
    /// A plural accessor over INTERFACE_BASE_CLAUSE children. An interface with two Inherits lines
    /// yields a two-element array in source order.
    /// </summary>
    public IInterfaceBaseClauseNode[] InheritsClauses
    {
      get
      {
        return (IInterfaceBaseClauseNode[])FindChildrenByRole(INHERITS_CLAUSE, EmptyArrays.EMPTY_IInterfaceBaseClauseNode);
      }
    }

    /// <summary>
    /// Returns null when the INTERFACE_KEYWORD token is missing. SetName and SetTypeParameterList
    /// also stop without editing anything in that case.
    /// </summary>
    public ITokenNode InterfaceKeyword
    {
      get
      {
        return (ITokenNode)FindChildByRole(INTERFACE_KEYWORD);
      }
    }

    /// <summary>
    /// Returns null when there is no MODIFIER_LIST child. SetModifierList edits this child.
    /// </summary>
    public IModifierListNode ModifierList
    {
      get
      {
        return (IModifierListNode)FindChildByRole(MODIFIERS_LIST);
      }
    }

    /// <summary>
    /// Returns the V_B_IDENTIFIER child, or null when the interface has no name yet. SetName is the
    /// matching writer.
    /// </summary>
    public IVBIdentifierNode Name
    {
      get
      {
        return (IVBIdentifierNode)FindChildByRole(VB_NAME);
      }
    }

    /// <summary>
    /// Returns the OPERATOR_DECLARATION children. The Node variant below reads the same role.
    /// </summary>
    public IOperatorDeclaration[] OperatorDeclarations
    {
      get
      {
        return (IOperatorDeclaration[])FindChildrenByRole(OPERATOR_DECLARATION, EmptyArrays.EMPTY_IOperatorDeclaration);
      }
    }

    public IOperatorDeclarationNode[] OperatorDeclarationsNode
    {
      get
      {
        return (IOperatorDeclarationNode[])FindChildrenByRole(OPERATOR_DECLARATION, EmptyArrays.EMPTY_IOperatorDeclarationNode);
      }
    }

    /// <summary>
    /// Returns the PROPERTY_DECLARATION children in child order, or the shared empty property array
    /// when there are none.
    /// </summary>
    public IPropertyDeclaration[] PropertyDeclarations
    {
      get
      {
        return (IPropertyDeclaration[])FindChildrenByRole(PROPERTY_DECLARATION, EmptyArrays.EMPTY_IPropertyDeclaration);
      }
    }

    public IPropertyDeclarationNode[] PropertyDeclarationsNode
    {
      get
      {
        return (IPropertyDeclarationNode[])FindChildrenByRole(PROPERTY_DECLARATION, EmptyArrays.EMPTY_IPropertyDeclarationNode);
      }
    }

    /// <summary>
    /// External subs are included alongside ordinary subs, because both map to SUB_DECLARATION.
    /// </summary>
    public IMethodDeclaration[] SubDeclarations
    {
      get
      {
        return (IMethodDeclaration[])FindChildrenByRole(SUB_DECLARATION, EmptyArrays.EMPTY_IMethodDeclaration);
      }
    }

    public IMethodDeclarationNode[] SubDeclarationsNode
    {
      get
      {
        return (IMethodDeclarationNode[])FindChildrenByRole(SUB_DECLARATION, EmptyArrays.EMPTY_IMethodDeclarationNode);
      }
    }

    /// <summary>
    /// The array can mix enums, classes, structures, delegates and nested interfaces, because all
    /// five map to TYPE_DECLARATION. Callers must check each element's kind.
    /// </summary>
    public INamespaceMemberDeclaration[] TypeDeclarations
    {
      get
      {
        return (INamespaceMemberDeclaration[])FindChildrenByRole(TYPE_DECLARATION, EmptyArrays.EMPTY_INamespaceMemberDeclaration);
      }
    }

    public INamespaceMemberDeclarationNode[] TypeDeclarationsNode
    {
      get
      {
        return (INamespaceMemberDeclarationNode[])FindChildrenByRole(TYPE_DECLARATION, EmptyArrays.EMPTY_INamespaceMemberDeclarationNode);
      }
    }

    /// <summary>
    /// Returns the type-parameter list node, or null when the interface is not generic.
    /// SetTypeParameterList edits this child.
    /// </summary>
    public ITypeParameterListNode TypeParameterList
    {
      get
      {
        return (ITypeParameterListNode)FindChildByRole(VB_TYPE_PARAMETERS_LIST);
      }
    }

    /// <summary>
    /// Returns every LINE_TERMINATOR token child in order, or the shared empty token array when
    /// there are none.
    /// </summary>
    public ITokenNode[] lineTerminator
    {
      get
      {
        return (ITokenNode[])FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode);
      }
    }

    /// <summary>
    /// Returns an empty array when the interface has no type-parameter list. Otherwise the lookup
    /// is made on the children of that list, not on this node.
    /// </summary>
    public ITypeParameterDeclaration[] TypeParameterDeclarations
    {
      get
      {
        CompositeElement owner = this;
        // The result starts as the shared empty array. That array is returned unchanged when there
        // is no list, and it is also passed as the empty-result template to the inner lookup.
        ITypeParameterDeclaration[] result = EmptyArrays.EMPTY_ITypeParameterDeclaration;
        // The list node is cast to CompositeElement so that FindChildrenByRole can be called on
        // it. A null result from FindChildByRole passes through the cast as null.
        CompositeElement typeParameterList = (CompositeElement)owner.FindChildByRole(VB_TYPE_PARAMETERS_LIST);
        if (typeParameterList != null)
        {
          // The role number passed is INTERFACE_KEYWORD (103). What comes back therefore depends
          // on which of the list's own children its GetChildRole assigns to role 103.
          result = (ITypeParameterDeclaration[])typeParameterList.FindChildrenByRole(INTERFACE_KEYWORD, result);
        }

        return result;
      }
    }

    /// <summary>
    /// The attribute list is expected to be the first non-filtered child. A non-null param replaces
    /// an existing ATTRIBUTE_LIST, or is inserted before whatever comes first. A null param deletes
    /// the existing list. The call returns the inserted node, or null when nothing was inserted,
    /// including after a delete.
    /// </summary>
    public virtual IAttributeListNode SetAttributeList(IAttributeListNode param)
    {
      // The write lock is created for physical nodes, and every tree change below happens while it
      // is held.
      using (WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical()))
      {
        // A null anchor tells GetNextFilteredChild to start from the beginning, so child becomes
        // the first child the walk considers.
        TreeElement anchorBefore = null;
        TreeElement child = this.GetNextFilteredChild(anchorBefore);
        TreeElement newChild = null;
        child = this.GetNextFilteredChild(anchorBefore);
        // The node has no filtered children, so a non-null param becomes the only child. With
        // anchorBefore null, AddChildAfter puts it at the start.
        if (child == null)
        {
          if (param == null)
          {
            return null;
          }

          // With a null anchor, AddChildAfter places param as the first child under this node.
          // newChild and anchorBefore both take the inserted node that is returned.
          newChild = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, param);
        }
        else
        {
          // Only a leading ATTRIBUTE_LIST counts as existing. An attribute list found later in the
          // children is never replaced or deleted here.
          if (child.type == ElementType.ATTRIBUTE_LIST)
          {
            if (param != null)
            {
              // ReplaceChild returns the node now in the tree, and that node is what the method
              // returns to the caller.
              newChild = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(child, param);
            }
            else
            {
              // anchorBefore is taken from the following sibling before the delete, while child is
              // still attached.
              anchorBefore = this.GetNextFilteredChild(child);
              // newChild is still null after the delete, so the call returns null. Example:
              // children [ATTRIBUTE_LIST, INTERFACE_KEYWORD] with a null param become
              // [INTERFACE_KEYWORD].
              ModificationUtil.DeleteChild(child);
            }
          }
          else
          {
            // There is no leading attribute list and nothing is to be added, so the tree is left
            // as it is.
            if (param == null)
            {
              return null;
            }

            // Example: children [MODIFIER_LIST, INTERFACE_KEYWORD] with a non-null param become
            // [ATTRIBUTE_LIST, MODIFIER_LIST, INTERFACE_KEYWORD]. The new list goes in front of
            // the first child.
            newChild = (TreeElement)ModificationUtil.AddChildBefore(child, param);
            anchorBefore = child;
          }
        }

        // This returns the inserted or replacement node, or null after a delete.
        return (IAttributeListNode)newChild;
      }
    }

    /// <summary>
    /// Walks the fixed order: an optional attribute list, then the modifier list. Insert, replace
    /// and delete follow the same rules as SetAttributeList.
    /// </summary>
    public virtual IModifierListNode SetModifierList(IModifierListNode param)
    {
      // This uses the same lock as SetAttributeList. The using block disposes the cookie on every
      // return path, including the early null returns.
      using (WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement anchorBefore = null;
        TreeElement child = this.GetNextFilteredChild(anchorBefore);
        TreeElement newChild = null;
        child = this.GetNextFilteredChild(anchorBefore);
        // When an attribute list leads, it becomes the anchor, so new modifiers go after it and
        // never ahead of attributes.
        if (child != null && child.type == ElementType.ATTRIBUTE_LIST)
        {
          // anchorBefore is still null here, so this re-reads the first child, which is the
          // ATTRIBUTE_LIST just matched, and the branch that sets anchorBefore to it runs.
          child = this.GetNextFilteredChild(anchorBefore);
          // These early returns give null without changing the tree. newChild is still null at
          // this point.
          if (child == null)
          {
            return (IModifierListNode)newChild;
          }
          else if (child.type == ElementType.ATTRIBUTE_LIST)
          {
            anchorBefore = child;
          }
          else
          {
            return (IModifierListNode)newChild;
          }
        }

        // Trace for children [ATTRIBUTE_LIST, MODIFIER_LIST, INTERFACE_KEYWORD]: the anchor is the
        // attribute list, so child here is MODIFIER_LIST and the replace-or-delete branch runs.
        child = this.GetNextFilteredChild(anchorBefore);
        if (child == null)
        {
          if (param == null)
          {
            return null;
          }

          // This is reached when nothing follows the anchor. Example: children [ATTRIBUTE_LIST]
          // with a non-null param become [ATTRIBUTE_LIST, MODIFIER_LIST]. With no attribute list,
          // the modifier list becomes the first child.
          newChild = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, param);
        }
        else
        {
          if (child.type == ElementType.MODIFIER_LIST)
          {
            if (param != null)
            {
              // The replacement takes the old modifier list's place, so the nodes before and after
              // it keep their positions.
              newChild = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(child, param);
            }
            else
            {
              // The following child is read before DeleteChild detaches the modifier list, and the
              // method then returns null.
              anchorBefore = this.GetNextFilteredChild(child);
              ModificationUtil.DeleteChild(child);
            }
          }
          else
          {
            if (param == null)
            {
              return null;
            }

            // Example: children [ATTRIBUTE_LIST, INTERFACE_KEYWORD] with a non-null param become
            // [ATTRIBUTE_LIST, MODIFIER_LIST, INTERFACE_KEYWORD], with the modifiers placed before
            // the keyword.
            newChild = (TreeElement)ModificationUtil.AddChildBefore(child, param);
            anchorBefore = child;
          }
        }

        return (IModifierListNode)newChild;
      }
    }

    /// <summary>
    /// The name is expected after the optional attribute list, the optional modifier list and the
    /// required Interface keyword.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
    {
      // Same lock pattern as the other setters. Every early return below leaves the tree
      // untouched.
      using (WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement anchorBefore = null;
        TreeElement child = this.GetNextFilteredChild(anchorBefore);
        TreeElement newChild = null;
        child = this.GetNextFilteredChild(anchorBefore);
        if (child != null && child.type == ElementType.ATTRIBUTE_LIST)
        {
          child = this.GetNextFilteredChild(anchorBefore);
          if (child == null)
          {
            return (IVBIdentifierNode)newChild;
          }
          else if (child.type == ElementType.ATTRIBUTE_LIST)
          {
            anchorBefore = child;
          }
          else
          {
            return (IVBIdentifierNode)newChild;
          }
        }

        // The modifier step mirrors the attribute step above it. With the anchor still null, this
        // re-reads the first child, so a leading MODIFIER_LIST becomes the anchor when there is no
        // attribute list.
        child = this.GetNextFilteredChild(anchorBefore);
        if (child != null && child.type == ElementType.MODIFIER_LIST)
        {
          child = this.GetNextFilteredChild(anchorBefore);
          if (child == null)
          {
            return (IVBIdentifierNode)newChild;
          }
          else if (child.type == ElementType.MODIFIER_LIST)
          {
            anchorBefore = child;
          }
          else
          {
            return (IVBIdentifierNode)newChild;
          }
        }

        // If the Interface keyword is not in its expected place, the method returns null and
        // leaves the tree unchanged, even when param is non-null. A name is only ever placed after
        // the keyword.
        child = this.GetNextFilteredChild(anchorBefore);
        if (child == null)
        {
          return (IVBIdentifierNode)newChild;
        }
        else if (child.type == TokenType.INTERFACE_KEYWORD)
        {
          // Trace for [MODIFIER_LIST, INTERFACE_KEYWORD, V_B_IDENTIFIER, LINE_TERMINATOR]: the
          // anchor moves to the modifier list and then to the keyword, and the next read finds the
          // identifier.
          anchorBefore = child;
        }
        else
        {
          return (IVBIdentifierNode)newChild;
        }

        child = this.GetNextFilteredChild(anchorBefore);
        if (child == null)
        {
          if (param == null)
          {
            return null;
          }

          // Nothing follows the keyword, so the name is appended right after it.
          newChild = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, param);
        }
        else if (child.type == ElementType.V_B_IDENTIFIER)
        {
          if (param != null)
          {
            // Replacing keeps the name between the keyword and whatever followed, such as a
            // type-parameter list or line terminator.
            newChild = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(child, param);
          }
          else
          {
            // The name is deleted and the method returns null. A later SetTypeParameterList call
            // on the same node then stops at its name step without editing.
            anchorBefore = this.GetNextFilteredChild(child);
            ModificationUtil.DeleteChild(child);
          }
        }
        else
        {
          if (param == null)
          {
            return null;
          }

          // Some other child follows the keyword. The name is inserted before it, and any existing
          // identifier further on is left in place.
          newChild = (TreeElement)ModificationUtil.AddChildBefore(child, param);
          anchorBefore = child;
        }

        return (IVBIdentifierNode)newChild;
      }
    }

    /// <summary>
    /// The type-parameter list must come directly after the name. The order walked is attributes?,
    /// modifiers?, Interface keyword, name, type parameters.
    /// </summary>
    public virtual ITypeParameterListNode SetTypeParameterList(ITypeParameterListNode param)
    {
      // Same lock pattern again. This walk is the longest, because four positions must be
      // confirmed before the type-parameter list can be placed.
      using (WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical()))
      {
        TreeElement anchorBefore = null;
        TreeElement child = this.GetNextFilteredChild(anchorBefore);
        TreeElement newChild = null;
        child = this.GetNextFilteredChild(anchorBefore);
        if (child != null && child.type == ElementType.ATTRIBUTE_LIST)
        {
          child = this.GetNextFilteredChild(anchorBefore);
          if (child == null)
          {
            return (ITypeParameterListNode)newChild;
          }
          else if (child.type == ElementType.ATTRIBUTE_LIST)
          {
            anchorBefore = child;
          }
          else
          {
            return (ITypeParameterListNode)newChild;
          }
        }

        child = this.GetNextFilteredChild(anchorBefore);
        if (child != null && child.type == ElementType.MODIFIER_LIST)
        {
          child = this.GetNextFilteredChild(anchorBefore);
          if (child == null)
          {
            return (ITypeParameterListNode)newChild;
          }
          else if (child.type == ElementType.MODIFIER_LIST)
          {
            anchorBefore = child;
          }
          else
          {
            return (ITypeParameterListNode)newChild;
          }
        }

        // The keyword check is the same one SetName makes. Without the Interface keyword nothing
        // is inserted, even when param is non-null.
        child = this.GetNextFilteredChild(anchorBefore);
        if (child == null)
        {
          return (ITypeParameterListNode)newChild;
        }
        else if (child.type == TokenType.INTERFACE_KEYWORD)
        {
          anchorBefore = child;
        }
        else
        {
          return (ITypeParameterListNode)newChild;
        }

        // A missing name stops the walk here. A type-parameter list is never attached to an
        // interface without a name.
        child = this.GetNextFilteredChild(anchorBefore);
        if (child == null)
        {
          return (ITypeParameterListNode)newChild;
        }
        else if (child.type == ElementType.V_B_IDENTIFIER)
        {
          // The name becomes the anchor, so the type-parameter list is always placed directly
          // after it.
          anchorBefore = child;
        }
        else
        {
          return (ITypeParameterListNode)newChild;
        }

        // Trace for [INTERFACE_KEYWORD, V_B_IDENTIFIER, LINE_TERMINATOR]: child here is
        // LINE_TERMINATOR, so a non-null param goes to the insert-before branch.
        child = this.GetNextFilteredChild(anchorBefore);
        if (child == null)
        {
          if (param == null)
          {
            return null;
          }

          // When the name is the last child, the list is appended after it. When some other node
          // follows the name, the list is inserted before that node instead.
          newChild = anchorBefore = (TreeElement)ModificationUtil.AddChildAfter(this, anchorBefore, param);
        }
        else if (child.type == ElementType.TYPE_PARAMETER_LIST)
        {
          if (param != null)
          {
            // Replacing keeps the list's position after the name, and the new list node is
            // returned.
            newChild = anchorBefore = (TreeElement)ModificationUtil.ReplaceChild(child, param);
          }
          else
          {
            // Removing the list returns null. Callers cannot tell this apart from a call that
            // changed nothing.
            anchorBefore = this.GetNextFilteredChild(child);
            ModificationUtil.DeleteChild(child);
          }
        }
        else
        {
          if (param == null)
          {
            return null;
          }

          // Example: [INTERFACE_KEYWORD, V_B_IDENTIFIER, LINE_TERMINATOR] becomes
          // [INTERFACE_KEYWORD, V_B_IDENTIFIER, TYPE_PARAMETER_LIST, LINE_TERMINATOR].
          newChild = (TreeElement)ModificationUtil.AddChildBefore(child, param);
          anchorBefore = child;
        }

        // This returns the inserted or replacement list, or null when the list was removed or
        // nothing changed.
        return (ITypeParameterListNode)newChild;
      }
    }

    /// <summary>
    /// The fixed text "IInterfaceDeclaration" is what shows when the node is printed or viewed in a
    /// debugger. It does not include the interface's name.
    /// </summary>
    public override string ToString()
    {
      // Because the text is constant, two interface nodes print the same. Use Name to tell them
      // apart.
      return "IInterfaceDeclaration";
    }
  }
}
