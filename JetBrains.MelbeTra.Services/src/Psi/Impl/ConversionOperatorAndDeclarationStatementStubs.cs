/*
 * Defines abstract syntax-tree nodes for a C# conversion operator declaration and for a local
 * declaration statement, built on OperatorDeclarationBase and StatementBase. Each node sorts its
 * children into roles by element type in GetChildRole, and the property getters find children
 * through FindChildByRole or FindChildrenByRole using those roles, so the mapping and the getters
 * must stay in step. The Set methods edit the tree under a write-lock cookie. They walk the
 * children in the grammar's fixed order with GetNextFilteredChild, keeping the last matched child
 * in current, and return null with no edit as soon as a child is out of place. At the target slot
 * they append, replace, insert or delete, and return the node that ended up in the tree.
 */
using JetBrains.MelbeTra.Lexing;
using System;
using System.Collections;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
namespace JetBrains.MelbeTra.Psi.Impl
{
    namespace Tree
    {
        /// <summary>
        /// Node for a conversion operator declaration. Its children are expected in this order: an
        /// optional attribute section list, an optional modifiers list, an implicit or explicit
        /// keyword, the operator keyword, a type usage, "(", a formal parameter list, ")", and then
        /// either a block or a semicolon. The Set methods depend on this order.
        /// </summary>
        internal abstract class ConversionOperatorDeclarationStub : OperatorDeclarationBase, IConversionOperatorDeclarationNode
        {
            /// <summary>
            /// Role values that GetChildRole hands out and that the getters pass to
            /// FindChildByRole. Some reuse shared ChildRole members and others are cast from
            /// integers, so a new role must not collide with a value already used by this node.
            /// </summary>
            public const ChildRole CSHARP_ATTRIBUTES = ChildRole.CSHARP_ATTRIBUTES;
            public const ChildRole MODIFIERS = (ChildRole)36;
            public const ChildRole MODIFIER = (ChildRole)37;
            public const ChildRole KEYWORD = (ChildRole)39;
            public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
            public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
            public const ChildRole PARAMETERS = (ChildRole)42;
            public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
            public const ChildRole CSHARP_BLOCK = ChildRole.CSHARP_BLOCK;
            public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

            /// <summary>
            /// Passes CONVERSION_OPERATOR_DECLARATION to the base, so the node reports that element
            /// type.
            /// </summary>
            public ConversionOperatorDeclarationStub() : base(ElementType.CONVERSION_OPERATOR_DECLARATION)
            {
            }

            /// <summary>
            /// The cast requires the concrete subclass to implement IConversionOperatorDeclaration;
            /// otherwise it throws InvalidCastException when a visitor arrives.
            /// </summary>
            public override void Accept(ElementVisitor visitor)
            {
                visitor.VisitConversionOperatorDeclaration((IConversionOperatorDeclaration) this);
            }

            /// <summary>
            /// Unlike the element visitor, the tree-node visitor receives this node as it is, with
            /// no cast.
            /// </summary>
            public override void Accept(TreeNodeVisitor visitor)
            {
                visitor.VisitConversionOperatorDeclarationNode(this);
            }

            /// <summary>
            /// Classifies a child by its element type only, not by its position. Two children of
            /// the same type get the same role, and both conversion keywords share the MODIFIER
            /// role. For example, an IMPLICIT_KEYWORD token and an EXPLICIT_KEYWORD token both map
            /// to MODIFIER.
            /// </summary>
            public override ChildRole GetChildRole(TreeElement child)
            {
                switch (child.type)
                {
                    case CSharpTokenType.OPERATOR_KEYWORD: return KEYWORD;
                    case CSharpTokenType.LPARENTH: return ChildRole.CSHARP_LPAR;
                    case CSharpTokenType.RPARENTH: return ChildRole.CSHARP_RPAR;
                    case ElementType.BLOCK: return ChildRole.CSHARP_BLOCK;
                    case CSharpTokenType.SEMICOLON: return ChildRole.CSHARP_SEMICOLON;
                    case ElementType.TYPE_USAGE: return ChildRole.CSHARP_TYPE;
                    case ElementType.FORMAL_PARAMETER_LIST: return PARAMETERS;
                    case ElementType.ATTRIBUTE_SECTION_LIST: return ChildRole.CSHARP_ATTRIBUTES;
                    case ElementType.MODIFIERS_LIST: return MODIFIERS;
                    case CSharpTokenType.IMPLICIT_KEYWORD: return MODIFIER;
                    case CSharpTokenType.EXPLICIT_KEYWORD: return MODIFIER;
                }

                // Any child type not listed above, including tokens this switch does not name, has
                // no role, so the role lookups below never return it.
                return ChildRole.NONE;
            }

