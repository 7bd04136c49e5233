/*
 * Represents a Visual Basic "TypeOf operand Is Type" expression as a tree node. GetChildRole sorts
 * each child into a role by its token or element type, and the read accessors fetch a child by
 * that role through FindChildByRole. The setters instead walk the children in source order: TypeOf
 * keyword, then operand expression, then Is keyword, then type usage. Each setter replaces,
 * deletes or inserts only its target child, and does nothing if the children before it are not in
 * that order. Every edit runs inside a write lock whose physical flag comes from IsPhysical.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    internal class TypeOfIsExpressionStub:VBExpressionBase, ITypeOfIsExpressionNode, ITypeOfIsExpression
    {
        /// <summary>
        /// Role numbers that GetChildRole hands out and the accessors pass to FindChildByRole, so a
        /// value changed here changes which child each accessor finds; VB_TYPE_USAGE sits apart
        /// from the 101–103 range but is used the same way.
        /// </summary>
        public const short TYPEOF_KEYWORD = 101;
        public const short EXPRESSION = 102;
        public const short IS_KEYWORD = 103;
        public const short VB_TYPE_USAGE = 30;
        /// <summary>
        /// The two type-usage element types; membership gives a child the VB_TYPE_USAGE role, and
        /// SetType tests the same two types with its own inline check.
        /// </summary>
        private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(new NodeType[] { ElementType.PREDEFINED_TYPE_USAGE, ElementType.USER_TYPE_USAGE });
        /// <summary>
        /// The thirty element types accepted as the tested operand, including a nested
        /// TYPE_OF_IS_EXPRESSION; the expression setters repeat this exact list as an inline chain
        /// of comparisons, so both must be edited together or role lookup and editing will
        /// disagree.
        /// </summary>
        private static readonly NodeTypeSet CHILD_ROLE_1 = new NodeTypeSet(new NodeType[] { ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION });
        /// <summary>
        /// Fixes this node's own element type, which is also one of the operand types, so a
        /// TypeOf-Is expression can appear as the operand of another.
        /// </summary>
        internal TypeOfIsExpressionStub() : base(ElementType.TYPE_OF_IS_EXPRESSION)
        {
        }
        /// <summary>
        /// Double dispatch for visitors working on the element interface; TreeNodeVisitor below
        /// gets the node-level callback instead.
        /// </summary>
        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitTypeOfIsExpression(this);
        }
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitTypeOfIsExpressionNode(this);
        }
        /// <summary>
        /// Keyword tokens are matched by identity first, then the two element-type sets by lookup;
        /// for example a USER_TYPE_USAGE child yields 30 and a LITERAL_EXPRESSION child yields 102.
        /// Any other child gets UNKNOWN_ROLE, so no accessor returns it.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            if (child.type == TokenType.IS_KEYWORD)  // "Is" child
            {
                return IS_KEYWORD;
            }
            if (child.type == TokenType.TYPEOF_KEYWORD)  // "TypeOf" child
            {
                return TYPEOF_KEYWORD;
            }
            if (CHILD_ROLE_0[child.type])  // VB.VBTypeUsageNode
            {
                return VB_TYPE_USAGE;
            }
            if (CHILD_ROLE_1[child.type])
            {
                return EXPRESSION;
            }
            return UNKNOWN_ROLE;
        }

	#region ITypeOfIsExpression accessors

        /// <summary>
        /// Finds the child with the EXPRESSION role and casts it directly, so a found child that
        /// does not implement IExpression raises InvalidCastException rather than giving null.
        /// </summary>
        public IExpression Expression
        {
            get
            {
                return (IExpression) FindChildByRole(EXPRESSION);
            }
        }

        /// <summary>
        /// Same child as Expression, viewed through the node-level interface.
        /// </summary>
        public IExpressionNode ExpressionNode
        {
            get
            {
                return (IExpressionNode) FindChildByRole(EXPRESSION);
            }
        }

        /// <summary>
        /// The "Is" token child, found by its role.
        /// </summary>
        public ITokenNode IsKeyword
        {
            get
            {
                return (ITokenNode) FindChildByRole(IS_KEYWORD);
            }
        }

        /// <summary>
        /// The type-usage child after Is; it is either a predefined or a user type usage, per
        /// CHILD_ROLE_0.
        /// </summary>
        public ITypeUsageNode Type
        {
            get
            {
                return (ITypeUsageNode) FindChildByRole(VB_TYPE_USAGE);
            }
        }

        /// <summary>
        /// The leading "TypeOf" token child.
        /// </summary>
        public ITokenNode TypeOfKeyword
        {
            get
            {
                return (ITokenNode) FindChildByRole(TYPEOF_KEYWORD);
            }
        }

	#endregion
        #region ITypeOfIsExpression methods

        /// <summary>
        /// Returns the element that the modification call puts into the tree, or null when nothing
        /// is added or replaced. If the next child after TypeOf is an operand, the method replaces
        /// it, or deletes it when param is null. If there is no next child, it appends param. If
        /// the next child is of any other type, it inserts param before that child.
        /// </summary>
        public virtual IExpression SetExpression(IExpression param)
        {
            // The using block disposes the cookie on every early return as well as after the edit,
            // so no path leaves the lock held.
            using (WriteLockCookie.Create(IsPhysical()))
            {
                // anchor tracks the last child matched; starting from null, the next call yields
                // the first child the filter keeps.
                TreeElement anchor = null;
                TreeElement firstChild = GetNextFilteredChild(anchor);
                // marker is set only by an add or replace, so a deletion, a null param with
                // nothing to remove, or a node not starting with TypeOf all return null.
                TreeElement marker = null;
                firstChild = GetNextFilteredChild(anchor);
                // A node with no filtered children has no TypeOf to anchor on and is left
                // unchanged.
                if (firstChild == null)
                {
                    return (IExpression)marker;
                }
                // The walk requires the first child to be the TypeOf keyword; otherwise the tree
                // is left untouched.
                if (firstChild.type == TokenType.TYPEOF_KEYWORD)
                {
                    anchor = firstChild;
                }
                else
                {
                    return (IExpression)marker;
                }
                // The child right after TypeOf decides whether to replace, delete or insert.
                firstChild = GetNextFilteredChild(anchor);
                if (firstChild == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    // Example: children "TypeOf" only, param x, gives "TypeOf x", and the added
                    // element is returned.
                    marker = anchor = (TreeElement)ModificationUtil.AddChildAfter(this, anchor, param);
                }
                else
                {
                    // An operand is already present when this child's type is one of the thirty
                    // operand types.
                    if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
                    {
                        if (param != null)
                        {
                            // Replacing keeps the operand's place between TypeOf and Is.
                            marker = anchor = (TreeElement)ModificationUtil.ReplaceChild(firstChild, param);
                            
                        }
                        else
                        {
                            // The deletion path leaves marker null, so the caller gets null after
                            // removing the operand.
                            anchor = GetNextFilteredChild(firstChild);
                            ModificationUtil.DeleteChild(firstChild);
                            
                        }
                    }
                    else
                    {
                        // The operand is missing and some other child follows, for example in
                        // "TypeOf Is String": a null param then means there is nothing to do.
                        if (param == null)
                        {
                            return null;
                        }
                        // Inserting before the Is keyword turns "TypeOf Is String" into "TypeOf x
                        // Is String".
                        marker = (TreeElement)ModificationUtil.AddChildBefore(firstChild, param);
                        anchor = firstChild;
                        
                    }
                }
                return (IExpression)marker;
            }
        }

        /// <summary>
        /// Same walk and outcomes as SetExpression, typed for IExpressionNode; both edit the same
        /// operand child, so a change to matching in one belongs in the other too.
        /// </summary>
        public virtual IExpressionNode SetExpressionNode(IExpressionNode param)
        {
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchor = null;
                TreeElement firstChild = GetNextFilteredChild(anchor);
                TreeElement marker = null;
                firstChild = GetNextFilteredChild(anchor);
                if (firstChild == null)
                {
                    return (IExpressionNode)marker;
                }
                if (firstChild.type == TokenType.TYPEOF_KEYWORD)
                {
                    anchor = firstChild;
                }
                else
                {
                    return (IExpressionNode)marker;
                }
                firstChild = GetNextFilteredChild(anchor);
                if (firstChild == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    marker = anchor = (TreeElement)ModificationUtil.AddChildAfter(this, anchor, param);
                }
                else
                {
                    if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
                    {
                        if (param != null)
                        {
                            marker = anchor = (TreeElement)ModificationUtil.ReplaceChild(firstChild, param);
                            
                        }
                        else
                        {
                            anchor = GetNextFilteredChild(firstChild);
                            ModificationUtil.DeleteChild(firstChild);
                            
                        }
                    }
                    else
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        marker = (TreeElement)ModificationUtil.AddChildBefore(firstChild, param);
                        anchor = firstChild;
                        
                    }
                }
                return (IExpressionNode)marker;
            }
        }

        /// <summary>
        /// Walks further than the expression setters. TypeOf, an operand and Is must all be present
        /// in that order before the type slot is reached. If any of them is missing or of the wrong
        /// type, the method returns null and changes nothing. For example, "TypeOf Is" without an
        /// operand never receives a type.
        /// </summary>
        public virtual ITypeUsageNode SetType(ITypeUsageNode param)
        {
            using (WriteLockCookie.Create(IsPhysical()))
            {
                TreeElement anchor = null;
                TreeElement firstChild = GetNextFilteredChild(anchor);
                TreeElement marker = null;
                firstChild = GetNextFilteredChild(anchor);
                if (firstChild == null)
                {
                    return (ITypeUsageNode)marker;
                }
                if (firstChild.type == TokenType.TYPEOF_KEYWORD)
                {
                    anchor = firstChild;
                }
                else
                {
                    return (ITypeUsageNode)marker;
                }
                firstChild = GetNextFilteredChild(anchor);
                // With nothing after TypeOf there is no operand, and the type slot is never
                // reached.
                if (firstChild == null)
                {
                    return (ITypeUsageNode)marker;
                }
                // Same thirty operand types as CHILD_ROLE_1; the operand is only passed over here,
                // not edited.
                if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
                {
                    anchor = firstChild;
                }
                else
                {
                    return (ITypeUsageNode)marker;
                }
                firstChild = GetNextFilteredChild(anchor);
                if (firstChild == null)
                {
                    return (ITypeUsageNode)marker;
                }
                // The Is keyword must come directly after the operand among filtered children.
                if (firstChild.type == TokenType.IS_KEYWORD)
                {
                    anchor = firstChild;
                }
                else
                {
                    return (ITypeUsageNode)marker;
                }
                firstChild = GetNextFilteredChild(anchor);
                // Example: "TypeOf x Is" with param String appends the type after Is and returns
                // it.
                if (firstChild == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    marker = anchor = (TreeElement)ModificationUtil.AddChildAfter(this, anchor, param);
                }
                else
                {
                    // An existing type usage is recognised by the same two types as CHILD_ROLE_0,
                    // then replaced, or deleted when param is null (returning null).
                    if (firstChild.type == ElementType.USER_TYPE_USAGE || firstChild.type == ElementType.PREDEFINED_TYPE_USAGE)
                    {
                        if (param != null)
                        {
                            marker = anchor = (TreeElement)ModificationUtil.ReplaceChild(firstChild, param);
                            
                        }
                        else
                        {
                            anchor = GetNextFilteredChild(firstChild);
                            ModificationUtil.DeleteChild(firstChild);
                            
                        }
                    }
                    else
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        // Another kind of child follows Is, so the type goes in front of it and
                        // that child stays after the new type.
                        marker = (TreeElement)ModificationUtil.AddChildBefore(firstChild, param);
                        anchor = firstChild;
                        
                    }
                }
                return (ITypeUsageNode)marker;
            }
        }

        #endregion
        #region ToString

        /// <summary>
        /// Every instance returns this same fixed text rather than its source text.
        /// </summary>
        public override string ToString() {
            return "ITypeOfIsExpression";
        }
        #endregion
    }
}
