/*
 * Backs a VB module declaration tree node with typed access to its children and in-place edits of
 * its leading parts. GetChildRole gives each child a role number from the constants below, chosen
 * by its element or token type. Every getter then finds its children by that role, so a child
 * whose type is unmapped is reachable through none of them. The three setters each step past the
 * children that come before their own slot, in the order attribute list, modifier list, Module
 * keyword, identifier. They then insert, replace or delete that one slot while holding a write
 * lock. Visitors reach the node through the two Accept overloads.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal abstract class ModuleDeclarationStub : TypeMemberOwnerDeclarationBase, IModuleDeclarationNode, IModuleDeclaration
  {
    /// <summary>
    /// Role numbers handed out by GetChildRole and looked up by the getters; the thirteen values
    /// are distinct and none is 0, the value GetChildRole returns for a child with no role. Several
    /// child types share one role: class, structure, enum, interface and delegate declarations all
    /// get TYPE_DECLARATION (107).
    /// </summary>
    public const short VB_ATTRIBUTE_LIST = 31; public const short MODIFIERS_LIST = 102; public const short MODULE_KEYWORD = 103; public const short VB_NAME = 37; public const short LINE_TERMINATOR = 105; public const short TYPE_DECLARATION = 107; public const short EVENT_DECLARATION = 112; public const short SUB_DECLARATION = 113; public const short CONSTRUCTOR_DECLARATION = 114; public const short FUNCTION_DECLARATION = 115; public const short PROPERTY_DECLARATION = 118; public const short OPERATOR_DECLARATION = 119; public const short VB_END_DECLARATION = 40;

    /// <summary>
    /// Tags the node as ElementType.MODULE_DECLARATION through the base constructor;
    /// ModuleDeclaration's parameterless internal constructor relies on this.
    /// </summary>
    public ModuleDeclarationStub()
      : base(ElementType.MODULE_DECLARATION)
    {
    }

    /// <summary>
    /// Double dispatch: an ElementVisitor sees this node through VisitModuleDeclaration, the
    /// IModuleDeclaration view.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitModuleDeclaration(this);
    }

    /// <summary>
    /// A TreeNodeVisitor is sent to VisitModuleDeclarationNode instead, the node-level view; which
    /// overload runs is decided by the argument's compile-time type.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitModuleDeclarationNode(this);
    }

    /// <summary>
    /// Compares the child's type against a chain of element and token types and returns the role of
    /// the first match. External function and external sub declarations share the roles of ordinary
    /// functions and subs, so FunctionDeclarations and SubDeclarations list them too, and the
    /// END_MODULE token takes the VB_END_DECLARATION role. Example: an EXTERNAL_SUB_DECLARATION
    /// child gets 113 and appears in SubDeclarations; a CLASS_DECLARATION child gets 107 and
    /// appears in TypeDeclarations.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
  if (child.type == ElementType.EXTERNAL_FUNCTION_DECLARATION) return FUNCTION_DECLARATION; if (child.type == ElementType.V_B_IDENTIFIER) return VB_NAME; if (child.type == ElementType.EXTERNAL_SUB_DECLARATION) return SUB_DECLARATION; if (child.type == ElementType.SUB_DECLARATION) return SUB_DECLARATION; if (child.type == ElementType.PROPERTY_DECLARATION) return PROPERTY_DECLARATION; if (child.type == TokenType.END_MODULE) return VB_END_DECLARATION; if (child.type == ElementType.ENUM_DECLARATION) return TYPE_DECLARATION; if (child.type == ElementType.INTERFACE_DECLARATION) return TYPE_DECLARATION; if (child.type == ElementType.FUNCTION_DECLARATION) return FUNCTION_DECLARATION; if (child.type == ElementType.CLASS_DECLARATION) return TYPE_DECLARATION; if (child.type == ElementType.DELEGATE_DECLARATION) return TYPE_DECLARATION; if (child.type == ElementType.EVENT_DECLARATION) return EVENT_DECLARATION; if (child.type == TokenType.MODULE_KEYWORD) return MODULE_KEYWORD; if (child.type == ElementType.CONSTRUCTOR_DECLARATION) return CONSTRUCTOR_DECLARATION; if (child.type == ElementType.OPERATOR_DECLARATION) return OPERATOR_DECLARATION; if (child.type == ElementType.STRUCTURE_DECLARATION) return TYPE_DECLARATION; if (child.type == ElementType.ATTRIBUTE_LIST) return VB_ATTRIBUTE_LIST; if (child.type == ElementType.MODIFIER_LIST) return MODIFIERS_LIST; if (child.type == TokenType.LINE_TERMINATOR) return LINE_TERMINATOR;
  // 0 matches none of the role constants, so a child of any other type is found by no getter in
  // this class.
  return 0; }
    /// <summary>
    /// Single-child getters cast whatever FindChildByRole returns for the role; the cast holds
    /// because GetChildRole gives each role only to matching kinds, here ATTRIBUTE_LIST children.
    /// </summary>
    public IAttributeListNode AttributeList { get { return (IAttributeListNode) FindChildByRole(VB_ATTRIBUTE_LIST); } }
    /// <summary>
    /// Each member kind has a pair of getters that read the same role, one typed for the
    /// declaration interface and one for the Node interface, so both list the same children.
    /// </summary>
    public IConstructorDeclaration[] ConstructorDeclarations { get { return (IConstructorDeclaration[]) FindChildrenByRole(CONSTRUCTOR_DECLARATION, EmptyArrays.EMPTY_IConstructorDeclaration); } }
    public IConstructorDeclarationNode[] ConstructorDeclarationsNode { get { return (IConstructorDeclarationNode[]) FindChildrenByRole(CONSTRUCTOR_DECLARATION, EmptyArrays.EMPTY_IConstructorDeclarationNode); } }
    public ITokenNode EndModule { get { return (ITokenNode) FindChildByRole(VB_END_DECLARATION); } }
    public IEventDeclaration[] EventDeclarations { get { return (IEventDeclaration[]) FindChildrenByRole(EVENT_DECLARATION, EmptyArrays.EMPTY_IEventDeclaration); } }
    public IEventDeclarationNode[] EventDeclarationsNode { get { return (IEventDeclarationNode[]) FindChildrenByRole(EVENT_DECLARATION, EmptyArrays.EMPTY_IEventDeclarationNode); } }
    /// <summary>
    /// Includes EXTERNAL_FUNCTION_DECLARATION children, which also carry the FUNCTION_DECLARATION
    /// role.
    /// </summary>
    public IMethodDeclaration[] FunctionDeclarations { get { return (IMethodDeclaration[]) FindChildrenByRole(FUNCTION_DECLARATION, EmptyArrays.EMPTY_IMethodDeclaration); } }
    public IMethodDeclarationNode[] FunctionDeclarationsNode { get { return (IMethodDeclarationNode[]) FindChildrenByRole(FUNCTION_DECLARATION, EmptyArrays.EMPTY_IMethodDeclarationNode); } }
    public IModifierListNode ModifierList { get { return (IModifierListNode) FindChildByRole(MODIFIERS_LIST); } }
    public ITokenNode ModuleKeyword { get { return (ITokenNode) FindChildByRole(MODULE_KEYWORD); } }
    /// <summary>
    /// The V_B_IDENTIFIER child; ModuleDeclaration reads the declared name and name range through
    /// this getter, and renames through it as well.
    /// </summary>
    public IVBIdentifierNode Name { get { return (IVBIdentifierNode) FindChildByRole(VB_NAME); } }
    public IOperatorDeclaration[] OperatorDeclarations { get { return (IOperatorDeclaration[]) FindChildrenByRole(OPERATOR_DECLARATION, EmptyArrays.EMPTY_IOperatorDeclaration); } }
    public IOperatorDeclarationNode[] OperatorDeclarationsNode { get { return (IOperatorDeclarationNode[]) FindChildrenByRole(OPERATOR_DECLARATION, EmptyArrays.EMPTY_IOperatorDeclarationNode); } }
    public IPropertyDeclaration[] PropertyDeclarations { get { return (IPropertyDeclaration[]) FindChildrenByRole(PROPERTY_DECLARATION, EmptyArrays.EMPTY_IPropertyDeclaration); } }
    public IPropertyDeclarationNode[] PropertyDeclarationsNode { get { return (IPropertyDeclarationNode[]) FindChildrenByRole(PROPERTY_DECLARATION, EmptyArrays.EMPTY_IPropertyDeclarationNode); } }
    /// <summary>
    /// Includes EXTERNAL_SUB_DECLARATION children, which also carry the SUB_DECLARATION role.
    /// </summary>
    public IMethodDeclaration[] SubDeclarations { get { return (IMethodDeclaration[]) FindChildrenByRole(SUB_DECLARATION, EmptyArrays.EMPTY_IMethodDeclaration); } }
    public IMethodDeclarationNode[] SubDeclarationsNode { get { return (IMethodDeclarationNode[]) FindChildrenByRole(SUB_DECLARATION, EmptyArrays.EMPTY_IMethodDeclarationNode); } }
    /// <summary>
    /// Nested types of all five kinds come back in one array typed as namespace members, since they
    /// share the TYPE_DECLARATION role.
    /// </summary>
    public INamespaceMemberDeclaration[] TypeDeclarations { get { return (INamespaceMemberDeclaration[]) FindChildrenByRole(TYPE_DECLARATION, EmptyArrays.EMPTY_INamespaceMemberDeclaration); } }
    public INamespaceMemberDeclarationNode[] TypeDeclarationsNode { get { return (INamespaceMemberDeclarationNode[]) FindChildrenByRole(TYPE_DECLARATION, EmptyArrays.EMPTY_INamespaceMemberDeclarationNode); } }
    public ITokenNode[] lineTerminator { get { return (ITokenNode[]) FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode); } }
    /// <summary>
    /// The attribute list may only be the first child. The method inspects
    /// GetNextFilteredChild(null). If there is no child, a non-null param is added after the
    /// still-null anchor. If the child is an attribute list, a non-null param replaces it and a
    /// null param deletes it. Otherwise a non-null param is inserted before that child. The write
    /// lock cookie is disposed by the using block on every return. The result is the inserted or
    /// replacing node, or null when param is null. Example: children Module keyword, identifier
    /// plus a new list give list, Module keyword, identifier.
    /// </summary>
    public virtual IAttributeListNode SetAttributeList(IAttributeListNode param)
    { using (WriteLockCookie.Create(IsPhysical())) { var anchor = (TreeElement) null; var current = GetNextFilteredChild(anchor); var result0 = (TreeElement) null; current = GetNextFilteredChild(anchor); if (current == null) { if (param == null) return null; result0 = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param); } else if (current.type == ElementType.ATTRIBUTE_LIST) { if (param != null) result0 = anchor = (TreeElement) ModificationUtil.ReplaceChild(current, param); else { anchor = GetNextFilteredChild(current); ModificationUtil.DeleteChild(current); } } else { if (param == null) return null; result0 = (TreeElement) ModificationUtil.AddChildBefore(current, param); anchor = current; } return (IAttributeListNode) result0; } }

    /// <summary>
    /// Uses the same slot rules for the modifier list, which follows an optional attribute list. If
    /// the first child is an attribute list, it becomes the anchor and the child after it is
    /// examined; otherwise the first child is examined. That child is replaced, or deleted for a
    /// null param, when it is a modifier list. In any other case a non-null param is added after
    /// the anchor, or before that child when there is one. Example: children AttributeList, Module
    /// keyword plus a new modifier list give AttributeList, ModifierList, Module keyword.
    /// </summary>
    public virtual IModifierListNode SetModifierList(IModifierListNode param)
    { using (WriteLockCookie.Create(IsPhysical())) { var anchor = (TreeElement) null; var current = GetNextFilteredChild(anchor); var result1 = (TreeElement) null; current = GetNextFilteredChild(anchor); if (current != null && current.type == ElementType.ATTRIBUTE_LIST) { current = GetNextFilteredChild(anchor); if (current == null) return (IModifierListNode) result1; else if (current.type == ElementType.ATTRIBUTE_LIST) anchor = current; else return (IModifierListNode) result1; } current = GetNextFilteredChild(anchor); if (current == null) { if (param == null) return null; result1 = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param); } else if (current.type == ElementType.MODIFIER_LIST) { if (param != null) result1 = anchor = (TreeElement) ModificationUtil.ReplaceChild(current, param); else { anchor = GetNextFilteredChild(current); ModificationUtil.DeleteChild(current); } } else { if (param == null) return null; result1 = (TreeElement) ModificationUtil.AddChildBefore(current, param); anchor = current; } return (IModifierListNode) result1; } }

    /// <summary>
    /// Steps over an optional attribute list and modifier list as SetModifierList does, then
    /// requires the Module keyword. If the next child is missing or of another type, it returns
    /// null and changes nothing. After the keyword it fills the identifier slot with the same
    /// rules: replace, delete for null, add after the keyword, or insert before another child.
    /// Example: for Public Module Foo, a new identifier replaces Foo and is returned, while null
    /// deletes Foo and returns null. ModuleDeclaration.SetName(string) renames through
    /// VBImplUtil.ReplaceIdentifier instead.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param)
    { using (WriteLockCookie.Create(IsPhysical())) { var anchor = (TreeElement) null; var current = GetNextFilteredChild(anchor); var result2 = (TreeElement) null; current = GetNextFilteredChild(anchor); if (current != null && current.type == ElementType.ATTRIBUTE_LIST) { current = GetNextFilteredChild(anchor); if (current == null) return (IVBIdentifierNode) result2; else if (current.type == ElementType.ATTRIBUTE_LIST) anchor = current; else return (IVBIdentifierNode) result2; } current = GetNextFilteredChild(anchor); if (current != null && current.type == ElementType.MODIFIER_LIST) { current = GetNextFilteredChild(anchor); if (current == null) return (IVBIdentifierNode) result2; else if (current.type == ElementType.MODIFIER_LIST) anchor = current; else return (IVBIdentifierNode) result2; } current = GetNextFilteredChild(anchor); if (current == null) return (IVBIdentifierNode) result2; else if (current.type == TokenType.MODULE_KEYWORD) anchor = current; else return (IVBIdentifierNode) result2; current = GetNextFilteredChild(anchor); if (current == null) { if (param == null) return null; result2 = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param); } else if (current.type == ElementType.V_B_IDENTIFIER) { if (param != null) result2 = anchor = (TreeElement) ModificationUtil.ReplaceChild(current, param); else { anchor = GetNextFilteredChild(current); ModificationUtil.DeleteChild(current); } } else { if (param == null) return null; result2 = (TreeElement) ModificationUtil.AddChildBefore(current, param); anchor = current; } return (IVBIdentifierNode) result2; } }

    public virtual IConstructorDeclaration AddConstructorDeclarationBefore(IConstructorDeclaration param, IConstructorDeclaration anchor) { throw new System.NotImplementedException("AddConstructorDeclarationBefore");}
    public virtual IConstructorDeclarationNode AddConstructorDeclarationsNodeBefore(IConstructorDeclarationNode param, IConstructorDeclarationNode anchor) { throw new System.NotImplementedException("AddConstructorDeclarationsNodeBefore");}
    public virtual IEventDeclaration AddEventDeclarationBefore(IEventDeclaration param, IEventDeclaration anchor) { throw new System.NotImplementedException("AddEventDeclarationBefore");}
    public virtual IEventDeclarationNode AddEventDeclarationsNodeBefore(IEventDeclarationNode param, IEventDeclarationNode anchor) { throw new System.NotImplementedException("AddEventDeclarationsNodeBefore");}
    public virtual IMethodDeclaration AddFunctionDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor) { throw new System.NotImplementedException("AddFunctionDeclarationBefore");}
    public virtual IMethodDeclarationNode AddFunctionDeclarationsNodeBefore(IMethodDeclarationNode param, IMethodDeclarationNode anchor) { throw new System.NotImplementedException("AddFunctionDeclarationsNodeBefore");}
    public virtual IOperatorDeclaration AddOperatorDeclarationBefore(IOperatorDeclaration param, IOperatorDeclaration anchor) { throw new System.NotImplementedException("AddOperatorDeclarationBefore");}
    public virtual IOperatorDeclarationNode AddOperatorDeclarationsNodeBefore(IOperatorDeclarationNode param, IOperatorDeclarationNode anchor) { throw new System.NotImplementedException("AddOperatorDeclarationsNodeBefore");}
    public virtual IPropertyDeclaration AddPropertyDeclarationBefore(IPropertyDeclaration param, IPropertyDeclaration anchor) { throw new System.NotImplementedException("AddPropertyDeclarationBefore");}
    public virtual IPropertyDeclarationNode AddPropertyDeclarationsNodeBefore(IPropertyDeclarationNode param, IPropertyDeclarationNode anchor) { throw new System.NotImplementedException("AddPropertyDeclarationsNodeBefore");}
    public virtual IMethodDeclaration AddSubDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor) { throw new System.NotImplementedException("AddSubDeclarationBefore");}
    public virtual IMethodDeclarationNode AddSubDeclarationsNodeBefore(IMethodDeclarationNode param, IMethodDeclarationNode anchor) { throw new System.NotImplementedException("AddSubDeclarationsNodeBefore");}
    public virtual INamespaceMemberDeclaration AddTypeDeclarationBefore(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor) { throw new System.NotImplementedException("AddTypeDeclarationBefore");}
    public virtual INamespaceMemberDeclarationNode AddTypeDeclarationsNodeBefore(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor) { throw new System.NotImplementedException("AddTypeDeclarationsNodeBefore");}
    public virtual IConstructorDeclaration AddConstructorDeclarationAfter(IConstructorDeclaration param, IConstructorDeclaration anchor) { throw new System.NotImplementedException("AddConstructorDeclarationAfter");}
    public virtual IConstructorDeclarationNode AddConstructorDeclarationsNodeAfter(IConstructorDeclarationNode param, IConstructorDeclarationNode anchor) { throw new System.NotImplementedException("AddConstructorDeclarationsNodeAfter");}
    public virtual IEventDeclaration AddEventDeclarationAfter(IEventDeclaration param, IEventDeclaration anchor) { throw new System.NotImplementedException("AddEventDeclarationAfter");}
    public virtual IEventDeclarationNode AddEventDeclarationsNodeAfter(IEventDeclarationNode param, IEventDeclarationNode anchor) { throw new System.NotImplementedException("AddEventDeclarationsNodeAfter");}
    public virtual IMethodDeclaration AddFunctionDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor) { throw new System.NotImplementedException("AddFunctionDeclarationAfter");}
    public virtual IMethodDeclarationNode AddFunctionDeclarationsNodeAfter(IMethodDeclarationNode param, IMethodDeclarationNode anchor) { throw new System.NotImplementedException("AddFunctionDeclarationsNodeAfter");}
    public virtual IOperatorDeclaration AddOperatorDeclarationAfter(IOperatorDeclaration param, IOperatorDeclaration anchor) { throw new System.NotImplementedException("AddOperatorDeclarationAfter");}
    public virtual IOperatorDeclarationNode AddOperatorDeclarationsNodeAfter(IOperatorDeclarationNode param, IOperatorDeclarationNode anchor) { throw new System.NotImplementedException("AddOperatorDeclarationsNodeAfter");}
    public virtual IPropertyDeclaration AddPropertyDeclarationAfter(IPropertyDeclaration param, IPropertyDeclaration anchor) { throw new System.NotImplementedException("AddPropertyDeclarationAfter");}
    public virtual IPropertyDeclarationNode AddPropertyDeclarationsNodeAfter(IPropertyDeclarationNode param, IPropertyDeclarationNode anchor) { throw new System.NotImplementedException("AddPropertyDeclarationsNodeAfter");}
    public virtual IMethodDeclaration AddSubDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor) { throw new System.NotImplementedException("AddSubDeclarationAfter");}
    public virtual IMethodDeclarationNode AddSubDeclarationsNodeAfter(IMethodDeclarationNode param, IMethodDeclarationNode anchor) { throw new System.NotImplementedException("AddSubDeclarationsNodeAfter");}
    public virtual INamespaceMemberDeclaration AddTypeDeclarationAfter(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor) { throw new System.NotImplementedException("AddTypeDeclarationAfter");}
    public virtual INamespaceMemberDeclarationNode AddTypeDeclarationsNodeAfter(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor) { throw new System.NotImplementedException("AddTypeDeclarationsNodeAfter");}
    public virtual void RemoveConstructorDeclaration(IConstructorDeclaration param) { throw new System.NotImplementedException("RemoveConstructorDeclaration");}
    public virtual void RemoveConstructorDeclarationsNode(IConstructorDeclarationNode param) { throw new System.NotImplementedException("RemoveConstructorDeclarationsNode");}
    public virtual void RemoveEventDeclaration(IEventDeclaration param) { throw new System.NotImplementedException("RemoveEventDeclaration");}
    public virtual void RemoveEventDeclarationsNode(IEventDeclarationNode param) { throw new System.NotImplementedException("RemoveEventDeclarationsNode");}
    public virtual void RemoveFunctionDeclaration(IMethodDeclaration param) { throw new System.NotImplementedException("RemoveFunctionDeclaration");}
    public virtual void RemoveFunctionDeclarationsNode(IMethodDeclarationNode param) { throw new System.NotImplementedException("RemoveFunctionDeclarationsNode");}
    public virtual void RemoveOperatorDeclaration(IOperatorDeclaration param) { throw new System.NotImplementedException("RemoveOperatorDeclaration");}
    public virtual void RemoveOperatorDeclarationsNode(IOperatorDeclarationNode param) { throw new System.NotImplementedException("RemoveOperatorDeclarationsNode");}
    public virtual void RemovePropertyDeclaration(IPropertyDeclaration param) { throw new System.NotImplementedException("RemovePropertyDeclaration");}
    public virtual void RemovePropertyDeclarationsNode(IPropertyDeclarationNode param) { throw new System.NotImplementedException("RemovePropertyDeclarationsNode");}
    public virtual void RemoveSubDeclaration(IMethodDeclaration param) { throw new System.NotImplementedException("RemoveSubDeclaration");}
    public virtual void RemoveSubDeclarationsNode(IMethodDeclarationNode param) { throw new System.NotImplementedException("RemoveSubDeclarationsNode");}
    public virtual void RemoveTypeDeclaration(INamespaceMemberDeclaration param) { throw new System.NotImplementedException("RemoveTypeDeclaration");}
    public virtual void RemoveTypeDeclarationsNode(INamespaceMemberDeclarationNode param) { throw new System.NotImplementedException("RemoveTypeDeclarationsNode");}
    /// <summary>
    /// Returns a fixed label naming the interface, not the module's name or text, so the string
    /// shows only the node kind.
    /// </summary>
    public override string ToString() { return "IModuleDeclaration"; }
  }
}