            /// <summary>
            /// This getter and the single-child getters below return null when no child has the
            /// role. The array getters further down rely on that with their null checks.
            /// </summary>
            public IAttributeSectionListNode AttributesInternal
            {
                get
                {
                    return (IAttributeSectionListNode)FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
                }
            }

            public IBlock Body
            {
                get
                {
                    return (IBlock)FindChildByRole(ChildRole.CSHARP_BLOCK);
                }
            }

            public ITokenNode LPar
            {
                get
                {
                    return (ITokenNode)FindChildByRole(ChildRole.CSHARP_LPAR);
                }
            }

            /// <summary>
            /// Returns the implicit or the explicit keyword, because both map to MODIFIER in
            /// GetChildRole.
            /// </summary>
            public ITokenNode Modifier
            {
                get
                {
                    return (ITokenNode)FindChildByRole(MODIFIER);
                }
            }

            public ITokenNode OperatorKeyword
            {
                get
                {
                    return (ITokenNode)FindChildByRole(KEYWORD);
                }
            }

            public IFormalParameterListNode ParameterDeclarationsList
            {
                get
                {
                    return (IFormalParameterListNode)FindChildByRole(PARAMETERS);
                }
            }

            public ITokenNode RPar
            {
                get
                {
                    return (ITokenNode)FindChildByRole(ChildRole.CSHARP_RPAR);
                }
            }

            public ITokenNode Semicolon
            {
                get
                {
                    return (ITokenNode)FindChildByRole(ChildRole.CSHARP_SEMICOLON);
                }
            }

            public ITypeUsageNode TypeUsage
            {
                get
                {
                    return (ITypeUsageNode)FindChildByRole(ChildRole.CSHARP_TYPE);
                }
            }

            /// <summary>
            /// Flattens the attributes into one array in two steps. First it takes the children of
            /// the attribute list that have role 35. In each of them it finds the child with role
            /// 38 and collects that child's children with role 35. With no attribute list, or no
            /// inner lists, the result is an empty array.
            /// </summary>
            public IAttribute[] Attributes
            {
            get {
                CompositeElement _this = this;
                ArrayList result = new ArrayList();

                CompositeElement attributes = (CompositeElement)_this.FindChildByRole(ChildRole.CSHARP_ATTRIBUTES);
                if (attributes != null) {
                    // A nested element without a role-38 child is skipped and adds nothing to the
                    // result.
                    foreach (CompositeElement sectionList in attributes.FindChildrenByRole((ChildRole)35))
                    {
                        CompositeElement list = (CompositeElement)sectionList.FindChildByRole((ChildRole)38);
                        if (list != null) {
                            foreach (TreeElement element in list.FindChildrenByRole((ChildRole)35))
                            {
                                result.Add(element);
                            }
                        }
                    }

                }
                // ArrayList.ToArray(Type) throws InvalidCastException if any collected element is
                // not an IAttribute.
                return (IAttribute[]) result.ToArray(typeof(IAttribute));
            }
            }

