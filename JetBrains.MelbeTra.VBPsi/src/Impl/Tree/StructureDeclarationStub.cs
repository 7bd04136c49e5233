/*
 * Implements a Visual Basic Structure declaration as a syntax tree node that reads its parts by
 * role and edits its header parts in place. GetChildRole gives each direct child a short role
 * based on its element or token type. Every read accessor then calls FindChildByRole or
 * FindChildrenByRole with one of the role constants, so the constant table, the mapping and the
 * accessors must stay in step. The four Set methods do not use roles. They walk the header
 * children by element type in a fixed order (attribute list, modifier list, Structure keyword,
 * name, type parameter list) and replace, insert or delete one part under a write lock. Visitors
 * reach the node through the two Accept overloads.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// The class is abstract, so only derived classes are instantiated. It serves as both the
  /// tree-node view (IStructureDeclarationNode) and the declaration view (IStructureDeclaration),
  /// which is why most member accessors come in pairs that query the same role.
  /// </summary>
  internal abstract class StructureDeclarationStub : TypeMemberOwnerDeclarationBase, IStructureDeclarationNode, IStructureDeclaration
  {
    public virtual IConstructorDeclaration AddConstructorDeclarationAfter(IConstructorDeclaration param, IConstructorDeclaration anchor) {
      throw new System.NotImplementedException("AddConstructorDeclarationAfter");
    }

    public virtual IConstructorDeclaration AddConstructorDeclarationBefore(IConstructorDeclaration param, IConstructorDeclaration anchor) {
      throw new System.NotImplementedException("AddConstructorDeclarationBefore");
    }

    public virtual IEventDeclaration AddEventDeclarationAfter(IEventDeclaration param, IEventDeclaration anchor) {
      throw new System.NotImplementedException("AddEventDeclarationAfter");
    }

    public virtual IEventDeclaration AddEventDeclarationBefore(IEventDeclaration param, IEventDeclaration anchor) {
      throw new System.NotImplementedException("AddEventDeclarationBefore");
    }

    public virtual IMethodDeclaration AddFunctionDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor) {
      throw new System.NotImplementedException("AddFunctionDeclarationAfter");
    }

    public virtual IMethodDeclaration AddFunctionDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor) {
      throw new System.NotImplementedException("AddFunctionDeclarationBefore");
    }

    public virtual IOperatorDeclaration AddOperatorDeclarationAfter(IOperatorDeclaration param, IOperatorDeclaration anchor) {
      throw new System.NotImplementedException("AddOperatorDeclarationAfter");
    }

    public virtual IOperatorDeclaration AddOperatorDeclarationBefore(IOperatorDeclaration param, IOperatorDeclaration anchor) {
      throw new System.NotImplementedException("AddOperatorDeclarationBefore");
    }

    public virtual IPropertyDeclaration AddPropertyDeclarationAfter(IPropertyDeclaration param, IPropertyDeclaration anchor) {
      throw new System.NotImplementedException("AddPropertyDeclarationAfter");
    }

    public virtual IPropertyDeclaration AddPropertyDeclarationBefore(IPropertyDeclaration param, IPropertyDeclaration anchor) {
      throw new System.NotImplementedException("AddPropertyDeclarationBefore");
    }

    public virtual IMethodDeclaration AddSubDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor) {
      throw new System.NotImplementedException("AddSubDeclarationAfter");
    }

    public virtual IMethodDeclaration AddSubDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor) {
      throw new System.NotImplementedException("AddSubDeclarationBefore");
    }

    public virtual INamespaceMemberDeclaration AddTypeDeclarationAfter(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor) {
      throw new System.NotImplementedException("AddTypeDeclarationAfter");
    }

    public virtual INamespaceMemberDeclaration AddTypeDeclarationBefore(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor) {
      throw new System.NotImplementedException("AddTypeDeclarationBefore");
    }

    public virtual ITypeParameterDeclaration AddTypeParameterDeclarationAfter(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor) {
      throw new System.NotImplementedException("AddTypeParameterDeclarationAfter");
    }

    public virtual ITypeParameterDeclaration AddTypeParameterDeclarationBefore(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor) {
      throw new System.NotImplementedException("AddTypeParameterDeclarationBefore");
    }

    public virtual void RemoveConstructorDeclaration(IConstructorDeclaration param) {
      throw new System.NotImplementedException("RemoveConstructorDeclaration");
    }

    public virtual void RemoveEventDeclaration(IEventDeclaration param) {
      throw new System.NotImplementedException("RemoveEventDeclaration");
    }

    public virtual void RemoveFunctionDeclaration(IMethodDeclaration param) {
      throw new System.NotImplementedException("RemoveFunctionDeclaration");
    }

    public virtual void RemoveOperatorDeclaration(IOperatorDeclaration param) {
      throw new System.NotImplementedException("RemoveOperatorDeclaration");
    }

    public virtual void RemovePropertyDeclaration(IPropertyDeclaration param) {
      throw new System.NotImplementedException("RemovePropertyDeclaration");
    }

    public virtual void RemoveSubDeclaration(IMethodDeclaration param) {
      throw new System.NotImplementedException("RemoveSubDeclaration");
    }

    public virtual void RemoveTypeDeclaration(INamespaceMemberDeclaration param) {
      throw new System.NotImplementedException("RemoveTypeDeclaration");
    }

    public virtual void RemoveTypeParameterDeclaration(ITypeParameterDeclaration param) {
      throw new System.NotImplementedException("RemoveTypeParameterDeclaration");
    }

    public virtual IConstructorDeclarationNode AddConstructorDeclarationsNodeAfter(IConstructorDeclarationNode param, IConstructorDeclarationNode anchor) {
      throw new System.NotImplementedException("AddConstructorDeclarationsNodeAfter");
    }

    public virtual IConstructorDeclarationNode AddConstructorDeclarationsNodeBefore(IConstructorDeclarationNode param, IConstructorDeclarationNode anchor) {
      throw new System.NotImplementedException("AddConstructorDeclarationsNodeBefore");
    }

    public virtual IEventDeclarationNode AddEventDeclarationsNodeAfter(IEventDeclarationNode param, IEventDeclarationNode anchor) {
      throw new System.NotImplementedException("AddEventDeclarationsNodeAfter");
    }

    public virtual IEventDeclarationNode AddEventDeclarationsNodeBefore(IEventDeclarationNode param, IEventDeclarationNode anchor) {
      throw new System.NotImplementedException("AddEventDeclarationsNodeBefore");
    }

    public virtual IMethodDeclarationNode AddFunctionDeclarationsNodeAfter(IMethodDeclarationNode param, IMethodDeclarationNode anchor) {
      throw new System.NotImplementedException("AddFunctionDeclarationsNodeAfter");
    }

    public virtual IMethodDeclarationNode AddFunctionDeclarationsNodeBefore(IMethodDeclarationNode param, IMethodDeclarationNode anchor) {
      throw new System.NotImplementedException("AddFunctionDeclarationsNodeBefore");
    }

    public virtual ITypeImplementsClauseNode AddImplementsClauseAfter(ITypeImplementsClauseNode param, ITypeImplementsClauseNode anchor) {
      throw new System.NotImplementedException("AddImplementsClauseAfter");
    }

    public virtual ITypeImplementsClauseNode AddImplementsClauseBefore(ITypeImplementsClauseNode param, ITypeImplementsClauseNode anchor) {
      throw new System.NotImplementedException("AddImplementsClauseBefore");
    }

    public virtual IOperatorDeclarationNode AddOperatorDeclarationsNodeAfter(IOperatorDeclarationNode param, IOperatorDeclarationNode anchor) {
      throw new System.NotImplementedException("AddOperatorDeclarationsNodeAfter");
    }

    public virtual IOperatorDeclarationNode AddOperatorDeclarationsNodeBefore(IOperatorDeclarationNode param, IOperatorDeclarationNode anchor) {
      throw new System.NotImplementedException("AddOperatorDeclarationsNodeBefore");
    }

    public virtual IPropertyDeclarationNode AddPropertyDeclarationsNodeAfter(IPropertyDeclarationNode param, IPropertyDeclarationNode anchor) {
      throw new System.NotImplementedException("AddPropertyDeclarationsNodeAfter");
    }

    public virtual IPropertyDeclarationNode AddPropertyDeclarationsNodeBefore(IPropertyDeclarationNode param, IPropertyDeclarationNode anchor) {
      throw new System.NotImplementedException("AddPropertyDeclarationsNodeBefore");
    }

    public virtual IMethodDeclarationNode AddSubDeclarationsNodeAfter(IMethodDeclarationNode param, IMethodDeclarationNode anchor) {
      throw new System.NotImplementedException("AddSubDeclarationsNodeAfter");
    }

    public virtual IMethodDeclarationNode AddSubDeclarationsNodeBefore(IMethodDeclarationNode param, IMethodDeclarationNode anchor) {
      throw new System.NotImplementedException("AddSubDeclarationsNodeBefore");
    }

    public virtual INamespaceMemberDeclarationNode AddTypeDeclarationsNodeAfter(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor) {
      throw new System.NotImplementedException("AddTypeDeclarationsNodeAfter");
    }

    public virtual INamespaceMemberDeclarationNode AddTypeDeclarationsNodeBefore(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor) {
      throw new System.NotImplementedException("AddTypeDeclarationsNodeBefore");
    }

    public virtual void RemoveConstructorDeclarationsNode(IConstructorDeclarationNode param) {
      throw new System.NotImplementedException("RemoveConstructorDeclarationsNode");
    }

    public virtual void RemoveEventDeclarationsNode(IEventDeclarationNode param) {
      throw new System.NotImplementedException("RemoveEventDeclarationsNode");
    }

    public virtual void RemoveFunctionDeclarationsNode(IMethodDeclarationNode param) {
      throw new System.NotImplementedException("RemoveFunctionDeclarationsNode");
    }

    public virtual void RemoveImplementsClause(ITypeImplementsClauseNode param) {
      throw new System.NotImplementedException("RemoveImplementsClause");
    }

    public virtual void RemoveOperatorDeclarationsNode(IOperatorDeclarationNode param) {
      throw new System.NotImplementedException("RemoveOperatorDeclarationsNode");
    }

    public virtual void RemovePropertyDeclarationsNode(IPropertyDeclarationNode param) {
      throw new System.NotImplementedException("RemovePropertyDeclarationsNode");
    }

    public virtual void RemoveSubDeclarationsNode(IMethodDeclarationNode param) {
      throw new System.NotImplementedException("RemoveSubDeclarationsNode");
    }

    public virtual void RemoveTypeDeclarationsNode(INamespaceMemberDeclarationNode param) {
      throw new System.NotImplementedException("RemoveTypeDeclarationsNode");
    }


    /// <summary>
    /// Role ids are shorts. GetChildRole returns 0 for children with no role, so no constant here
    /// may be 0.
    /// </summary>
    public const short VB_ATTRIBUTE_LIST = 31;
    /// <summary>
    /// Roles are only compared among this node's direct children. All fifteen values declared here
    /// are distinct, so each role names exactly one group of children. Giving two constants the
    /// same value would merge their groups in every lookup that uses either one.
    /// </summary>
    public const short MODIFIERS_LIST = 102;
    public const short STRUCTURE_KEYWORD = 103;
    public const short VB_NAME = 37;
    public const short VB_TYPE_PARAMETERS_LIST = 27;
    public const short LINE_TERMINATOR = 106;
    public const short IMPLEMENTS_CLAUSE = 107;
    /// <summary>
    /// Five element types share this role: enum, interface, class, delegate and nested structure
    /// declarations. It is the widest grouping in the table.
    /// </summary>
    public const short TYPE_DECLARATION = 110;
    public const short EVENT_DECLARATION = 115;
    /// <summary>
    /// Ordinary Sub declarations and external Sub declarations both map to this role, as
    /// GetChildRole shows.
    /// </summary>
    public const short SUB_DECLARATION = 116;
    public const short CONSTRUCTOR_DECLARATION = 117;
    public const short FUNCTION_DECLARATION = 118;
    public const short PROPERTY_DECLARATION = 121;
    public const short OPERATOR_DECLARATION = 122;
    /// <summary>
    /// This role is given to the End Structure token and is read through EndStructure.
    /// </summary>
    public const short VB_END_DECLARATION = 40;

    /// <summary>
    /// Every instance has element type STRUCTURE_DECLARATION, which parent nodes map to the
    /// TYPE_DECLARATION role.
    /// </summary>
    public StructureDeclarationStub() : base(ElementType.STRUCTURE_DECLARATION)
    {
    }

    /// <summary>
    /// Two visitor hierarchies exist: element-level visitors and tree-node visitors. Each overload
    /// dispatches to its own one.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitStructureDeclaration(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitStructureDeclarationNode(this);
    }

    /// <summary>
    /// Maps a child's element or token type to the role constant used by the FindChildByRole and
    /// FindChildrenByRole lookups. Unlisted types get role 0, so no role-based property returns
    /// them.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      // External declarations share roles with ordinary ones: an external Function counts as
      // FUNCTION_DECLARATION and an external Sub as SUB_DECLARATION. FunctionDeclarations and
      // SubDeclarations therefore include both kinds.
      if (child.type == ElementType.EXTERNAL_FUNCTION_DECLARATION) return FUNCTION_DECLARATION;
      // The identifier child becomes the name role, which the Name property reads. SetName finds
      // the same child by its element type instead, so both paths rely on V_B_IDENTIFIER being the
      // name's element type.
      if (child.type == ElementType.V_B_IDENTIFIER) return VB_NAME;
      if (child.type == ElementType.EXTERNAL_SUB_DECLARATION) return SUB_DECLARATION;
      if (child.type == ElementType.SUB_DECLARATION) return SUB_DECLARATION;
      if (child.type == ElementType.PROPERTY_DECLARATION) return PROPERTY_DECLARATION;
      // The closing End Structure token is matched by token type, not by element type. It gets its
      // own role so that EndStructure can find it.
      if (child.type == TokenType.END_STRUCTURE) return VB_END_DECLARATION;
      if (child.type == TokenType.STRUCTURE_KEYWORD) return STRUCTURE_KEYWORD;
      if (child.type == ElementType.FUNCTION_DECLARATION) return FUNCTION_DECLARATION;
      // Enum, interface, class, delegate and nested structure declarations all map to
      // TYPE_DECLARATION. TypeDeclarations returns them together, in child order.
      if (child.type == ElementType.ENUM_DECLARATION) return TYPE_DECLARATION;
      if (child.type == ElementType.INTERFACE_DECLARATION) return TYPE_DECLARATION;
      if (child.type == ElementType.CLASS_DECLARATION) return TYPE_DECLARATION;
      // Each Implements clause gets the same role, so ImplementsClauses returns all of them and
      // not just the first.
      if (child.type == ElementType.TYPE_IMPLEMENTS_CLAUSE) return IMPLEMENTS_CLAUSE;
      if (child.type == ElementType.DELEGATE_DECLARATION) return TYPE_DECLARATION;
      // This mapping is what TypeParameterList and TypeParameterDeclarations depend on.
      // SetTypeParameterList tests TYPE_PARAMETER_LIST directly when it looks for an existing list
      // to replace.
      if (child.type == ElementType.TYPE_PARAMETER_LIST) return VB_TYPE_PARAMETERS_LIST;
      if (child.type == ElementType.EVENT_DECLARATION) return EVENT_DECLARATION;
      if (child.type == ElementType.CONSTRUCTOR_DECLARATION) return CONSTRUCTOR_DECLARATION;
      if (child.type == ElementType.OPERATOR_DECLARATION) return OPERATOR_DECLARATION;
      // A nested Structure is grouped with the other nested types. For example, a child of type
      // STRUCTURE_DECLARATION gets role 110 and shows up in TypeDeclarations next to classes and
      // enums, in child order.
      if (child.type == ElementType.STRUCTURE_DECLARATION) return TYPE_DECLARATION;
      if (child.type == ElementType.ATTRIBUTE_LIST) return VB_ATTRIBUTE_LIST;
      if (child.type == ElementType.MODIFIER_LIST) return MODIFIERS_LIST;
      // All line terminator tokens share one role, so lineTerminator gathers every one of them.
      // FindChildByRole would not be able to tell them apart.
      if (child.type == TokenType.LINE_TERMINATOR) return LINE_TERMINATOR;
      // Each test compares against one distinct type, so any child matches at most one line and
      // the order of the tests does not change the result. Whitespace and any type not listed
      // above end up here with role 0.
      return 0;
    }

    /// <summary>
    /// Single-child accessors return null when no child has that role. Array accessors return the
    /// shared empty array instead of null.
    /// </summary>
    public IAttributeListNode AttributeList
    {
      get
      {
        // The cast assumes that any child with the attribute-list role implements
        // IAttributeListNode. GetChildRole ensures this by giving that role only to ATTRIBUTE_LIST
        // elements.
        return (IAttributeListNode) FindChildByRole(VB_ATTRIBUTE_LIST);
      }
    }

    public IConstructorDeclaration[] ConstructorDeclarations
    {
      get
      {
        // This property and ConstructorDeclarationsNode list the same children, those with
        // CONSTRUCTOR_DECLARATION role 117. They differ only in the declared element type and in
        // the empty array handed over as the fallback.
        return (IConstructorDeclaration[]) FindChildrenByRole(CONSTRUCTOR_DECLARATION, EmptyArrays.EMPTY_IConstructorDeclaration);
      }
    }

    public IConstructorDeclarationNode[] ConstructorDeclarationsNode
    {
      get
      {
        return (IConstructorDeclarationNode[]) FindChildrenByRole(CONSTRUCTOR_DECLARATION, EmptyArrays.EMPTY_IConstructorDeclarationNode);
      }
    }

    /// <summary>
    /// Returns the End Structure token, which GetChildRole maps from TokenType.END_STRUCTURE.
    /// </summary>
    public ITokenNode EndStructure
    {
      get
      {
        return (ITokenNode) FindChildByRole(VB_END_DECLARATION);
      }
    }

    public IEventDeclaration[] EventDeclarations
    {
      get
      {
        return (IEventDeclaration[]) FindChildrenByRole(EVENT_DECLARATION, EmptyArrays.EMPTY_IEventDeclaration);
      }
    }

    public IEventDeclarationNode[] EventDeclarationsNode
    {
      get
      {
        return (IEventDeclarationNode[]) FindChildrenByRole(EVENT_DECLARATION, EmptyArrays.EMPTY_IEventDeclarationNode);
      }
    }

    /// <summary>
    /// Functions and Subs share the IMethodDeclaration type and are told apart only by role.
    /// FunctionDeclarations uses role 118 and SubDeclarations uses role 116, so the same method
    /// child never appears in both lists.
    /// </summary>
    public IMethodDeclaration[] FunctionDeclarations
    {
      get
      {
        return (IMethodDeclaration[]) FindChildrenByRole(FUNCTION_DECLARATION, EmptyArrays.EMPTY_IMethodDeclaration);
      }
    }

    public IMethodDeclarationNode[] FunctionDeclarationsNode
    {
      get
      {
        return (IMethodDeclarationNode[]) FindChildrenByRole(FUNCTION_DECLARATION, EmptyArrays.EMPTY_IMethodDeclarationNode);
      }
    }

    /// <summary>
    /// Returns every Implements clause in child order. It returns an empty array when the structure
    /// implements nothing.
    /// </summary>
    public ITypeImplementsClauseNode[] ImplementsClauses
    {
      get
      {
        return (ITypeImplementsClauseNode[]) FindChildrenByRole(IMPLEMENTS_CLAUSE, EmptyArrays.EMPTY_ITypeImplementsClauseNode);
      }
    }

    public IModifierListNode ModifierList
    {
      get
      {
        return (IModifierListNode) FindChildByRole(MODIFIERS_LIST);
      }
    }

    /// <summary>
    /// Reads the identifier through the VB_NAME role. The name is found wherever it sits among the
    /// children, whereas SetName only edits it when it follows the Structure keyword.
    /// </summary>
    public IVBIdentifierNode Name
    {
      get
      {
        return (IVBIdentifierNode) FindChildByRole(VB_NAME);
      }
    }

    public IOperatorDeclaration[] OperatorDeclarations
    {
      get
      {
        return (IOperatorDeclaration[]) FindChildrenByRole(OPERATOR_DECLARATION, EmptyArrays.EMPTY_IOperatorDeclaration);
      }
    }

    public IOperatorDeclarationNode[] OperatorDeclarationsNode
    {
      get
      {
        return (IOperatorDeclarationNode[]) FindChildrenByRole(OPERATOR_DECLARATION, EmptyArrays.EMPTY_IOperatorDeclarationNode);
      }
    }

    public IPropertyDeclaration[] PropertyDeclarations
    {
      get
      {
        return (IPropertyDeclaration[]) FindChildrenByRole(PROPERTY_DECLARATION, EmptyArrays.EMPTY_IPropertyDeclaration);
      }
    }

    public IPropertyDeclarationNode[] PropertyDeclarationsNode
    {
      get
      {
        return (IPropertyDeclarationNode[]) FindChildrenByRole(PROPERTY_DECLARATION, EmptyArrays.EMPTY_IPropertyDeclarationNode);
      }
    }

    /// <summary>
    /// Returns the Structure keyword token. SetName and SetTypeParameterList need this token to be
    /// present before they will edit anything.
    /// </summary>
    public ITokenNode StructureKeyword
    {
      get
      {
        return (ITokenNode) FindChildByRole(STRUCTURE_KEYWORD);
      }
    }

    /// <summary>
    /// Includes external Sub declarations, because GetChildRole gives them SUB_DECLARATION as well.
    /// </summary>
    public IMethodDeclaration[] SubDeclarations
    {
      get
      {
        return (IMethodDeclaration[]) FindChildrenByRole(SUB_DECLARATION, EmptyArrays.EMPTY_IMethodDeclaration);
      }
    }

    public IMethodDeclarationNode[] SubDeclarationsNode
    {
      get
      {
        return (IMethodDeclarationNode[]) FindChildrenByRole(SUB_DECLARATION, EmptyArrays.EMPTY_IMethodDeclarationNode);
      }
    }

    /// <summary>
    /// The elements are typed as INamespaceMemberDeclaration, because nested types of all five
    /// kinds share one role and one array.
    /// </summary>
    public INamespaceMemberDeclaration[] TypeDeclarations
    {
      get
      {
        return (INamespaceMemberDeclaration[]) FindChildrenByRole(TYPE_DECLARATION, EmptyArrays.EMPTY_INamespaceMemberDeclaration);
      }
    }

    public INamespaceMemberDeclarationNode[] TypeDeclarationsNode
    {
      get
      {
        return (INamespaceMemberDeclarationNode[]) FindChildrenByRole(TYPE_DECLARATION, EmptyArrays.EMPTY_INamespaceMemberDeclarationNode);
      }
    }

    /// <summary>
    /// Returns the type parameter list node itself. TypeParameterDeclarations reaches into this
    /// same node for its entries.
    /// </summary>
    public ITypeParameterListNode TypeParameterList
    {
      get
      {
        return (ITypeParameterListNode) FindChildByRole(VB_TYPE_PARAMETERS_LIST);
      }
    }

    /// <summary>
    /// Collects every line terminator directly under the declaration, in document order.
    /// </summary>
    public ITokenNode[] lineTerminator
    {
      get
      {
        return (ITokenNode[]) FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode);
      }
    }

    /// <summary>
    /// Returns an empty array, never null, when there is no type parameter list.
    /// </summary>
    public ITypeParameterDeclaration[] TypeParameterDeclarations
    {
      get
      {
        // The cast to CompositeElement throws if a child with this role is not composite. When
        // there is no list, the lookup returns null and the empty array set on the next line is
        // returned unchanged.
        CompositeElement list = (CompositeElement) this.FindChildByRole(VB_TYPE_PARAMETERS_LIST);
        ITypeParameterDeclaration[] array = EmptyArrays.EMPTY_ITypeParameterDeclaration;
        
        if (list != null) 
          array = (ITypeParameterDeclaration[]) list.FindChildrenByRole(STRUCTURE_KEYWORD, array);
        return array;
      }
    }

    /// <summary>
    /// The attribute list is always the first filtered child, so the search starts with a null
    /// anchor. A null param removes an existing list. Otherwise the list replaces the current one
    /// or is inserted before the first child. Returns the node now in the tree, or null when
    /// nothing was added.
    /// </summary>
    public virtual IAttributeListNode SetAttributeList(IAttributeListNode param)
    {
      // Edits to a physical node run under the write lock. The cookie is disposed on every return
      // path, including the early ones.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        // With anchor null, GetNextFilteredChild yields the first filtered child. The same call is
        // made again two lines down with the same anchor, so next already holds the first child at
        // the branch.
        TreeElement next = GetNextFilteredChild(anchor);
        TreeElement result = null;
        next = GetNextFilteredChild(anchor);
        if (next == null)
        {
          // No children and nothing to set: return without touching the tree.
          if (param == null) return null;
          // The node has no filtered children and a list is being set, so the list is added after
          // a null anchor as the first child. The added node is returned as the result.
          result = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (next.type == ElementType.ATTRIBUTE_LIST)
        {
          // An attribute list is already at the front, so it is either replaced by param or, when
          // param is null, deleted. Deleting leaves result null, so the method returns null.
          if (param != null)
          {
            // ReplaceChild returns the inserted node, which may differ from param. The caller
            // should use the return value.
            result = anchor = (TreeElement) ModificationUtil.ReplaceChild(next, param);
          }
          else
          {
            anchor = GetNextFilteredChild(next);
            // The successor is read before deleting, because next is detached once DeleteChild
            // runs.
            ModificationUtil.DeleteChild(next);
          }
        }
        else
        {
          // The first child is not an attribute list and there is nothing to remove, so the method
          // returns null without editing. For example, if the first child is the modifier list and
          // param is null, the tree is left unchanged.
          if (param == null) return null;
          // Inserting before the current first child keeps the attribute list at the front. For
          // example, children [modifiers, Structure, name] become [attributes, modifiers,
          // Structure, name].
          result = (TreeElement) ModificationUtil.AddChildBefore(next, param);
          anchor = next;
        }
        // Holds null after a deletion and the inserted or replacing node otherwise.
        return (IAttributeListNode) result;
      }
    }

    /// <summary>
    /// Modifiers follow an optional attribute list. The same replace, insert or delete rules as
    /// SetAttributeList apply, starting from the child after the attributes.
    /// </summary>
    public virtual IModifierListNode SetModifierList(IModifierListNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // Same lock and return rules as SetAttributeList. The only difference is that the search
        // starts after an optional leading attribute list.
        TreeElement anchor = null;
        TreeElement next = GetNextFilteredChild(anchor);
        TreeElement result = null;
        next = GetNextFilteredChild(anchor);
        if (next != null && next.type == ElementType.ATTRIBUTE_LIST)
        {
          // With anchor still null, this call returns the same first child again, which is the
          // attribute list. The test below therefore makes that list the anchor, and the search
          // for modifiers continues after it.
          next = GetNextFilteredChild(anchor);
          if (next == null) return (IModifierListNode) result;
          if (next.type == ElementType.ATTRIBUTE_LIST) anchor = next;
          else return (IModifierListNode) result;
        }
        // Anchor is null when there is no attribute list, or the attribute list otherwise. In
        // either case next is the child where a modifier list belongs.
        next = GetNextFilteredChild(anchor);
        if (next == null)
        {
          // There are no children after the attributes and nothing to set, so the method returns
          // null.
          if (param == null) return null;
          // Adds the modifier list after the anchor, which is the attribute list if there is one.
          // With a null anchor, it is added as the first child.
          result = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (next.type == ElementType.MODIFIER_LIST)
        {
          // An existing modifier list is either replaced, and the replacing node returned, or
          // deleted, leaving result null.
          if (param != null)
          {
            result = anchor = (TreeElement) ModificationUtil.ReplaceChild(next, param);
          }
          else
          {
            anchor = GetNextFilteredChild(next);
            ModificationUtil.DeleteChild(next);
          }
        }
        else
        {
          // Some other child, such as the Structure keyword, sits where modifiers belong. A null
          // param means there is nothing to remove, so the method returns null without editing.
          if (param == null) return null;
          // Example: for children [attributes, Structure, name] and a non-null param, the list is
          // inserted before the Structure keyword, giving [attributes, modifiers, Structure,
          // name].
          result = (TreeElement) ModificationUtil.AddChildBefore(next, param);
          anchor = next;
        }
        return (IModifierListNode) result;
      }
    }

    /// <summary>
    /// The name comes after the Structure keyword. Replaces, inserts or, when param is null,
    /// deletes the identifier there.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // Result stays null along every early return below, so a failed walk returns null.
        TreeElement anchor = null;
        TreeElement next = GetNextFilteredChild(anchor);
        TreeElement result = null;
        next = GetNextFilteredChild(anchor);
        // Moves the anchor past a leading attribute list. An attribute list is optional, so if it
        // is absent the anchor stays null and the modifier check starts from the first child.
        if (next != null && next.type == ElementType.ATTRIBUTE_LIST)
        {
          // As in SetModifierList, this repeated call with a null anchor returns the same
          // attribute list, which then becomes the anchor.
          next = GetNextFilteredChild(anchor);
          if (next == null) return (IVBIdentifierNode) result;
          if (next.type == ElementType.ATTRIBUTE_LIST) anchor = next;
          else return (IVBIdentifierNode) result;
        }
        next = GetNextFilteredChild(anchor);
        // The modifier list is optional as well. When it is present, the anchor moves past it in
        // the same way as past the attributes.
        if (next != null && next.type == ElementType.MODIFIER_LIST)
        {
          // Anchor is unchanged here, so the call returns the same modifier list that the test
          // just matched, and the list becomes the anchor.
          next = GetNextFilteredChild(anchor);
          if (next == null) return (IVBIdentifierNode) result;
          if (next.type == ElementType.MODIFIER_LIST) anchor = next;
          else return (IVBIdentifierNode) result;
        }
        next = GetNextFilteredChild(anchor);
        if (next == null) return (IVBIdentifierNode) result;
        
        // Example: for children [attributes, Structure, name], the anchor moves from the attribute
        // list to the keyword. The identifier after it is then the slot that gets replaced or
        // deleted.
        if (next.type == TokenType.STRUCTURE_KEYWORD) anchor = next;
        else return (IVBIdentifierNode) result;
        
        // Reached only when attributes and modifiers (each optional) are followed by the Structure
        // keyword. Without the keyword, the method returns null and the tree is left unchanged.
        next = GetNextFilteredChild(anchor);
        if (next == null)
        {
          if (param == null) return null;
          // The keyword is the last filtered child, so the name is appended after it.
          result = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (next.type == ElementType.V_B_IDENTIFIER)
        {
          // An existing identifier is replaced by param or, when param is null, removed. Removal
          // returns null.
          if (param != null)
          {
            result = anchor = (TreeElement) ModificationUtil.ReplaceChild(next, param);
          }
          else
          {
            anchor = GetNextFilteredChild(next);
            ModificationUtil.DeleteChild(next);
          }
        }
        else
        {
          // Something other than an identifier follows the keyword, such as the type parameter
          // list. A null param leaves the tree unchanged and returns null.
          if (param == null) return null;
          // The new identifier goes straight after the keyword, before whatever child was there.
          // For example, [Structure, type parameters] becomes [Structure, name, type parameters].
          result = (TreeElement) ModificationUtil.AddChildBefore(next, param);
          anchor = next;
        }
        return (IVBIdentifierNode) result;
      }
    }

    /// <summary>
    /// The type parameter list sits right after the name, as in "Structure Pair(Of T)".
    /// </summary>
    public virtual ITypeParameterListNode SetTypeParameterList(ITypeParameterListNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // Same lock, walk and return rules as SetName, extended by one step past the name.
        TreeElement anchor = null;
        TreeElement next = GetNextFilteredChild(anchor);
        TreeElement result = null;
        next = GetNextFilteredChild(anchor);
        // Walks the fixed child order of attributes, modifiers, Structure keyword and name. The
        // type parameter list may only be placed right after the name. If the keyword or name is
        // missing, the method returns null without editing.
        if (next != null && next.type == ElementType.ATTRIBUTE_LIST)
        {
          next = GetNextFilteredChild(anchor);
          if (next == null) return (ITypeParameterListNode) result;
          if (next.type == ElementType.ATTRIBUTE_LIST) anchor = next;
          else return (ITypeParameterListNode) result;
        }
        next = GetNextFilteredChild(anchor);
        // Optional modifiers are skipped exactly as in SetName.
        if (next != null && next.type == ElementType.MODIFIER_LIST)
        {
          next = GetNextFilteredChild(anchor);
          if (next == null) return (ITypeParameterListNode) result;
          if (next.type == ElementType.MODIFIER_LIST) anchor = next;
          else return (ITypeParameterListNode) result;
        }
        next = GetNextFilteredChild(anchor);
        // No child follows the attributes and modifiers. Without a Structure keyword the method
        // stops here and returns null.
        if (next == null) return (ITypeParameterListNode) result;
        
        if (next.type == TokenType.STRUCTURE_KEYWORD) anchor = next;
        else return (ITypeParameterListNode) result;
        
        next = GetNextFilteredChild(anchor);
        if (next == null) return (ITypeParameterListNode) result;
        
        // The name must directly follow the keyword. If anything else comes first, the method
        // returns null and does not touch the tree.
        if (next.type == ElementType.V_B_IDENTIFIER) anchor = next;
        else return (ITypeParameterListNode) result;
        
        next = GetNextFilteredChild(anchor);
        // Name is the last filtered child. A non-null param is appended at the end, and a null
        // param leaves the tree unchanged.
        if (next == null)
        {
          if (param == null) return null;
          result = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (next.type == ElementType.TYPE_PARAMETER_LIST)
        {
          if (param != null)
          {
            result = anchor = (TreeElement) ModificationUtil.ReplaceChild(next, param);
          }
          else
          {
            anchor = GetNextFilteredChild(next);
            ModificationUtil.DeleteChild(next);
          }
        }
        else
        {
          // Another child, such as an Implements clause or a line terminator, follows the name. A
          // null param means no edit and a null return.
          if (param == null) return null;
          // Inserting before that child places the list directly after the name. For example,
          // [Structure, name, line terminator] becomes [Structure, name, type parameters, line
          // terminator].
          result = (TreeElement) ModificationUtil.AddChildBefore(next, param);
          anchor = next;
        }
        // Returns the node now in the tree, or null after a deletion or when no edit was made.
        return (ITypeParameterListNode) result;
      }
    }

    /// <summary>
    /// Returns the interface name as a fixed label for debugging output. It does not include the
    /// structure's own name.
    /// </summary>
    public override string ToString()
    {
      // The returned text is the same for every instance and does not depend on any child.
      return "IStructureDeclaration";
    }
  }
}
