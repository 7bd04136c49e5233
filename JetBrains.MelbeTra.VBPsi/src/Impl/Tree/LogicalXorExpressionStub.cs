/*
 * Represents a Visual Basic Xor expression in the syntax tree as a node whose filtered children
 * should be, in order, a left operand, the Xor keyword token and a right operand. GetChildRole
 * finds which of these three slots a child fills by walking the children from the start and
 * checking each one's element type, and gives the slots the role numbers 23, 24 and 25. The
 * getters look children up by those role numbers. The four setters walk the same sequence to the
 * slot they change, then insert, replace or delete a child through ModificationUtil inside a
 * WriteLockCookie scope. The two Accept overloads send the node to the Xor-specific method of
 * either visitor kind.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    /// <summary>
    /// Tree node for a binary Xor expression that implements both the tree-node interface and the
    /// expression interface, so the same object serves callers of either API; every operand check
    /// below accepts the same thirty expression element kinds.
    /// </summary>
    internal class LogicalXorExpressionStub : VBBinaryExpressionBase, ILogicalXorExpressionNode, ILogicalXorExpression
    {
        /// <summary>
        /// Role number for the left operand. GetChildRole, the getters and the setters use the
        /// literal 23 instead of this constant, so changing it means changing those literals as
        /// well.
        /// </summary>
        public const short VB_OP1 = 23;
        /// <summary>
        /// Role number for the Xor keyword token, written as the literal 24 in GetChildRole and
        /// OpSign, so the constant and those literals must stay equal.
        /// </summary>
        public const short VB_OP_SIGN = 24;
        /// <summary>
        /// Role number for the right operand, matching the literal 25 used in GetChildRole,
        /// RightExpr and RightExprNode.
        /// </summary>
        public const short VB_OP2 = 25;
        /// <summary>
        /// Passes the LOGICAL_XOR_EXPRESSION element type to the base class. That kind is also in
        /// the operand lists below, so one Xor node can be the left or right operand of another.
        /// </summary>
        internal LogicalXorExpressionStub() : base( ElementType.LOGICAL_XOR_EXPRESSION) {
        }

        /// <summary>
        /// Double dispatch for element-level visitors: the Xor-specific visit method receives this
        /// node, so the visitor learns its concrete kind without a type test.
        /// </summary>
        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitLogicalXorExpression(this);
        }

        /// <summary>
        /// Same dispatch for tree-node visitors, which have their own Xor visit method; C# overload
        /// resolution picks one of the two Accept overloads from the static type of the visitor
        /// argument.
        /// </summary>
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitLogicalXorExpressionNode(this);
        }

        /// <summary>
        /// Returns 23, 24 or 25 for a child in the left, operator or right slot, and 0 for a child
        /// that fits none of them. The slots are found by walking the filtered children from the
        /// first: an operand kind, then the Xor keyword, then an operand kind again. The first
        /// mismatch or the end of the children ends the walk with 0. Example for a Xor b: asking
        /// about b passes a as the left operand and the keyword as the operator, then matches b in
        /// the third step, so the result is 25.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            // Any Xor keyword child gets the operator role at once, before the parent check and
            // the positional walk, so its role does not depend on its position or on whether the
            // operands are valid.
            if (child.type == TokenType.XOR_KEYWORD)
            {
                return 24;
            }
            // Passing null starts the walk at the first filtered child; a node with no children
            // gives every child 0.
            TreeElement treeElement = GetNextFilteredChild((TreeElement)null);
            if (treeElement == null)
            {
                return 0;
            }

            // A child whose parent is another node gets 0 and is never matched against this node's
            // slots.
            if (child.parent != this)
            {
                return 0;
            }

            // First slot: the first filtered child must be one of the listed expression kinds.
            // Anything else gives 0 for the child asked about, because the later slots cannot be
            // placed without a left operand.
            if (treeElement.type == ElementType.ADDITIVE_EXPRESSION
                || treeElement.type == ElementType.ADDRESS_OF_EXPRESSION
                || treeElement.type == ElementType.ARRAY_CREATION_EXPRESSION
                || treeElement.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
                || treeElement.type == ElementType.CAST_EXPRESSION
                || treeElement.type == ElementType.CONCATENATION_EXPRESSION
                || treeElement.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
                || treeElement.type == ElementType.EXPONENTIATION_EXPRESSION
                || treeElement.type == ElementType.GET_TYPE_EXPRESSION
                || treeElement.type == ElementType.INDEX_EXPRESSION
                || treeElement.type == ElementType.INSTANCE_EXPRESSION
                || treeElement.type == ElementType.INTEGER_DIVISION_EXPRESSION
                || treeElement.type == ElementType.IS_EXPRESSION
                || treeElement.type == ElementType.IS_NOT_EXPRESSION
                || treeElement.type == ElementType.LIKE_EXPRESSION
                || treeElement.type == ElementType.LITERAL_EXPRESSION
                || treeElement.type == ElementType.LOGICAL_AND_EXPRESSION
                || treeElement.type == ElementType.LOGICAL_NOT_EXPRESSION
                || treeElement.type == ElementType.LOGICAL_OR_EXPRESSION
                || treeElement.type == ElementType.LOGICAL_XOR_EXPRESSION
                || treeElement.type == ElementType.MODULUS_EXPRESSION
                || treeElement.type == ElementType.MULTIPLICATIVE_EXPRESSION
                || treeElement.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
                || treeElement.type == ElementType.OBJECT_CREATION_EXPRESSION
                || treeElement.type == ElementType.PARENTHESIZED_EXPRESSION
                || treeElement.type == ElementType.REFERENCE_EXPRESSION
                || treeElement.type == ElementType.RELATIONAL_EXPRESSION
                || treeElement.type == ElementType.SHIFT_EXPRESSION
                || treeElement.type == ElementType.TYPE_OF_IS_EXPRESSION
                || treeElement.type == ElementType.UNARY_NEGATION_EXPRESSION)
            {
                // The comparison is by reference, so only the node that actually sits in the first
                // slot gets the left role 23.
                if (treeElement == child)
                {
                    return 23;
                }
                // Move to the next filtered child. If the left operand is the last child, the
                // operator slot is empty and the asked child cannot be placed, so the result is 0.
                treeElement = GetNextFilteredChild(treeElement);
                if (treeElement == null)
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }

            // Second slot must be the Xor keyword token; a missing or different token means there
            // is no valid right slot and the result is 0.
            if (treeElement.type == TokenType.XOR_KEYWORD)
            {
                if (treeElement == child)
                {
                    return 24;
                }
                // Step past the keyword; if it is the last child, the right operand is missing and
                // there is nothing left to match.
                treeElement = GetNextFilteredChild(treeElement);
                if (treeElement == null)
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }

            // Third slot accepts the same operand kinds as the first, so the right side may also
            // be another Xor node or any other listed expression.
            if (treeElement.type == ElementType.ADDITIVE_EXPRESSION
                || treeElement.type == ElementType.ADDRESS_OF_EXPRESSION
                || treeElement.type == ElementType.ARRAY_CREATION_EXPRESSION
                || treeElement.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
                || treeElement.type == ElementType.CAST_EXPRESSION
                || treeElement.type == ElementType.CONCATENATION_EXPRESSION
                || treeElement.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
                || treeElement.type == ElementType.EXPONENTIATION_EXPRESSION
                || treeElement.type == ElementType.GET_TYPE_EXPRESSION
                || treeElement.type == ElementType.INDEX_EXPRESSION
                || treeElement.type == ElementType.INSTANCE_EXPRESSION
                || treeElement.type == ElementType.INTEGER_DIVISION_EXPRESSION
                || treeElement.type == ElementType.IS_EXPRESSION
                || treeElement.type == ElementType.IS_NOT_EXPRESSION
                || treeElement.type == ElementType.LIKE_EXPRESSION
                || treeElement.type == ElementType.LITERAL_EXPRESSION
                || treeElement.type == ElementType.LOGICAL_AND_EXPRESSION
                || treeElement.type == ElementType.LOGICAL_NOT_EXPRESSION
                || treeElement.type == ElementType.LOGICAL_OR_EXPRESSION
                || treeElement.type == ElementType.LOGICAL_XOR_EXPRESSION
                || treeElement.type == ElementType.MODULUS_EXPRESSION
                || treeElement.type == ElementType.MULTIPLICATIVE_EXPRESSION
                || treeElement.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
                || treeElement.type == ElementType.OBJECT_CREATION_EXPRESSION
                || treeElement.type == ElementType.PARENTHESIZED_EXPRESSION
                || treeElement.type == ElementType.REFERENCE_EXPRESSION
                || treeElement.type == ElementType.RELATIONAL_EXPRESSION
                || treeElement.type == ElementType.SHIFT_EXPRESSION
                || treeElement.type == ElementType.TYPE_OF_IS_EXPRESSION
                || treeElement.type == ElementType.UNARY_NEGATION_EXPRESSION)
            {
                // A reference match on the right operand gives role 25. A child past this slot
                // gets no role, and the method returns 0 whether or not another child follows.
                if (treeElement == child)
                {
                    return 25;
                }
                treeElement = GetNextFilteredChild(treeElement);
                if (treeElement == null)
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Left operand: the child FindChildByRole returns for role 23, the number GetChildRole
        /// gives the left slot. A null result stays null through the cast, but a child that does
        /// not implement IExpression makes the cast throw InvalidCastException.
        /// </summary>
        public IExpression LeftExpr
        {
            get
            {
                return (IExpression)this.FindChildByRole(23);
            }
        }

        /// <summary>
        /// Same role 23 lookup as LeftExpr, typed as the node interface instead of the expression
        /// interface.
        /// </summary>
        public IExpressionNode LeftExprNode
        {
            get
            {
                return (IExpressionNode)this.FindChildByRole(23);
            }
        }

        /// <summary>
        /// The operator token under role 24; the cast to ITokenNode is the only type check made.
        /// </summary>
        public ITokenNode OpSign
        {
            get
            {
                return (ITokenNode)this.FindChildByRole(24);
            }
        }

        /// <summary>
        /// Right operand under role 25, the third slot; a null lookup result stays null through the
        /// cast.
        /// </summary>
        public IExpression RightExpr
        {
            get
            {
                return (IExpression)this.FindChildByRole(25);
            }
        }

        /// <summary>
        /// Node-interface counterpart of RightExpr, using the same role 25 lookup and the same cast
        /// rules.
        /// </summary>
        public IExpressionNode RightExprNode
        {
            get
            {
                return (IExpressionNode)this.FindChildByRole(25);
            }
        }

        /// <summary>
        /// Replaces, removes or inserts the left operand and returns the node that now fills the
        /// slot, or null when param is null. The first filtered child decides the case. With no
        /// children, param is added as the only child. With an operand kind there, param replaces
        /// it, or a null param deletes it. With any other child there, such as the keyword of a
        /// node whose left side is missing, param is inserted before it. The result is what
        /// ModificationUtil returns, not param itself, so callers should keep working with the
        /// returned node.
        /// </summary>
        public virtual IExpression SetLeftExpr(IExpression param)
        {
            // The cookie from WriteLockCookie.Create is created according to IsPhysical(), and the
            // using block disposes it on every return path, including the early null returns.
            using (WriteLockCookie.Create(this.IsPhysical()))
            {
                TreeElement oldChild1 = (TreeElement)null;
                // Both lookups start from null, so treeElement is the first filtered child, which
                // is where the left slot always sits.
                TreeElement treeElement = GetNextFilteredChild(oldChild1);
                TreeElement newChild1 = (TreeElement)null;
                treeElement = GetNextFilteredChild(oldChild1);
                if (treeElement == null)
                {
                    if (param == null)
                        return (IExpression)null;
                    // With no children at all, param is added with the still-null oldChild1 as the
                    // anchor, and the added node is returned.
                    newChild1 = oldChild1 = (TreeElement)ModificationUtil.AddChildAfter((ITreeNode)this, (ITreeNode)oldChild1, (ITreeNode)param);
                }
                else if (treeElement.type == ElementType.OBJECT_CREATION_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_XOR_EXPRESSION
                      || treeElement.type == ElementType.UNARY_NEGATION_EXPRESSION
                      || treeElement.type == ElementType.INDEX_EXPRESSION
                      || treeElement.type == ElementType.CONCATENATION_EXPRESSION
                      || treeElement.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
                      || treeElement.type == ElementType.IS_EXPRESSION
                      || treeElement.type == ElementType.INTEGER_DIVISION_EXPRESSION
                      || treeElement.type == ElementType.PARENTHESIZED_EXPRESSION
                      || treeElement.type == ElementType.MODULUS_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_OR_EXPRESSION
                      || treeElement.type == ElementType.IS_NOT_EXPRESSION
                      || treeElement.type == ElementType.ADDRESS_OF_EXPRESSION
                      || treeElement.type == ElementType.RELATIONAL_EXPRESSION
                      || treeElement.type == ElementType.MULTIPLICATIVE_EXPRESSION
                      || treeElement.type == ElementType.EXPONENTIATION_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_NOT_EXPRESSION
                      || treeElement.type == ElementType.REFERENCE_EXPRESSION
                      || treeElement.type == ElementType.TYPE_OF_IS_EXPRESSION
                      || treeElement.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
                      || treeElement.type == ElementType.CAST_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_AND_EXPRESSION
                      || treeElement.type == ElementType.GET_TYPE_EXPRESSION
                      || treeElement.type == ElementType.SHIFT_EXPRESSION
                      || treeElement.type == ElementType.INSTANCE_EXPRESSION
                      || treeElement.type == ElementType.ARRAY_CREATION_EXPRESSION
                      || treeElement.type == ElementType.LITERAL_EXPRESSION
                      || treeElement.type == ElementType.ADDITIVE_EXPRESSION
                      || treeElement.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
                      || treeElement.type == ElementType.LIKE_EXPRESSION)
                {
                    // There is an existing operand: a non-null param takes its place through
                    // ReplaceChild, and a null param deletes it, leaving newChild1 null so the
                    // method returns null.
                    if (param != null)
                        newChild1 = oldChild1 = (TreeElement)ModificationUtil.ReplaceChild((ITreeNode)treeElement, (ITreeNode)param);
                    else
                    {
                        oldChild1 = GetNextFilteredChild(treeElement);
                        ModificationUtil.DeleteChild((ITreeNode)treeElement);
                    }
                }
                else
                {
                    // The first child is not an operand, so the left slot is empty; a null param
                    // then leaves the tree unchanged and returns null.
                    if (param == null)
                        return (IExpression)null;
                    // Inserting before that child puts the new operand first, ahead of the
                    // keyword; for example, children Xor, b become a, Xor, b when a is set.
                    newChild1 = (TreeElement)ModificationUtil.AddChildBefore((ITreeNode)treeElement, (ITreeNode)param);
                    oldChild1 = treeElement;
                }
                // Null after a deletion or when nothing was added; otherwise the node now in the
                // left slot.
                return (IExpression)newChild1;
            }
        }

        /// <summary>
        /// Same three-way edit as SetLeftExpr, taking and returning the node interface instead of
        /// the expression interface, so a change to one should be made in the other as well.
        /// </summary>
        public virtual IExpressionNode SetLeftExprNode(IExpressionNode param)
        {
            using (WriteLockCookie.Create(this.IsPhysical()))
            {
                TreeElement oldChild1 = (TreeElement)null;
                TreeElement treeElement = GetNextFilteredChild(oldChild1);
                TreeElement newChild1 = (TreeElement)null;
                treeElement = GetNextFilteredChild(oldChild1);
                if (treeElement == null)
                {
                    if (param == null)
                        return (IExpressionNode)null;
                    newChild1 = oldChild1 = (TreeElement)ModificationUtil.AddChildAfter((ITreeNode)this, (ITreeNode)oldChild1, (ITreeNode)param);
                }
                else if (treeElement.type == ElementType.OBJECT_CREATION_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_XOR_EXPRESSION
                      || treeElement.type == ElementType.UNARY_NEGATION_EXPRESSION
                      || treeElement.type == ElementType.INDEX_EXPRESSION
                      || treeElement.type == ElementType.CONCATENATION_EXPRESSION
                      || treeElement.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
                      || treeElement.type == ElementType.IS_EXPRESSION
                      || treeElement.type == ElementType.INTEGER_DIVISION_EXPRESSION
                      || treeElement.type == ElementType.PARENTHESIZED_EXPRESSION
                      || treeElement.type == ElementType.MODULUS_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_OR_EXPRESSION
                      || treeElement.type == ElementType.IS_NOT_EXPRESSION
                      || treeElement.type == ElementType.ADDRESS_OF_EXPRESSION
                      || treeElement.type == ElementType.RELATIONAL_EXPRESSION
                      || treeElement.type == ElementType.MULTIPLICATIVE_EXPRESSION
                      || treeElement.type == ElementType.EXPONENTIATION_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_NOT_EXPRESSION
                      || treeElement.type == ElementType.REFERENCE_EXPRESSION
                      || treeElement.type == ElementType.TYPE_OF_IS_EXPRESSION
                      || treeElement.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
                      || treeElement.type == ElementType.CAST_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_AND_EXPRESSION
                      || treeElement.type == ElementType.GET_TYPE_EXPRESSION
                      || treeElement.type == ElementType.SHIFT_EXPRESSION
                      || treeElement.type == ElementType.INSTANCE_EXPRESSION
                      || treeElement.type == ElementType.ARRAY_CREATION_EXPRESSION
                      || treeElement.type == ElementType.LITERAL_EXPRESSION
                      || treeElement.type == ElementType.ADDITIVE_EXPRESSION
                      || treeElement.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
                      || treeElement.type == ElementType.LIKE_EXPRESSION)
                {
                    if (param != null)
                        newChild1 = oldChild1 = (TreeElement)ModificationUtil.ReplaceChild((ITreeNode)treeElement, (ITreeNode)param);
                    else
                    {
                        oldChild1 = GetNextFilteredChild(treeElement);
                        ModificationUtil.DeleteChild((ITreeNode)treeElement);
                    }
                }
                else
                {
                    if (param == null)
                        return (IExpressionNode)null;
                    newChild1 = (TreeElement)ModificationUtil.AddChildBefore((ITreeNode)treeElement, (ITreeNode)param);
                    oldChild1 = treeElement;
                }
                return (IExpressionNode)newChild1;
            }
        }

        /// <summary>
        /// Sets, removes or inserts the right operand, but only after walking past a valid left
        /// operand and the Xor keyword. If the first child is missing or not an operand, or the
        /// second is missing or not the keyword, it returns null without changing the tree, even
        /// for a non-null param. Example: for children a, Xor, setting b finds no third child and
        /// adds b after the keyword; for a alone, nothing changes and null is returned.
        /// </summary>
        public virtual IExpression SetRightExpr(IExpression param)
        {
            using (WriteLockCookie.Create(this.IsPhysical()))
            {
                TreeElement oldChild1 = (TreeElement)null;
                TreeElement treeElement = GetNextFilteredChild(oldChild1);
                TreeElement newChild1 = (TreeElement)null;
                treeElement = GetNextFilteredChild(oldChild1);
                // No children: there is no left operand or keyword to anchor a right operand to,
                // so null is returned with no edit.
                if (treeElement == null)
                    return (IExpression)newChild1;
                // The first child must be a left operand of one of the listed kinds before the
                // walk can continue.
                if (treeElement.type == ElementType.OBJECT_CREATION_EXPRESSION
                    || treeElement.type == ElementType.LOGICAL_XOR_EXPRESSION
                    || treeElement.type == ElementType.UNARY_NEGATION_EXPRESSION
                    || treeElement.type == ElementType.INDEX_EXPRESSION
                    || treeElement.type == ElementType.CONCATENATION_EXPRESSION
                    || treeElement.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
                    || treeElement.type == ElementType.IS_EXPRESSION
                    || treeElement.type == ElementType.INTEGER_DIVISION_EXPRESSION
                    || treeElement.type == ElementType.PARENTHESIZED_EXPRESSION
                    || treeElement.type == ElementType.MODULUS_EXPRESSION
                    || treeElement.type == ElementType.LOGICAL_OR_EXPRESSION
                    || treeElement.type == ElementType.IS_NOT_EXPRESSION
                    || treeElement.type == ElementType.ADDRESS_OF_EXPRESSION
                    || treeElement.type == ElementType.RELATIONAL_EXPRESSION
                    || treeElement.type == ElementType.MULTIPLICATIVE_EXPRESSION
                    || treeElement.type == ElementType.EXPONENTIATION_EXPRESSION
                    || treeElement.type == ElementType.LOGICAL_NOT_EXPRESSION
                    || treeElement.type == ElementType.REFERENCE_EXPRESSION
                    || treeElement.type == ElementType.TYPE_OF_IS_EXPRESSION
                    || treeElement.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
                    || treeElement.type == ElementType.CAST_EXPRESSION
                    || treeElement.type == ElementType.LOGICAL_AND_EXPRESSION
                    || treeElement.type == ElementType.GET_TYPE_EXPRESSION
                    || treeElement.type == ElementType.SHIFT_EXPRESSION
                    || treeElement.type == ElementType.INSTANCE_EXPRESSION
                    || treeElement.type == ElementType.ARRAY_CREATION_EXPRESSION
                    || treeElement.type == ElementType.LITERAL_EXPRESSION
                    || treeElement.type == ElementType.ADDITIVE_EXPRESSION
                    || treeElement.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
                    || treeElement.type == ElementType.LIKE_EXPRESSION)
                {
                    // oldChild1 tracks the last node walked, so the next lookup starts after it.
                    oldChild1 = treeElement;
                }
                else
                {
                    return (IExpression)newChild1;
                }
                // The second child must exist and be the Xor keyword; otherwise the right slot has
                // no valid position and null is returned.
                treeElement = GetNextFilteredChild(oldChild1);
                if (treeElement == null)
                    return (IExpression)newChild1;
                if (treeElement.type == TokenType.XOR_KEYWORD)
                {
                    oldChild1 = treeElement;
                }
                else
                {
                    return (IExpression)newChild1;
                }
                // Third slot, after the keyword: the same three cases as in SetLeftExpr, now
                // anchored on the keyword instead of the start of the node.
                treeElement = GetNextFilteredChild(oldChild1);
                if (treeElement == null)
                {
                    if (param == null)
                        return (IExpression)null;
                    // The right side is missing: param is added right after the keyword, which
                    // oldChild1 now holds, and the added node is returned.
                    newChild1 = oldChild1 = (TreeElement)ModificationUtil.AddChildAfter((ITreeNode)this, (ITreeNode)oldChild1, (ITreeNode)param);
                }
                else if (treeElement.type == ElementType.OBJECT_CREATION_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_XOR_EXPRESSION
                      || treeElement.type == ElementType.UNARY_NEGATION_EXPRESSION
                      || treeElement.type == ElementType.INDEX_EXPRESSION
                      || treeElement.type == ElementType.CONCATENATION_EXPRESSION
                      || treeElement.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
                      || treeElement.type == ElementType.IS_EXPRESSION
                      || treeElement.type == ElementType.INTEGER_DIVISION_EXPRESSION
                      || treeElement.type == ElementType.PARENTHESIZED_EXPRESSION
                      || treeElement.type == ElementType.MODULUS_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_OR_EXPRESSION
                      || treeElement.type == ElementType.IS_NOT_EXPRESSION
                      || treeElement.type == ElementType.ADDRESS_OF_EXPRESSION
                      || treeElement.type == ElementType.RELATIONAL_EXPRESSION
                      || treeElement.type == ElementType.MULTIPLICATIVE_EXPRESSION
                      || treeElement.type == ElementType.EXPONENTIATION_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_NOT_EXPRESSION
                      || treeElement.type == ElementType.REFERENCE_EXPRESSION
                      || treeElement.type == ElementType.TYPE_OF_IS_EXPRESSION
                      || treeElement.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
                      || treeElement.type == ElementType.CAST_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_AND_EXPRESSION
                      || treeElement.type == ElementType.GET_TYPE_EXPRESSION
                      || treeElement.type == ElementType.SHIFT_EXPRESSION
                      || treeElement.type == ElementType.INSTANCE_EXPRESSION
                      || treeElement.type == ElementType.ARRAY_CREATION_EXPRESSION
                      || treeElement.type == ElementType.LITERAL_EXPRESSION
                      || treeElement.type == ElementType.ADDITIVE_EXPRESSION
                      || treeElement.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
                      || treeElement.type == ElementType.LIKE_EXPRESSION)
                {
                    // An existing right operand is replaced by param, or deleted when param is
                    // null, in which case null is returned.
                    if (param != null)
                        newChild1 = oldChild1 = (TreeElement)ModificationUtil.ReplaceChild((ITreeNode)treeElement, (ITreeNode)param);
                    else
                    {
                        oldChild1 = GetNextFilteredChild(treeElement);
                        ModificationUtil.DeleteChild((ITreeNode)treeElement);
                    }
                }
                else
                {
                    // A non-operand child follows the keyword, so the right slot is empty; param
                    // is inserted before that child so it sits directly after the keyword.
                    if (param == null)
                        return (IExpression)null;
                    newChild1 = (TreeElement)ModificationUtil.AddChildBefore((ITreeNode)treeElement, (ITreeNode)param);
                    oldChild1 = treeElement;
                }
                // The returned node is ModificationUtil's result, or null after a deletion, as in
                // SetLeftExpr.
                return (IExpression)newChild1;
            }
        }

        /// <summary>
        /// Node-interface twin of SetRightExpr with the same preconditions: a left operand and the
        /// keyword must already be present, or null is returned and the tree is unchanged.
        /// </summary>
        public virtual IExpressionNode SetRightExprNode(IExpressionNode param)
        {
            using (WriteLockCookie.Create(this.IsPhysical()))
            {
                TreeElement oldChild1 = (TreeElement)null;
                TreeElement treeElement = GetNextFilteredChild(oldChild1);
                TreeElement newChild1 = (TreeElement)null;
                treeElement = GetNextFilteredChild(oldChild1);
                // Without a first child there is nothing to walk, so the method ends here with
                // null.
                if (treeElement == null)
                    return (IExpressionNode)newChild1;
                if (treeElement.type == ElementType.OBJECT_CREATION_EXPRESSION
                    || treeElement.type == ElementType.LOGICAL_XOR_EXPRESSION
                    || treeElement.type == ElementType.UNARY_NEGATION_EXPRESSION
                    || treeElement.type == ElementType.INDEX_EXPRESSION
                    || treeElement.type == ElementType.CONCATENATION_EXPRESSION
                    || treeElement.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
                    || treeElement.type == ElementType.IS_EXPRESSION
                    || treeElement.type == ElementType.INTEGER_DIVISION_EXPRESSION
                    || treeElement.type == ElementType.PARENTHESIZED_EXPRESSION
                    || treeElement.type == ElementType.MODULUS_EXPRESSION
                    || treeElement.type == ElementType.LOGICAL_OR_EXPRESSION
                    || treeElement.type == ElementType.IS_NOT_EXPRESSION
                    || treeElement.type == ElementType.ADDRESS_OF_EXPRESSION
                    || treeElement.type == ElementType.RELATIONAL_EXPRESSION
                    || treeElement.type == ElementType.MULTIPLICATIVE_EXPRESSION
                    || treeElement.type == ElementType.EXPONENTIATION_EXPRESSION
                    || treeElement.type == ElementType.LOGICAL_NOT_EXPRESSION
                    || treeElement.type == ElementType.REFERENCE_EXPRESSION
                    || treeElement.type == ElementType.TYPE_OF_IS_EXPRESSION
                    || treeElement.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
                    || treeElement.type == ElementType.CAST_EXPRESSION
                    || treeElement.type == ElementType.LOGICAL_AND_EXPRESSION
                    || treeElement.type == ElementType.GET_TYPE_EXPRESSION
                    || treeElement.type == ElementType.SHIFT_EXPRESSION
                    || treeElement.type == ElementType.INSTANCE_EXPRESSION
                    || treeElement.type == ElementType.ARRAY_CREATION_EXPRESSION
                    || treeElement.type == ElementType.LITERAL_EXPRESSION
                    || treeElement.type == ElementType.ADDITIVE_EXPRESSION
                    || treeElement.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
                    || treeElement.type == ElementType.LIKE_EXPRESSION)
                {
                    oldChild1 = treeElement;
                }
                else
                {
                    return (IExpressionNode)newChild1;
                }
                treeElement = GetNextFilteredChild(oldChild1);
                if (treeElement == null)
                    return (IExpressionNode)newChild1;
                if (treeElement.type == TokenType.XOR_KEYWORD)
                {
                    oldChild1 = treeElement;
                }
                else
                {
                    return (IExpressionNode)newChild1;
                }
                // Edits the third slot exactly as SetRightExpr does: add after the keyword,
                // replace or delete an operand, or insert before another child.
                treeElement = GetNextFilteredChild(oldChild1);
                if (treeElement == null)
                {
                    if (param == null)
                        return (IExpressionNode)null;
                    newChild1 = oldChild1 = (TreeElement)ModificationUtil.AddChildAfter((ITreeNode)this, (ITreeNode)oldChild1, (ITreeNode)param);
                }
                else if (treeElement.type == ElementType.OBJECT_CREATION_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_XOR_EXPRESSION
                      || treeElement.type == ElementType.UNARY_NEGATION_EXPRESSION
                      || treeElement.type == ElementType.INDEX_EXPRESSION
                      || treeElement.type == ElementType.CONCATENATION_EXPRESSION
                      || treeElement.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
                      || treeElement.type == ElementType.IS_EXPRESSION
                      || treeElement.type == ElementType.INTEGER_DIVISION_EXPRESSION
                      || treeElement.type == ElementType.PARENTHESIZED_EXPRESSION
                      || treeElement.type == ElementType.MODULUS_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_OR_EXPRESSION
                      || treeElement.type == ElementType.IS_NOT_EXPRESSION
                      || treeElement.type == ElementType.ADDRESS_OF_EXPRESSION
                      || treeElement.type == ElementType.RELATIONAL_EXPRESSION
                      || treeElement.type == ElementType.MULTIPLICATIVE_EXPRESSION
                      || treeElement.type == ElementType.EXPONENTIATION_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_NOT_EXPRESSION
                      || treeElement.type == ElementType.REFERENCE_EXPRESSION
                      || treeElement.type == ElementType.TYPE_OF_IS_EXPRESSION
                      || treeElement.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
                      || treeElement.type == ElementType.CAST_EXPRESSION
                      || treeElement.type == ElementType.LOGICAL_AND_EXPRESSION
                      || treeElement.type == ElementType.GET_TYPE_EXPRESSION
                      || treeElement.type == ElementType.SHIFT_EXPRESSION
                      || treeElement.type == ElementType.INSTANCE_EXPRESSION
                      || treeElement.type == ElementType.ARRAY_CREATION_EXPRESSION
                      || treeElement.type == ElementType.LITERAL_EXPRESSION
                      || treeElement.type == ElementType.ADDITIVE_EXPRESSION
                      || treeElement.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
                      || treeElement.type == ElementType.LIKE_EXPRESSION)
                {
                    // Replacement returns the new node from ModificationUtil; deleting with a null
                    // param returns null.
                    if (param != null)
                        newChild1 = oldChild1 = (TreeElement)ModificationUtil.ReplaceChild((ITreeNode)treeElement, (ITreeNode)param);
                    else
                    {
                        oldChild1 = GetNextFilteredChild(treeElement);
                        ModificationUtil.DeleteChild((ITreeNode)treeElement);
                    }
                }
                else
                {
                    // An empty right slot with a null param is left empty and returns null.
                    if (param == null)
                        return (IExpressionNode)null;
                    newChild1 = (TreeElement)ModificationUtil.AddChildBefore((ITreeNode)treeElement, (ITreeNode)param);
                    oldChild1 = treeElement;
                }
                return (IExpressionNode)newChild1;
            }
        }

        /// <summary>
        /// Returns a fixed interface name, not the expression's source text, so every Xor node
        /// prints the same string.
        /// </summary>
        public override string ToString()
        {
            return "ILogicalXorExpression";
        }
    }
}