            /// <summary>
            /// Starts from the shared empty array, so the result is never null. When there is no
            /// modifiers list, that same empty array is returned.
            /// </summary>
            public ITokenNode[] ModifiersInternal
            {
            get {
                CompositeElement _this = this;
                ITokenNode[] result = (ITokenNode[])EmptyArrays.EMPTY_ITokenNode;

                CompositeElement modifiers = (CompositeElement)_this.FindChildByRole(MODIFIERS);
                if (modifiers != null)
                {
                    // Collects the children of the modifiers list that have role 35. The empty
                    // array is passed in as the second argument of this FindChildrenByRole
                    // overload.
                    result = (ITokenNode[])modifiers.FindChildrenByRole((ChildRole)35, result);
                }
                return result;
            }
            }

            /// <summary>
            /// Returns null when there is no modifiers list. The cast to IModifiersListNode is
            /// applied only to a child that was found.
            /// </summary>
            public IModifiersListNode ModifiersList
            {
            get {
                CompositeElement _this = this;
                IModifiersListNode returnValue = null;

                TreeElement modifiers = _this.FindChildByRole(MODIFIERS);
                if (modifiers != null) returnValue = (IModifiersListNode)modifiers;
                return returnValue;
            }
            }

            /// <summary>
            /// Returns the children of the formal parameter list that have the CSHARP_PARAMETER
            /// role. With no parameter list it returns the shared empty array rather than null.
            /// </summary>
            public IParameterDeclaration[] ParameterDeclarations
            {
            get {
                CompositeElement _this = this;
                IParameterDeclaration[] result = (IParameterDeclaration[])EmptyArrays.EMPTY_IParameterDeclaration;

                CompositeElement parameters = (CompositeElement)_this.FindChildByRole(PARAMETERS);
                if (parameters != null)
                {
                    result = (IParameterDeclaration[])parameters.FindChildrenByRole(ChildRole.CSHARP_PARAMETER, result);
                }
                return result;
            }
            }

