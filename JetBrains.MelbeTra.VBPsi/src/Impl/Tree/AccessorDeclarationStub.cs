/*
 * Models the children of a Visual Basic accessor declaration in the order attribute list, modifier
 * list, accessor keyword, parameter list, line terminators, body block and further terminators.
 * GetChildRole tags each child with a role number from its type, and the typed properties read
 * children back by number. The Set methods take a write lock and walk the children in that order
 * with GetNextFilteredChild, with prev marking the last child left in place. They then add,
 * replace or delete the one slot they own, and return the node placed, or null on removal or
 * out-of-order children.
 */
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.Psi.Impl.Reflection;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI;
    using JetBrains.MelbeTra.Psi.Impl;
    using System;
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
    using JetBrains.MelbeTra.Psi.Resolve;
    using JetBrains.MelbeTra.VB.Psi;
    using JetBrains.MelbeTra.Shell;

    /// <summary>
    /// AccessorDeclaration overrides the name members on top of this class, taking them from the
    /// Keyword child.
    /// </summary>
    internal abstract class AccessorDeclarationStub : VBCachedDeclarationBase, IAccessorDeclarationNode, IAccessorDeclaration {
        /// <summary>
        /// Role numbers: GetChildRole returns the same values as literals and the properties search
        /// by literal, so a value changed here alone has no effect and both places must stay in
        /// step.
        /// </summary>
        public const short VB_ATTRIBUTE_LIST = 31;
        public const short MODIFIER_LIST = 102;
        public const short KEYWORD = 103;
        public const short VB_PARAMETERS_LIST = 33;
        public const short LINE_TERMINATOR = 109;
        public const short VB_BODY = 38;
        public const short VB_END_DECLARATION = 40;

        /// <summary>
        /// Every instance is created with the ACCESSOR_DECLARATION node type.
        /// </summary>
        public AccessorDeclarationStub() : base(ElementType.ACCESSOR_DECLARATION) {
        }

        /// <summary>
        /// Both Accept overloads dispatch straight to the accessor-specific visit method, one for
        /// element visitors and one for tree-node visitors.
        /// </summary>
        public override void Accept(ElementVisitor visitor) {
            visitor.VisitAccessorDeclaration(this);
        }

        public override void Accept(TreeNodeVisitor visitor) {
            visitor.VisitAccessorDeclarationNode(this);
        }

        /// <summary>
        /// For example an END_SET token gets 40 (VB_END_DECLARATION), so End returns it, and a
        /// GET_KEYWORD token gets 103 (KEYWORD), so Keyword returns it and the accessor's name
        /// becomes that token's text. All five accessor keywords share 103 and all five end tokens
        /// share 40. Any other child type gets 0, which none of the properties ask for.
        /// </summary>
        public  override short GetChildRole(TreeElement child) {
            if (child.type == TokenType.END_GET) return 40;
            if (child.type == TokenType.END_ADDHANDLER) return 40;
            if (child.type == TokenType.RAISEEVENT_KEYWORD) return 103;
            if (child.type == TokenType.END_SET) return 40;
            if (child.type == TokenType.END_REMOVEHANDLER) return 40;
            if (child.type == TokenType.REMOVEHANDLER_KEYWORD) return 103;
            if (child.type == ElementType.PARAMETER_LIST) return 33;
            if (child.type == TokenType.SET_KEYWORD) return 103;
            if (child.type == ElementType.BLOCK) return 38;
            if (child.type == TokenType.ADDHANDLER_KEYWORD) return 103;
            if (child.type == TokenType.END_RAISEEVENT) return 40;
            if (child.type == ElementType.ATTRIBUTE_LIST) return 31;
            if (child.type == ElementType.MODIFIER_LIST) return 102;
            if (child.type == TokenType.GET_KEYWORD) return 103;
            if (child.type == TokenType.LINE_TERMINATOR) return 109;
            return 0;
        }

        /// <summary>
        /// Each single-child property casts whatever child carries its role, so the cast holds only
        /// while GetChildRole gives that role to the matching type; with no such child the result
        /// is null, which AccessorDeclaration checks for Keyword.
        /// </summary>
        public IAttributeListNode AttributeList { 
            get { return (IAttributeListNode) FindChildByRole(31); }
        }

        public IBlockNode Block { 
            get { return (IBlockNode) FindChildByRole(38); }
        }

        public ITokenNode End { 
            get { return (ITokenNode) FindChildByRole(40); }
        }

        public ITokenNode Keyword { 
            get { return (ITokenNode) FindChildByRole(103); }
        }

        public IModifierListNode ModifierList { 
            get { return (IModifierListNode) FindChildByRole(102); }
        }

        public IParameterListNode ParameterList { 
            get { return (IParameterListNode) FindChildByRole(33); }
        }

        /// <summary>
        /// Returns every child with role 109 at once, with EMPTY_ITokenNode passed as the value to
        /// use when none are found.
        /// </summary>
        public ITokenNode[] lineTerminator { 
            get { return (ITokenNode[]) FindChildrenByRole(109, EmptyArrays.EMPTY_ITokenNode); }
        }

        /// <summary>
        /// Reads the children that the parameter list node tags with role 102 and casts them as
        /// parameter declarations; the shared empty array it starts from is returned unchanged when
        /// there is no parameter list child.
        /// </summary>
        public IParameterDeclaration[] ParameterDeclarations { 
            get {
                CompositeElement parent = this;
                IParameterDeclaration[] emptyCollection = EmptyArrays.EMPTY_IParameterDeclaration;
                CompositeElement e = (CompositeElement) parent.FindChildByRole(33);
                if (e != null) { 
                    emptyCollection = (IParameterDeclaration[]) e.FindChildrenByRole(102, emptyCollection);
                } 
                return emptyCollection;
            }
        }

        /// <summary>
        /// The attribute list is the first slot, so only the first child is examined: an
        /// ATTRIBUTE_LIST there is replaced by param, or deleted when param is null; any other
        /// first child gets param inserted before it; with no children param is appended. Passing
        /// null when no attribute list exists returns null and changes nothing.
        /// </summary>
        public virtual IAttributeListNode SetAttributeList(IAttributeListNode param) {
            TreeElement prev;
            TreeElement child;
            TreeElement result;
            // Every tree change below happens inside this using block, so the lock cookie is
            // released on each return path too.
            using (WriteLockCookie.Create(this.IsPhysical())) { 
                prev = null;
                // A null prev makes GetNextFilteredChild return the first child, and prev stays
                // null, so AddChildAfter gets a null anchor when the node has no children.
                child = GetNextFilteredChild(prev);
                result = null;
                child = GetNextFilteredChild(prev);
                if (child == null) {
                    if (param == null) return null;
                    result = (TreeElement) ModificationUtil.AddChildAfter(this, prev, param);
                    prev = (TreeElement) result;
                } else if (child.type == ElementType.ATTRIBUTE_LIST) { 
                    if (param != null) {
                        result = (TreeElement) ModificationUtil.ReplaceChild(child, param);
                        prev = (TreeElement) result;
                    } else {
                        prev = GetNextFilteredChild(child);
                        ModificationUtil.DeleteChild(child);
                    }
                } else {
                    if (param == null) return null;
                    result = (TreeElement) ModificationUtil.AddChildBefore(child, param);
                    prev = (TreeElement) child;
                }
                return (IAttributeListNode) result;
            }
        }

        /// <summary>
        /// Walks past each slot that comes before the body, then edits the BLOCK slot and the
        /// terminators after it. If a required child is missing or out of order the walk returns
        /// null early; for example, with children [MODIFIER_LIST, BLOCK] the modifier list is
        /// passed but the next child is not an accessor keyword, so null comes back and the tree is
        /// untouched.
        /// </summary>
        public virtual IBlockNode SetBlock(IBlockNode param) {
            TreeElement prev;
            TreeElement child;
            TreeElement result;
            using (WriteLockCookie.Create(this.IsPhysical())) { 
                prev = null;
                child = GetNextFilteredChild(prev);
                result = null;
                child = GetNextFilteredChild(prev);
                { 
                    // Each optional slot is matched the same way: when the next child has that
                    // type prev moves onto it, otherwise prev stays and the following check looks
                    // at the same child.
                    if (child != null && child.type == ElementType.ATTRIBUTE_LIST) {
                        child = GetNextFilteredChild(prev);
                        if (child == null) return (IBlockNode) result;
                        if (child.type == ElementType.ATTRIBUTE_LIST) prev = (TreeElement) child;
                        else return (IBlockNode) result;
                    } 
                    child = GetNextFilteredChild(prev);
                    if (child != null && child.type == ElementType.MODIFIER_LIST) {
                        child = GetNextFilteredChild(prev);
                        if (child == null) return (IBlockNode) result;
                        if (child.type == ElementType.MODIFIER_LIST) prev = (TreeElement) child;
                        else return (IBlockNode) result;
                    } 
                    child = GetNextFilteredChild(prev);
                    // The keyword slot is required: the next child must be one of the five
                    // accessor keyword tokens, each handled alike, or the method returns null.
                    if (child.type == TokenType.GET_KEYWORD) {
                        child = GetNextFilteredChild(prev);
                        if (child == null) return (IBlockNode) result;
                        if (child.type == TokenType.GET_KEYWORD) prev = (TreeElement) child;
                        else return (IBlockNode) result;
                    } else if (child.type == TokenType.SET_KEYWORD) {
                        child = GetNextFilteredChild(prev);
                        if (child == null) return (IBlockNode) result;
                        if (child.type == TokenType.SET_KEYWORD) prev = (TreeElement) child;
                        else return (IBlockNode) result;
                    } else if (child.type == TokenType.ADDHANDLER_KEYWORD) {
                        child = GetNextFilteredChild(prev);
                        if (child == null) return (IBlockNode) result;
                        if (child.type == TokenType.ADDHANDLER_KEYWORD) prev = (TreeElement) child;
                        else return (IBlockNode) result;
                    } else if (child.type == TokenType.REMOVEHANDLER_KEYWORD) {
                        child = GetNextFilteredChild(prev);
                        if (child == null) return (IBlockNode) result;
                        if (child.type == TokenType.REMOVEHANDLER_KEYWORD) prev = (TreeElement) child;
                        else return (IBlockNode) result;
                    } else if (child.type == TokenType.RAISEEVENT_KEYWORD) {
                        child = GetNextFilteredChild(prev);
                        if (child == null) return (IBlockNode) result;
                        if (child.type == TokenType.RAISEEVENT_KEYWORD) prev = (TreeElement) child;
                        else return (IBlockNode) result;
                    } else {
                        return (IBlockNode) result;
                    } 
                    child = GetNextFilteredChild(prev);
                    // The parameter list is optional; when it is found, child still holds it, so
                    // the terminator loop just below is skipped and the terminators after it are
                    // handled by the next loop.
                    if (child != null && child.type == ElementType.PARAMETER_LIST) {
                        child = GetNextFilteredChild(prev);
                        if (child == null) return (IBlockNode) result;
                        if (child.type == ElementType.PARAMETER_LIST) {
                            prev = (TreeElement) child;
                        } else {
                            return (IBlockNode) result;
                        } 
                    } 
                    if (child != null && child.type == TokenType.LINE_TERMINATOR) {
                            // With no parameter list, prev moves over the run of terminators after
                            // the keyword; if the children end during that run, null is returned
                            // before any edit.
                            while (true) { 
                                child = GetNextFilteredChild(prev);
                                if (child == null) { return (IBlockNode) result; } else if (child.type == TokenType.LINE_TERMINATOR) { prev = (TreeElement) child; } else { break; }
                                if (child.type != TokenType.LINE_TERMINATOR) break;
                            }
                    } 
                    child = GetNextFilteredChild(prev);
                    // Terminators after a parameter list: with param set, prev moves over each
                    // one; with param null, each one is deleted. If the run reaches the end of the
                    // node, an empty error element is appended and becomes prev and result, and a
                    // non-null param is then added after it.
                    if (child != null && child.type == TokenType.LINE_TERMINATOR && child.type == TokenType.LINE_TERMINATOR) {
                            while (true) { 
                                child = GetNextFilteredChild(prev);
                                if (child == null)
                                {
                                    result = prev = (TreeElement) ModificationUtil.AddChildAfter(this, prev, TreeElementFactory.CreateErrorElement(string.Empty));
                                } 
                                else if (child.type == TokenType.LINE_TERMINATOR) { 
                                    if (param != null) { prev = (TreeElement) child; }
                                    else {
                                        prev = GetNextFilteredChild(child);
                                        ModificationUtil.DeleteChild(child);
                                    }
                                } 
                                else { 
                                    break;
                                }
                                if (child == null || child.type != TokenType.LINE_TERMINATOR) break;
                            }
                    } 
                    // The BLOCK slot itself: an existing block is replaced by param or, with param
                    // null, deleted; otherwise param is put before the child found here or
                    // appended at the end. Removal leaves result null.
                    child = GetNextFilteredChild(prev);
                    if (child == null) {
                        if (param == null) return null;
                        result = (TreeElement) ModificationUtil.AddChildAfter(this, prev, param);
                        prev = (TreeElement) result;
                    } else if (child.type == ElementType.BLOCK) { 
                        if (param != null) {
                            result = (TreeElement) ModificationUtil.ReplaceChild(child, param);
                            prev = (TreeElement) result;
                        } else {
                            prev = GetNextFilteredChild(child);
                            ModificationUtil.DeleteChild(child);
                        }
                    } else {
                        if (param == null) return null;
                        result = (TreeElement) ModificationUtil.AddChildBefore(child, param);
                        prev = (TreeElement) child;
                    } 
                    child = GetNextFilteredChild(prev);
                    // Terminators after the body are kept when param is set and deleted when it is
                    // null, an empty error element is appended if they run to the end of the node,
                    // and the first other child ends the walk with result returned.
                    if (child != null && child.type == TokenType.LINE_TERMINATOR && child.type == TokenType.LINE_TERMINATOR) {
                            while (true) { 
                                child = GetNextFilteredChild(prev);
                                if (child == null)
                                {
                                    prev = (TreeElement) ModificationUtil.AddChildAfter(this, prev, TreeElementFactory.CreateErrorElement(string.Empty));
                                } 
                                else if (child.type == TokenType.LINE_TERMINATOR) { 
                                    if (param != null) { prev = (TreeElement) child; }
                                    else {
                                        prev = GetNextFilteredChild(child);
                                        ModificationUtil.DeleteChild(child);
                                    }
                                } 
                                else { 
                                    return (IBlockNode) result;
                                }
                                if (child == null || child.type != TokenType.LINE_TERMINATOR) break;
                            }
                    } 
                    return (IBlockNode) result;
                }
            }
        }

        /// <summary>
        /// Same shape as SetAttributeList, one slot later: an attribute list, if first, is stepped
        /// over, then the next child is the modifier-list slot to replace, delete, insert before or
        /// append after.
        /// </summary>
        public virtual IModifierListNode SetModifierList(IModifierListNode param) {
            TreeElement prev;
            TreeElement child;
            TreeElement result;
            using (WriteLockCookie.Create(this.IsPhysical())) { 
                prev = null;
                child = GetNextFilteredChild(prev);
                result = null;
                child = GetNextFilteredChild(prev);
                // The attribute list has to be passed first because the modifier list comes after
                // it; inserting before the next child then keeps that order.
                if (child != null && child.type == ElementType.ATTRIBUTE_LIST) {
                    child = GetNextFilteredChild(prev);
                    if (child == null) return (IModifierListNode) result;
                    if (child.type == ElementType.ATTRIBUTE_LIST) prev = (TreeElement) child;
                    else return (IModifierListNode) result;
                } 
                child = GetNextFilteredChild(prev);
                if (child == null) {
                    if (param == null) return null;
                    result = (TreeElement) ModificationUtil.AddChildAfter(this, prev, param);
                    prev = (TreeElement) result;
                } else if (child.type == ElementType.MODIFIER_LIST) { 
                    if (param != null) {
                        result = (TreeElement) ModificationUtil.ReplaceChild(child, param);
                        prev = (TreeElement) result;
                    } else {
                        prev = GetNextFilteredChild(child);
                        ModificationUtil.DeleteChild(child);
                    }
                } else {
                    if (param == null) return null;
                    result = (TreeElement) ModificationUtil.AddChildBefore(child, param);
                    prev = (TreeElement) child;
                }
                return (IModifierListNode) result;
            }
        }

        /// <summary>
        /// Walks past the attribute list, modifier list and required accessor keyword as SetBlock
        /// does, then edits the slot right after the keyword. For children [GET_KEYWORD,
        /// LINE_TERMINATOR, BLOCK], prev stops on the keyword and param is inserted before the
        /// LINE_TERMINATOR; with param null nothing changes and null is returned.
        /// </summary>
        public virtual IParameterListNode SetParameterList(IParameterListNode param) {
            TreeElement prev;
            TreeElement child;
            TreeElement result;
            using (WriteLockCookie.Create(this.IsPhysical())) { 
                prev = null;
                child = GetNextFilteredChild(prev);
                result = null;
                child = GetNextFilteredChild(prev);
                if (child != null && child.type == ElementType.ATTRIBUTE_LIST) {
                    child = GetNextFilteredChild(prev);
                    if (child == null) return (IParameterListNode) result;
                    if (child.type == ElementType.ATTRIBUTE_LIST) prev = (TreeElement) child;
                    else return (IParameterListNode) result;
                } 
                child = GetNextFilteredChild(prev);
                if (child != null && child.type == ElementType.MODIFIER_LIST) {
                    child = GetNextFilteredChild(prev);
                    if (child == null) return (IParameterListNode) result;
                    if (child.type == ElementType.MODIFIER_LIST) prev = (TreeElement) child;
                    else return (IParameterListNode) result;
                } 
                child = GetNextFilteredChild(prev);
                if (child.type == TokenType.GET_KEYWORD) {
                    child = GetNextFilteredChild(prev);
                    if (child == null) return (IParameterListNode) result;
                    if (child.type == TokenType.GET_KEYWORD) prev = (TreeElement) child;
                    else return (IParameterListNode) result;
                } else if (child.type == TokenType.SET_KEYWORD) {
                    child = GetNextFilteredChild(prev);
                    if (child == null) return (IParameterListNode) result;
                    if (child.type == TokenType.SET_KEYWORD) prev = (TreeElement) child;
                    else return (IParameterListNode) result;
                } else if (child.type == TokenType.ADDHANDLER_KEYWORD) {
                    child = GetNextFilteredChild(prev);
                    if (child == null) return (IParameterListNode) result;
                    if (child.type == TokenType.ADDHANDLER_KEYWORD) prev = (TreeElement) child;
                    else return (IParameterListNode) result;
                } else if (child.type == TokenType.REMOVEHANDLER_KEYWORD) {
                    child = GetNextFilteredChild(prev);
                    if (child == null) return (IParameterListNode) result;
                    if (child.type == TokenType.REMOVEHANDLER_KEYWORD) prev = (TreeElement) child;
                    else return (IParameterListNode) result;
                } else if (child.type == TokenType.RAISEEVENT_KEYWORD) {
                    child = GetNextFilteredChild(prev);
                    if (child == null) return (IParameterListNode) result;
                    if (child.type == TokenType.RAISEEVENT_KEYWORD) prev = (TreeElement) child;
                    else return (IParameterListNode) result;
                } else {
                    return (IParameterListNode) result;
                } 
                child = GetNextFilteredChild(prev);
                // The parameter-list slot: replaced, deleted when param is null, inserted before
                // the next child such as a line terminator or block, or appended when the keyword
                // is the last child.
                if (child == null) {
                    if (param == null) return null;
                    result = (TreeElement) ModificationUtil.AddChildAfter(this, prev, param);
                    prev = (TreeElement) result;
                } else if (child.type == ElementType.PARAMETER_LIST) { 
                    if (param != null) {
                        result = (TreeElement) ModificationUtil.ReplaceChild(child, param);
                        prev = (TreeElement) result;
                    } else {
                        prev = GetNextFilteredChild(child);
                        ModificationUtil.DeleteChild(child);
                    }
                } else {
                    if (param == null) return null;
                    result = (TreeElement) ModificationUtil.AddChildBefore(child, param);
                    prev = (TreeElement) child;
                }
                return (IParameterListNode) result;
            }
        }

        public virtual IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor) {
            throw new System.NotImplementedException("AddParameterDeclarationBefore");
        }

        public virtual IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor) {
            throw new System.NotImplementedException("AddParameterDeclarationAfter");
        }

        public virtual void RemoveParameterDeclaration(IParameterDeclaration param) {
            throw new System.NotImplementedException("RemoveParameterDeclaration");
        }

        /// <summary>
        /// Returns the interface name, not any text of the node.
        /// </summary>
        public override string ToString() {
            return "IAccessorDeclaration";
        }
    }
}