            /// <summary>
            /// Replaces, inserts or removes the body slot, which can hold a block or a semicolon.
            /// It walks past every earlier child in grammar order first, and returns null without
            /// editing if one of them is missing or out of place. It returns the block now in the
            /// tree, or null when param is null and the existing body was deleted.
            /// </summary>
            public virtual IBlock SetBody(IBlock param)
            {
            TreeElement current, anchor;
            // The write-lock cookie is created from IsPhysical() and is disposed when the using
            // block ends, including on each early return.
            using (WriteLockCookie.Create(IsPhysical())) {
                current = null;
                anchor = null;
                {
                    // With current still null, the lookup starts from the first child. The
                    // optional attribute list is consumed only when it is present.
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST) {
                        // current has not moved yet, so this fetches the same child again and then
                        // advances current past the attribute list.
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) return (IBlock)anchor;
                        else if (firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST) current = firstChild;
                        else return (IBlock)anchor;
                    }
                    // The optional modifiers list is consumed the same way. If it is absent,
                    // current stays where it was.
                    firstChild = GetNextFilteredChild(current);
                    if (firstChild != null && firstChild.type == ElementType.MODIFIERS_LIST) {
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) return (IBlock)anchor;
                        else if (firstChild.type == ElementType.MODIFIERS_LIST) current = firstChild;
                        else return (IBlock)anchor;
                    }
                    // One of the two conversion keywords is required here. If the next child is
                    // neither, the method returns null before any edit.
                    firstChild = GetNextFilteredChild(current);
                    if (firstChild.type == CSharpTokenType.EXPLICIT_KEYWORD) {
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) return (IBlock)anchor;
                        else if (firstChild.type == CSharpTokenType.EXPLICIT_KEYWORD) current = firstChild; else return (IBlock)anchor;
                    } else if (firstChild.type == CSharpTokenType.IMPLICIT_KEYWORD) {
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) return (IBlock)anchor;
                        else if (firstChild.type == CSharpTokenType.IMPLICIT_KEYWORD) current = firstChild; else return (IBlock)anchor;
                    }
                    else return null;
                }
                {
                    // From here on, each required child must match exactly. On a mismatch the
                    // method returns anchor, which is still null, so nothing has been changed.
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild == null) return (IBlock)anchor;
                    else if (firstChild.type == CSharpTokenType.OPERATOR_KEYWORD) current = firstChild; else return (IBlock)anchor;
                }
                {
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild == null) return (IBlock)anchor;
                    else if (firstChild.type == ElementType.TYPE_USAGE) current = firstChild; else return (IBlock)anchor;
                }
                {
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild == null) return (IBlock)anchor;
                    else if (firstChild.type == CSharpTokenType.LPARENTH) current = firstChild; else return (IBlock)anchor;
                }
                {
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild == null) return (IBlock)anchor;
                    else if (firstChild.type == ElementType.FORMAL_PARAMETER_LIST) current = firstChild; else return (IBlock)anchor;
                }
                {
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild == null) return (IBlock)anchor;
                    else if (firstChild.type == CSharpTokenType.RPARENTH) current = firstChild; else return (IBlock)anchor;
                }
                {
                    // Body slot. The next child after ")" is a block, a semicolon, something else,
                    // or nothing. Example: for "implicit operator T(U u);" with a block passed in,
                    // the semicolon branch replaces the semicolon with the block. With null passed
                    // in, it deletes the semicolon.
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild != null && firstChild.type == ElementType.BLOCK) {
                        firstChild = GetNextFilteredChild(current);
                        // There is no child after ")", so param is appended after current and
                        // becomes the anchor returned.
                        if (firstChild == null) anchor = current = (TreeElement)ModifyUtil.AddChildAfter(this, current, (ITreeNode)param);
                        else if (firstChild.type == ElementType.BLOCK) {
                            // A null param deletes the existing child. current moves to the
                            // following child before the delete, and anchor stays null.
                            if (param != null) anchor = current = (TreeElement)ModifyUtil.ReplaceChild(firstChild, (ITreeNode)param);
                            else {current = GetNextFilteredChild(firstChild); ModifyUtil.DeleteChild(firstChild);}
                        } else {anchor = (TreeElement)ModifyUtil.AddChildBefore(firstChild, (ITreeNode)param); current = firstChild;}
                    } else if (firstChild != null && firstChild.type == CSharpTokenType.SEMICOLON) {
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) anchor = current = (TreeElement)ModifyUtil.AddChildAfter(this, current, (ITreeNode)param);
                        else if (firstChild.type == CSharpTokenType.SEMICOLON) {
                            if (param != null) anchor = current = (TreeElement)ModifyUtil.ReplaceChild(firstChild, (ITreeNode)param);
                            else {current = GetNextFilteredChild(firstChild); ModifyUtil.DeleteChild(firstChild);}
                        } else {anchor = (TreeElement)ModifyUtil.AddChildBefore(firstChild, (ITreeNode)param); current = firstChild;}
                    } else {
                        // Neither a block nor a semicolon follows ")". Example: if ")" is the last
                        // child, param is appended after it. Otherwise param is inserted before
                        // the next child.
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) anchor = current = (TreeElement)ModifyUtil.AddChildAfter(this, current, (ITreeNode)param);
                        else if (firstChild.type == ElementType.BLOCK) {
                            if (param != null) anchor = current = (TreeElement)ModifyUtil.ReplaceChild(firstChild, (ITreeNode)param);
                            else {current = GetNextFilteredChild(firstChild); ModifyUtil.DeleteChild(firstChild);}
                        } else {anchor = (TreeElement)ModifyUtil.AddChildBefore(firstChild, (ITreeNode)param); current = firstChild;}
                    }
                    // anchor is the block that was added or substituted, or null after a deletion.
                    return (IBlock)anchor;
                }
            }
            }

            /// <summary>
            /// Sets the modifiers list. It skips only the optional attribute list and then acts on
            /// the next child. Example: for "[A] implicit operator ...", the next child is the
            /// implicit keyword, so param is inserted before it. An existing modifiers list is
            /// replaced, or deleted when param is null.
            /// </summary>
            public virtual IModifiersListNode SetModifiersList(IModifiersListNode param)
            {
            TreeElement current, anchor;
            using (WriteLockCookie.Create(IsPhysical())) {
                current = null;
                anchor = null;
                {
                    TreeElement firstChild = GetNextFilteredChild(current);
                    // The attribute list is skipped only when it is present. Otherwise current
                    // stays null and the slot check starts at the first child.
                    if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST) {
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) return (IModifiersListNode)anchor;
                        else if (firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST) current = firstChild;
                        else return (IModifiersListNode)anchor;
                    }
                    firstChild = GetNextFilteredChild(current);
                    // With no child after the attribute list, or no children at all, param is
                    // appended after current.
                    if (firstChild == null) anchor = current = (TreeElement)ModifyUtil.AddChildAfter(this, current, param);
                    else if (firstChild.type == ElementType.MODIFIERS_LIST) {
                        if (param != null) anchor = current = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
                        else {current = GetNextFilteredChild(firstChild); ModifyUtil.DeleteChild(firstChild);}
                    } else {anchor = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param); current = firstChild;}
                    // Returns the modifiers list now in the tree, or null after a deletion.
                    return (IModifiersListNode)anchor;
                }
            }
            }

            /// <summary>
            /// Sets the formal parameter list. It walks attributes, modifiers, the conversion
            /// keyword, the operator keyword, the type usage and "(", then replaces, deletes or
            /// inserts at the slot that follows. It returns null without editing if any required
            /// child before that slot is missing or of the wrong type.
            /// </summary>
            public virtual IFormalParameterListNode SetParameterDeclarationsList(IFormalParameterListNode param)
            {
            TreeElement current, anchor;
            using (WriteLockCookie.Create(IsPhysical())) {
                current = null;
                anchor = null;
                {
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST) {
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) return (IFormalParameterListNode)anchor;
                        else if (firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST) current = firstChild;
                        else return (IFormalParameterListNode)anchor;
                    }
                    // Same optional modifiers-list skip as in SetBody. The walk up to "(" must
                    // match SetBody's walk for the child order to stay consistent.
                    firstChild = GetNextFilteredChild(current);
                    if (firstChild != null && firstChild.type == ElementType.MODIFIERS_LIST) {
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) return (IFormalParameterListNode)anchor;
                        else if (firstChild.type == ElementType.MODIFIERS_LIST) current = firstChild;
                        else return (IFormalParameterListNode)anchor;
                    }
                    firstChild = GetNextFilteredChild(current);
                    // A conversion keyword is required. If the next child is neither keyword, the
                    // method returns null and nothing is edited.
                    if (firstChild.type == CSharpTokenType.EXPLICIT_KEYWORD) {
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) return (IFormalParameterListNode)anchor;
                        else if (firstChild.type == CSharpTokenType.EXPLICIT_KEYWORD) current = firstChild; else return (IFormalParameterListNode)anchor;
                    } else if (firstChild.type == CSharpTokenType.IMPLICIT_KEYWORD) {
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) return (IFormalParameterListNode)anchor;
                        else if (firstChild.type == CSharpTokenType.IMPLICIT_KEYWORD) current = firstChild; else return (IFormalParameterListNode)anchor;
                    }
                    else return null;
                }
                {
                    // Each required token or node up to "(" must be present in order. Otherwise
                    // the still-null anchor is returned.
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild == null) return (IFormalParameterListNode)anchor;
                    else if (firstChild.type == CSharpTokenType.OPERATOR_KEYWORD) current = firstChild; else return (IFormalParameterListNode)anchor;
                }
                {
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild == null) return (IFormalParameterListNode)anchor;
                    else if (firstChild.type == ElementType.TYPE_USAGE) current = firstChild; else return (IFormalParameterListNode)anchor;
                }
                {
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild == null) return (IFormalParameterListNode)anchor;
                    else if (firstChild.type == CSharpTokenType.LPARENTH) current = firstChild; else return (IFormalParameterListNode)anchor;
                }
                {
                    // Parameter-list slot, right after "(". An existing FORMAL_PARAMETER_LIST is
                    // replaced, or deleted when param is null. Any other child, ")" for example,
                    // gets param inserted before it.
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild == null) anchor = current = (TreeElement)ModifyUtil.AddChildAfter(this, current, param);
                    else if (firstChild.type == ElementType.FORMAL_PARAMETER_LIST) {
                        if (param != null) anchor = current = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
                        else {current = GetNextFilteredChild(firstChild); ModifyUtil.DeleteChild(firstChild);}
                    } else {anchor = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param); current = firstChild;}
                    // Returns the parameter list that was placed in the tree, or null if it was
                    // removed.
                    return (IFormalParameterListNode)anchor;
                }
            }
            }

            /// <summary>
            /// Sets the type usage after the operator keyword. It walks the same prefix as the
            /// other setters and then edits the slot. Example: when the operator keyword is
            /// followed by "(" with no type usage, param is inserted before "(".
            /// </summary>
            public virtual ITypeUsageNode SetTypeUsage(ITypeUsageNode param)
            {
            TreeElement current, anchor;
            using (WriteLockCookie.Create(IsPhysical())) {
                current = null;
                anchor = null;
                {
                    TreeElement firstChild = GetNextFilteredChild(current);
                    // Skips the optional attribute list as in the other setters. If it is absent,
                    // current stays null.
                    if (firstChild != null && firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST) {
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) return (ITypeUsageNode)anchor;
                        else if (firstChild.type == ElementType.ATTRIBUTE_SECTION_LIST) current = firstChild;
                        else return (ITypeUsageNode)anchor;
                    }
                    firstChild = GetNextFilteredChild(current);
                    if (firstChild != null && firstChild.type == ElementType.MODIFIERS_LIST) {
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) return (ITypeUsageNode)anchor;
                        else if (firstChild.type == ElementType.MODIFIERS_LIST) current = firstChild;
                        else return (ITypeUsageNode)anchor;
                    }
                    // The conversion keyword must come next. If it does not, the method returns
                    // null before any edit.
                    firstChild = GetNextFilteredChild(current);
                    if (firstChild.type == CSharpTokenType.EXPLICIT_KEYWORD) {
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) return (ITypeUsageNode)anchor;
                        else if (firstChild.type == CSharpTokenType.EXPLICIT_KEYWORD) current = firstChild; else return (ITypeUsageNode)anchor;
                    } else if (firstChild.type == CSharpTokenType.IMPLICIT_KEYWORD) {
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) return (ITypeUsageNode)anchor;
                        else if (firstChild.type == CSharpTokenType.IMPLICIT_KEYWORD) current = firstChild; else return (ITypeUsageNode)anchor;
                    }
                    else return null;
                }
                {
                    // The operator keyword must follow the conversion keyword. Otherwise the
                    // still-null anchor is returned.
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild == null) return (ITypeUsageNode)anchor;
                    else if (firstChild.type == CSharpTokenType.OPERATOR_KEYWORD) current = firstChild; else return (ITypeUsageNode)anchor;
                }
                {
                    // Type-usage slot. It appends when nothing follows the operator keyword,
                    // replaces or deletes an existing TYPE_USAGE, and otherwise inserts before the
                    // next child.
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild == null) anchor = current = (TreeElement)ModifyUtil.AddChildAfter(this, current, param);
                    else if (firstChild.type == ElementType.TYPE_USAGE) {
                        if (param != null) anchor = current = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
                        else {current = GetNextFilteredChild(firstChild); ModifyUtil.DeleteChild(firstChild);}
                    } else {anchor = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param); current = firstChild;}
                    // Returns the type usage now in the tree, or null after a deletion.
                    return (ITypeUsageNode)anchor;
                }
            }
            }

            public virtual IAttribute AddAttributeBefore(IAttribute param, IAttribute anchor)
            {
                throw new NotImplementedException("AddAttributeBefore");
            }

            public virtual IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor)
            {
                throw new NotImplementedException("AddParameterDeclarationBefore");
            }

            public virtual IAttribute AddAttributeAfter(IAttribute param, IAttribute anchor)
            {
                throw new NotImplementedException("AddAttributeAfter");
            }

            public virtual IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor)
            {
                throw new NotImplementedException("AddParameterDeclarationAfter");
            }

            public virtual void RemoveAttribute(IAttribute param)
            {
                throw new NotImplementedException("RemoveAttribute");
            }

            public virtual void RemoveParameterDeclaration(IParameterDeclaration param)
            {
                throw new NotImplementedException("RemoveParameterDeclaration");
            }

            /// <summary>
            /// Returns the fixed interface name, not the node's source text or its contents.
            /// </summary>
            public override string ToString()
            {
                return "IConversionOperatorDeclaration";
            }
        }
        
        /// <summary>
        /// Node for a local declaration statement: one declaration child, of the multiple local
        /// variable or multiple local constant type, followed by a semicolon.
        /// </summary>
        internal abstract class DeclarationStatementStub : StatementBase, IDeclarationStatementNode
        {
            /// <summary>
            /// DECL is shared by both the variable and the constant form of the declaration child,
            /// so Declaration returns whichever of the two is present.
            /// </summary>
            public const ChildRole DECL = (ChildRole)35;
            public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

            public DeclarationStatementStub() : base(ElementType.DECLARATION_STATEMENT)
            {
            }

            public override void Accept(ElementVisitor visitor)
            {
                visitor.VisitDeclarationStatement((IDeclarationStatement) this);
            }

            public override void Accept(TreeNodeVisitor visitor)
            {
                visitor.VisitDeclarationStatementNode(this);
            }

            public override ChildRole GetChildRole(TreeElement child)
            {
                // Role is chosen by element type alone. Both multiple-declaration types map to
                // DECL, and every other type except the semicolon gets NONE.
                switch (child.type)
                {
                    case ElementType.MULTIPLE_LOCAL_VARIABLE_DECLARATION: return DECL;
                    case ElementType.MULTIPLE_LOCAL_CONSTANT_DECLARATION: return DECL;
                    case CSharpTokenType.SEMICOLON: return ChildRole.CSHARP_SEMICOLON;
                }

                return ChildRole.NONE;
            }

            /// <summary>
            /// Returns null when the statement has no child with the DECL role.
            /// </summary>
            public IMultipleDeclarationNode Declaration
            {
                get
                {
                    return (IMultipleDeclarationNode)FindChildByRole(DECL);
                }
            }

            public ITokenNode Semicolon
            {
                get
                {
                    return (ITokenNode)FindChildByRole(ChildRole.CSHARP_SEMICOLON);
                }
            }

            /// <summary>
            /// Collects the children of the DECL child that have role 37. When there is no DECL
            /// child, it returns the shared empty array, so callers never see null.
            /// </summary>
            public ILocalConstantDeclaration[] ConstantDeclarations
            {
                get
                {
                    CompositeElement _this = this;
                    ILocalConstantDeclaration[] result = (ILocalConstantDeclaration[])EmptyArrays.EMPTY_ILocalConstantDeclaration;
                    CompositeElement declaration = (CompositeElement)_this.FindChildByRole(DECL);
                    if (declaration != null)
                    {
                        result = (ILocalConstantDeclaration[])declaration.FindChildrenByRole((ChildRole)37, result);
                    }
                    return result;
                }
            }

            /// <summary>
            /// Collects the children of the DECL child that have role 36. Like
            /// ConstantDeclarations, it falls back to the shared empty array when there is no DECL
            /// child.
            /// </summary>
            public ILocalVariableDeclaration[] VariableDeclarations
            {
                get
                {
                    CompositeElement _this = this;
                    ILocalVariableDeclaration[] result = (ILocalVariableDeclaration[])EmptyArrays.EMPTY_ILocalVariableDeclaration;
                    CompositeElement declaration = (CompositeElement)_this.FindChildByRole(DECL);
                    if (declaration != null)
                    {
                        result = (ILocalVariableDeclaration[])declaration.FindChildrenByRole((ChildRole)36, result);
                    }
                    return result;
                }
            }

            /// <summary>
            /// Examines only the first child. If its type is LOCAL_CONSTANT_DECLARATION, it is
            /// replaced by param, or deleted when param is null, and the result is the replacement
            /// or null. If its type is LOCAL_VARIABLE_DECLARATION, nothing is changed and null is
            /// returned. Any other type also returns null.
            /// </summary>
            public virtual IMultipleDeclarationNode SetDeclaration(IMultipleDeclarationNode param)
            {
            TreeElement current, anchor;
            using (WriteLockCookie.Create(IsPhysical())) {
                current = null;
                anchor = null;
                {
                    // current is null, so this is the first child of the statement.
                    TreeElement firstChild = GetNextFilteredChild(current);
                    if (firstChild.type == ElementType.LOCAL_CONSTANT_DECLARATION) {
                        // current has not moved, so this fetches the same first child again and it
                        // matches the constant type. The branch that follows therefore replaces or
                        // deletes that child.
                        firstChild = GetNextFilteredChild(current);
                        if (firstChild == null) anchor = current = (TreeElement)ModifyUtil.AddChildAfter(this, current, param);
                        else if (firstChild.type == ElementType.LOCAL_CONSTANT_DECLARATION) {
                            if (param != null) anchor = current = (TreeElement)ModifyUtil.ReplaceChild(firstChild, param);
                            else {current = GetNextFilteredChild(firstChild); ModifyUtil.DeleteChild(firstChild);}
                        } else {anchor = (TreeElement)ModifyUtil.AddChildBefore(firstChild, param); current = firstChild;}
                    } else if (firstChild.type == ElementType.LOCAL_VARIABLE_DECLARATION) {}
                    else return null;
                    // anchor is the node now in the tree after a replacement, or null after a
                    // deletion or when no edit was made.
                    return (IMultipleDeclarationNode)anchor;
                }
            }
            }

            public virtual ILocalConstantDeclaration AddConstantDeclarationBefore(ILocalConstantDeclaration param, ILocalConstantDeclaration anchor)
            {
                throw new NotImplementedException("AddConstantDeclarationBefore");
            }

            public virtual ILocalVariableDeclaration AddVariableDeclarationBefore(ILocalVariableDeclaration param, ILocalVariableDeclaration anchor)
            {
                throw new NotImplementedException("AddVariableDeclarationBefore");
            }

            public virtual ILocalConstantDeclaration AddConstantDeclarationAfter(ILocalConstantDeclaration param, ILocalConstantDeclaration anchor)
            {
                throw new NotImplementedException("AddConstantDeclarationAfter");
            }

            public virtual ILocalVariableDeclaration AddVariableDeclarationAfter(ILocalVariableDeclaration param, ILocalVariableDeclaration anchor)
            {
                throw new NotImplementedException("AddVariableDeclarationAfter");
            }

            public virtual void RemoveConstantDeclaration(ILocalConstantDeclaration param)
            {
                throw new NotImplementedException("RemoveConstantDeclaration");
            }

            public virtual void RemoveVariableDeclaration(ILocalVariableDeclaration param)
            {
                throw new NotImplementedException("RemoveVariableDeclaration");
            }
            /// <summary>
            /// Returns the fixed interface name, not the statement's source text.
            /// </summary>
            public override string ToString()
            {
                return "IDeclarationStatement";
            }
        }
    }
}
