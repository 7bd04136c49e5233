/*
 * Implements the syntax tree node for a VB Or/OrElse binary expression, whose filtered children
 * are expected in the order left operand, Or or OrElse keyword, right operand. GetChildRole walks
 * that sequence to tag each child with one of three role numbers. The LeftExpr, OpSign and
 * RightExpr accessors read children back through FindChildByRole with those same numbers. The four
 * setters walk the same sequence under a write-lock cookie and replace, delete or insert an
 * operand through ModificationUtil. The role walk and the setters accept the same thirty
 * expression element types in operand positions, so a change to that set has to be made in every
 * list.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
    using JetBrains.MelbeTra.Shell;
    
    /// <summary>
    /// One object implements both interfaces, so the same instance serves the node view
    /// (ILogicalOrExpressionNode with LeftExprNode/RightExprNode) and the expression view
    /// (ILogicalOrExpression with LeftExpr/RightExpr). FindChildByRole and GetNextFilteredChild are
    /// inherited rather than defined here.
    /// </summary>
    internal class LogicalOrExpressionStub : VBBinaryExpressionBase, ILogicalOrExpressionNode, ILogicalOrExpression
    {
        /// <summary>
        /// Role numbers shared by GetChildRole and FindChildByRole, where 0 is what GetChildRole
        /// returns when a child matches no slot; 23 marks the left operand.
        /// </summary>
        public const short VB_OP1 = 23;
        /// <summary>
        /// One role covers both the Or and the OrElse keyword, so a caller of OpSign has to check
        /// the token type to tell OrElse from Or.
        /// </summary>
        public const short VB_OP_SIGN = 24;
        /// <summary>
        /// Role of the operand after the keyword; GetChildRole gives it only when a left operand
        /// and a keyword come before it.
        /// </summary>
        public const short VB_OP2 = 25;
        
        /// <summary>
        /// The element type given to the base identifies this node. LOGICAL_OR_EXPRESSION also
        /// appears in the operand type lists below, so an Or node can sit in either operand slot of
        /// another one, as in a Or b Or c.
        /// </summary>
        internal LogicalOrExpressionStub() : base(ElementType.LOGICAL_OR_EXPRESSION)
        {
        }
        
        /// <summary>
        /// Double dispatch for element visitors: the visitor receives this node through its
        /// logical-Or callback rather than a generic one.
        /// </summary>
        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitLogicalOrExpression(this);
        }
        /// <summary>
        /// Tree-node counterpart of the overload above, routed to the node-level callback.
        /// </summary>
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitLogicalOrExpressionNode(this);
        }
        
        /// <summary>
        /// Assigns a role by position: each call walks the children again from the start, so a
        /// result never depends on an earlier call. child must not be null, since its type is read
        /// first. Example with children [a, Or, b] where a and b are reference expressions: for b
        /// the walk passes a (not b), then Or (not b), then reaches b in the right operand slot and
        /// returns 25.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            // Any Or or OrElse token is given the sign role straight away, before the parent check
            // and the positional walk below.
            if (child.type == TokenType.OR_KEYWORD)
            {
                return VB_OP_SIGN;
            }
            if (child.type == TokenType.ORELSE_KEYWORD)
            {
                return VB_OP_SIGN;
            }
            // A node with no filtered children has no slot to match.
            TreeElement _child0 = GetNextFilteredChild(null);
            if (_child0 == null)
            {
                return 0;
            }
            // A node under another parent gets no role here, even if its type would fit a slot.
            if (child.parent != this)
            {
                return 0;
            }
            // Left operand slot: the first child must be one of the thirty accepted expression
            // types. If it is anything else, such as the keyword when the left operand is missing
            // in [Or, b], the walk stops and b gets 0.
            if (_child0.type == ElementType.ADDITIVE_EXPRESSION || _child0.type == ElementType.ADDRESS_OF_EXPRESSION || _child0.type == ElementType.ARRAY_CREATION_EXPRESSION || _child0.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || _child0.type == ElementType.CAST_EXPRESSION || _child0.type == ElementType.CONCATENATION_EXPRESSION || _child0.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || _child0.type == ElementType.EXPONENTIATION_EXPRESSION || _child0.type == ElementType.GET_TYPE_EXPRESSION || _child0.type == ElementType.INDEX_EXPRESSION || _child0.type == ElementType.INSTANCE_EXPRESSION || _child0.type == ElementType.INTEGER_DIVISION_EXPRESSION || _child0.type == ElementType.IS_EXPRESSION || _child0.type == ElementType.IS_NOT_EXPRESSION || _child0.type == ElementType.LIKE_EXPRESSION || _child0.type == ElementType.LITERAL_EXPRESSION || _child0.type == ElementType.LOGICAL_AND_EXPRESSION || _child0.type == ElementType.LOGICAL_NOT_EXPRESSION || _child0.type == ElementType.LOGICAL_OR_EXPRESSION || _child0.type == ElementType.LOGICAL_XOR_EXPRESSION || _child0.type == ElementType.MODULUS_EXPRESSION || _child0.type == ElementType.MULTIPLICATIVE_EXPRESSION || _child0.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || _child0.type == ElementType.OBJECT_CREATION_EXPRESSION || _child0.type == ElementType.PARENTHESIZED_EXPRESSION || _child0.type == ElementType.REFERENCE_EXPRESSION || _child0.type == ElementType.RELATIONAL_EXPRESSION || _child0.type == ElementType.SHIFT_EXPRESSION || _child0.type == ElementType.TYPE_OF_IS_EXPRESSION || _child0.type == ElementType.UNARY_NEGATION_EXPRESSION)
            {
                if (_child0 == child)
                {
                    return VB_OP1;
                }
                // Step past the left operand; a lone operand leaves no keyword slot to match, so
                // the result is 0.
                _child0 = GetNextFilteredChild(_child0);
                if (_child0 == null)
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
            // Keyword slot: Or and OrElse go through separate but matching branches, and both
            // yield VB_OP_SIGN.
            if (_child0.type == TokenType.OR_KEYWORD)
            {
                if (_child0.type == TokenType.OR_KEYWORD)
                {
                    if (_child0 == child)
                    {
                        return VB_OP_SIGN;
                    }
                    _child0 = GetNextFilteredChild(_child0);
                    if (_child0 == null)
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            else if (_child0.type == TokenType.ORELSE_KEYWORD)
            {
                if (_child0.type == TokenType.ORELSE_KEYWORD)
                {
                    if (_child0 == child)
                    {
                        return VB_OP_SIGN;
                    }
                    _child0 = GetNextFilteredChild(_child0);
                    if (_child0 == null)
                    {
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
            // Right operand slot, checked against the same thirty types as the left.
            if (_child0.type == ElementType.ADDITIVE_EXPRESSION || _child0.type == ElementType.ADDRESS_OF_EXPRESSION || _child0.type == ElementType.ARRAY_CREATION_EXPRESSION || _child0.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || _child0.type == ElementType.CAST_EXPRESSION || _child0.type == ElementType.CONCATENATION_EXPRESSION || _child0.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || _child0.type == ElementType.EXPONENTIATION_EXPRESSION || _child0.type == ElementType.GET_TYPE_EXPRESSION || _child0.type == ElementType.INDEX_EXPRESSION || _child0.type == ElementType.INSTANCE_EXPRESSION || _child0.type == ElementType.INTEGER_DIVISION_EXPRESSION || _child0.type == ElementType.IS_EXPRESSION || _child0.type == ElementType.IS_NOT_EXPRESSION || _child0.type == ElementType.LIKE_EXPRESSION || _child0.type == ElementType.LITERAL_EXPRESSION || _child0.type == ElementType.LOGICAL_AND_EXPRESSION || _child0.type == ElementType.LOGICAL_NOT_EXPRESSION || _child0.type == ElementType.LOGICAL_OR_EXPRESSION || _child0.type == ElementType.LOGICAL_XOR_EXPRESSION || _child0.type == ElementType.MODULUS_EXPRESSION || _child0.type == ElementType.MULTIPLICATIVE_EXPRESSION || _child0.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || _child0.type == ElementType.OBJECT_CREATION_EXPRESSION || _child0.type == ElementType.PARENTHESIZED_EXPRESSION || _child0.type == ElementType.REFERENCE_EXPRESSION || _child0.type == ElementType.RELATIONAL_EXPRESSION || _child0.type == ElementType.SHIFT_EXPRESSION || _child0.type == ElementType.TYPE_OF_IS_EXPRESSION || _child0.type == ElementType.UNARY_NEGATION_EXPRESSION)
            {
                if (_child0 == child)
                {
                    return VB_OP2;
                }
                _child0 = GetNextFilteredChild(_child0);
                if (_child0 == null)
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
            // Reached when the right operand is present but is not child; a fourth or later child
            // never gets a role.
            return 0;
        }
        /// <summary>
        /// Looks up the child tagged 23. The direct cast throws InvalidCastException if that child
        /// does not implement IExpression, and a null from FindChildByRole stays null.
        /// </summary>
        public IExpression LeftExpr
        {
            get
            {
                return (IExpression)FindChildByRole(VB_OP1);
                }
        }
        /// <summary>
        /// Same lookup as LeftExpr, typed as the node interface for tree-level callers.
        /// </summary>
        public IExpressionNode LeftExprNode
        {
            get
            {
                return (IExpressionNode)FindChildByRole(VB_OP1);
            }
        }
        /// <summary>
        /// Either keyword comes back here under the one shared role.
        /// </summary>
        public ITokenNode OpSign
        {
            get
            {
                return (ITokenNode)FindChildByRole(VB_OP_SIGN);
            }
        }
        /// <summary>
        /// Looks up the child tagged 25, which GetChildRole gives only to the third child of a
        /// complete operand-keyword-operand sequence.
        /// </summary>
        public IExpression RightExpr
        {
            get
            {
                return (IExpression)FindChildByRole(VB_OP2);
            }
        }
        /// <summary>
        /// Same lookup as RightExpr, typed as the node interface.
        /// </summary>
        public IExpressionNode RightExprNode
        {
            get
            {
                return (IExpressionNode)FindChildByRole(VB_OP2);
            }
        }
        
        /// <summary>
        /// Sets, replaces or removes the left operand, which is always the first filtered child.
        /// There are three cases. With no children, param becomes the first child. If an expression
        /// comes first, param replaces it, or it is deleted when param is null. If something else
        /// comes first, such as the keyword, param is inserted before it. Returns what
        /// ModificationUtil hands back, or null when param was null.
        /// </summary>
        public virtual IExpression SetLeftExpr(IExpression param)
        {
            // The cookie is disposed in the finally block, so every exit releases it, including
            // the early no-change returns and any exception from ModificationUtil; IsPhysical() is
            // passed as its argument.
            WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
            try
            {
                TreeElement _firstFind = null;
                TreeElement _child0 = GetNextFilteredChild(_firstFind);
                TreeElement _result = null;
                _child0 = GetNextFilteredChild(_firstFind);
                // Only the first filtered child is examined; nothing after it is checked.
                if (_child0 == null)
                {
                    if (param == null)
                    {
                        return null; // no changes
                    }
                    // In an empty node _firstFind is still null here, and that null is the anchor
                    // passed to AddChildAfter.
                    _result = _firstFind = (TreeElement)ModificationUtil.AddChildAfter(this, _firstFind, (ITreeNode)param);
                }
                else if (_child0.type == ElementType.OBJECT_CREATION_EXPRESSION || _child0.type == ElementType.LOGICAL_XOR_EXPRESSION || _child0.type == ElementType.UNARY_NEGATION_EXPRESSION || _child0.type == ElementType.INDEX_EXPRESSION || _child0.type == ElementType.CONCATENATION_EXPRESSION || _child0.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || _child0.type == ElementType.IS_EXPRESSION || _child0.type == ElementType.INTEGER_DIVISION_EXPRESSION || _child0.type == ElementType.PARENTHESIZED_EXPRESSION || _child0.type == ElementType.MODULUS_EXPRESSION || _child0.type == ElementType.LOGICAL_OR_EXPRESSION || _child0.type == ElementType.IS_NOT_EXPRESSION || _child0.type == ElementType.ADDRESS_OF_EXPRESSION || _child0.type == ElementType.RELATIONAL_EXPRESSION || _child0.type == ElementType.MULTIPLICATIVE_EXPRESSION || _child0.type == ElementType.EXPONENTIATION_EXPRESSION || _child0.type == ElementType.LOGICAL_NOT_EXPRESSION || _child0.type == ElementType.REFERENCE_EXPRESSION || _child0.type == ElementType.TYPE_OF_IS_EXPRESSION || _child0.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || _child0.type == ElementType.CAST_EXPRESSION || _child0.type == ElementType.LOGICAL_AND_EXPRESSION || _child0.type == ElementType.GET_TYPE_EXPRESSION || _child0.type == ElementType.SHIFT_EXPRESSION || _child0.type == ElementType.INSTANCE_EXPRESSION || _child0.type == ElementType.ARRAY_CREATION_EXPRESSION || _child0.type == ElementType.LITERAL_EXPRESSION || _child0.type == ElementType.ADDITIVE_EXPRESSION || _child0.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || _child0.type == ElementType.LIKE_EXPRESSION)
                {
                    // A null param deletes the existing operand and the method then returns null,
                    // the same value as a call that changed nothing, so the result alone does not
                    // show which happened.
                    if (param != null)
                        _result = _firstFind = (TreeElement)ModificationUtil.ReplaceChild(_child0, (ITreeNode)param);
                    else
                    {
                        _firstFind = GetNextFilteredChild(_child0);
                        ModificationUtil.DeleteChild(_child0);
                    }
                }
                else
                {
                    // With a null param there is no operand to remove, so the keyword or other
                    // first child is left untouched.
                    if (param == null)
                    {
                        return null; // no changes
                    }
                    // Example: children [Or, b] with the left operand missing. param goes before
                    // the Or token, giving [param, Or, b]; GetChildRole then tags param 23 and b
                    // 25.
                    _result = (TreeElement)ModificationUtil.AddChildBefore(_child0, (ITreeNode)param);
                    _firstFind = _child0;
                }
                return (IExpression)_result;
            }
            finally
            {
                cookie.Dispose();
            }
        }
        /// <summary>
        /// Node-typed twin of SetLeftExpr with the same three cases; param is handed to
        /// ModificationUtil without the ITreeNode cast.
        /// </summary>
        public virtual IExpressionNode SetLeftExprNode(IExpressionNode param)
        {
            WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
            try
            {
                TreeElement _firstFind = null;
                TreeElement _child0 = GetNextFilteredChild(_firstFind);
                TreeElement _result = null;
                _child0 = GetNextFilteredChild(_firstFind);
                if (_child0 == null)
                {
                    if (param == null)
                    {
                        return null; // no changes
                    }
                    _result = _firstFind = (TreeElement)ModificationUtil.AddChildAfter(this, _firstFind, param);
                }
                else if (_child0.type == ElementType.OBJECT_CREATION_EXPRESSION || _child0.type == ElementType.LOGICAL_XOR_EXPRESSION || _child0.type == ElementType.UNARY_NEGATION_EXPRESSION || _child0.type == ElementType.INDEX_EXPRESSION || _child0.type == ElementType.CONCATENATION_EXPRESSION || _child0.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || _child0.type == ElementType.IS_EXPRESSION || _child0.type == ElementType.INTEGER_DIVISION_EXPRESSION || _child0.type == ElementType.PARENTHESIZED_EXPRESSION || _child0.type == ElementType.MODULUS_EXPRESSION || _child0.type == ElementType.LOGICAL_OR_EXPRESSION || _child0.type == ElementType.IS_NOT_EXPRESSION || _child0.type == ElementType.ADDRESS_OF_EXPRESSION || _child0.type == ElementType.RELATIONAL_EXPRESSION || _child0.type == ElementType.MULTIPLICATIVE_EXPRESSION || _child0.type == ElementType.EXPONENTIATION_EXPRESSION || _child0.type == ElementType.LOGICAL_NOT_EXPRESSION || _child0.type == ElementType.REFERENCE_EXPRESSION || _child0.type == ElementType.TYPE_OF_IS_EXPRESSION || _child0.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || _child0.type == ElementType.CAST_EXPRESSION || _child0.type == ElementType.LOGICAL_AND_EXPRESSION || _child0.type == ElementType.GET_TYPE_EXPRESSION || _child0.type == ElementType.SHIFT_EXPRESSION || _child0.type == ElementType.INSTANCE_EXPRESSION || _child0.type == ElementType.ARRAY_CREATION_EXPRESSION || _child0.type == ElementType.LITERAL_EXPRESSION || _child0.type == ElementType.ADDITIVE_EXPRESSION || _child0.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || _child0.type == ElementType.LIKE_EXPRESSION)
                {
                    if (param != null)
                        _result = _firstFind = (TreeElement)ModificationUtil.ReplaceChild(_child0, param);
                    else
                    {
                        _firstFind = GetNextFilteredChild(_child0);
                        ModificationUtil.DeleteChild(_child0);
                    }
                }
                else
                {
                    if (param == null)
                    {
                        return null; // no changes
                    }
                    _result = (TreeElement)ModificationUtil.AddChildBefore(_child0, param);
                    _firstFind = _child0;
                }
                return (IExpressionNode)_result;
            }
            finally
            {
                cookie.Dispose();
            }
        }
        /// <summary>
        /// Sets, replaces or removes the right operand, but only when a left operand and an Or or
        /// OrElse keyword are already present in that order. Otherwise it returns null and changes
        /// nothing, even for a non-null param. A caller building the expression has to have the
        /// left operand and the keyword in place first.
        /// </summary>
        public virtual IExpression SetRightExpr(IExpression param)
        {
            WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
            try
            {
                TreeElement _firstFind = null;
                TreeElement _child0 = GetNextFilteredChild(_firstFind);
                TreeElement _result = null;
                _child0 = GetNextFilteredChild(_firstFind);
                // With no children there is no left operand to anchor after, so nothing is
                // inserted.
                if (_child0 == null)
                {
                    return (IExpression)_result;
                }
                // The first child must be an expression from the same thirty types; a missing left
                // operand, as in [Or, b], ends the method here without a change.
                if (_child0.type == ElementType.OBJECT_CREATION_EXPRESSION || _child0.type == ElementType.LOGICAL_XOR_EXPRESSION || _child0.type == ElementType.UNARY_NEGATION_EXPRESSION || _child0.type == ElementType.INDEX_EXPRESSION || _child0.type == ElementType.CONCATENATION_EXPRESSION || _child0.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || _child0.type == ElementType.IS_EXPRESSION || _child0.type == ElementType.INTEGER_DIVISION_EXPRESSION || _child0.type == ElementType.PARENTHESIZED_EXPRESSION || _child0.type == ElementType.MODULUS_EXPRESSION || _child0.type == ElementType.LOGICAL_OR_EXPRESSION || _child0.type == ElementType.IS_NOT_EXPRESSION || _child0.type == ElementType.ADDRESS_OF_EXPRESSION || _child0.type == ElementType.RELATIONAL_EXPRESSION || _child0.type == ElementType.MULTIPLICATIVE_EXPRESSION || _child0.type == ElementType.EXPONENTIATION_EXPRESSION || _child0.type == ElementType.LOGICAL_NOT_EXPRESSION || _child0.type == ElementType.REFERENCE_EXPRESSION || _child0.type == ElementType.TYPE_OF_IS_EXPRESSION || _child0.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || _child0.type == ElementType.CAST_EXPRESSION || _child0.type == ElementType.LOGICAL_AND_EXPRESSION || _child0.type == ElementType.GET_TYPE_EXPRESSION || _child0.type == ElementType.SHIFT_EXPRESSION || _child0.type == ElementType.INSTANCE_EXPRESSION || _child0.type == ElementType.ARRAY_CREATION_EXPRESSION || _child0.type == ElementType.LITERAL_EXPRESSION || _child0.type == ElementType.ADDITIVE_EXPRESSION || _child0.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || _child0.type == ElementType.LIKE_EXPRESSION)
                {
                    // _firstFind holds the last matched child and is the anchor for the next
                    // lookup.
                    _firstFind = _child0;
                    _child0 = GetNextFilteredChild(_firstFind);
                    if (_child0 == null)
                    {
                        return (IExpression)_result;
                    }
                    // Keyword slot: on a match _firstFind moves onto the keyword, so the right
                    // operand is looked up after it; OrElse takes the same path in the branch
                    // below.
                    if (_child0.type == TokenType.OR_KEYWORD)
                    {
                        _child0 = GetNextFilteredChild(_firstFind);
                        if (_child0 == null)
                        {
                            return (IExpression)_result;
                        }
                        if (_child0.type == TokenType.OR_KEYWORD)
                        {
                            _firstFind = _child0;
                        }
                        else
                        {
                            return (IExpression)_result;
                        }
                    }
                    else if (_child0.type == TokenType.ORELSE_KEYWORD)
                    {
                        _child0 = GetNextFilteredChild(_firstFind);
                        if (_child0 == null)
                        {
                            return (IExpression)_result;
                        }
                        if (_child0.type == TokenType.ORELSE_KEYWORD)
                        {
                            _firstFind = _child0;
                        }
                        else
                        {
                            return (IExpression)_result;
                        }
                    }
                    else
                    {
                        // Anything other than Or or OrElse after the left operand means no change.
                        return null;
                    }
                    // Only the child directly after the keyword fills the right operand slot.
                    _child0 = GetNextFilteredChild(_firstFind);
                    if (_child0 == null)
                    {
                        if (param == null)
                        {
                            return null; // no changes
                        }
                        // Example: children [a, Or] and param x. The anchor is the Or token, so x
                        // is added after it, giving [a, Or, x].
                        _result = _firstFind = (TreeElement)ModificationUtil.AddChildAfter(this, _firstFind, (ITreeNode)param);
                    }
                    else if (_child0.type == ElementType.OBJECT_CREATION_EXPRESSION || _child0.type == ElementType.LOGICAL_XOR_EXPRESSION || _child0.type == ElementType.UNARY_NEGATION_EXPRESSION || _child0.type == ElementType.INDEX_EXPRESSION || _child0.type == ElementType.CONCATENATION_EXPRESSION || _child0.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || _child0.type == ElementType.IS_EXPRESSION || _child0.type == ElementType.INTEGER_DIVISION_EXPRESSION || _child0.type == ElementType.PARENTHESIZED_EXPRESSION || _child0.type == ElementType.MODULUS_EXPRESSION || _child0.type == ElementType.LOGICAL_OR_EXPRESSION || _child0.type == ElementType.IS_NOT_EXPRESSION || _child0.type == ElementType.ADDRESS_OF_EXPRESSION || _child0.type == ElementType.RELATIONAL_EXPRESSION || _child0.type == ElementType.MULTIPLICATIVE_EXPRESSION || _child0.type == ElementType.EXPONENTIATION_EXPRESSION || _child0.type == ElementType.LOGICAL_NOT_EXPRESSION || _child0.type == ElementType.REFERENCE_EXPRESSION || _child0.type == ElementType.TYPE_OF_IS_EXPRESSION || _child0.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || _child0.type == ElementType.CAST_EXPRESSION || _child0.type == ElementType.LOGICAL_AND_EXPRESSION || _child0.type == ElementType.GET_TYPE_EXPRESSION || _child0.type == ElementType.SHIFT_EXPRESSION || _child0.type == ElementType.INSTANCE_EXPRESSION || _child0.type == ElementType.ARRAY_CREATION_EXPRESSION || _child0.type == ElementType.LITERAL_EXPRESSION || _child0.type == ElementType.ADDITIVE_EXPRESSION || _child0.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || _child0.type == ElementType.LIKE_EXPRESSION)
                    {
                        // An existing right operand is replaced, or deleted when param is null;
                        // after a delete the method also returns null.
                        if (param != null)
                            _result = _firstFind = (TreeElement)ModificationUtil.ReplaceChild(_child0, (ITreeNode)param);
                        else
                        {
                            _firstFind = GetNextFilteredChild(_child0);
                            ModificationUtil.DeleteChild(_child0);
                        }
                    }
                    else
                    {
                        // A child after the keyword that is not an accepted expression stays in
                        // place, and param is inserted before it.
                        if (param == null)
                        {
                            return null; // no changes
                        }
                        _result = (TreeElement)ModificationUtil.AddChildBefore(_child0, (ITreeNode)param);
                        _firstFind = _child0;
                    }
                    return (IExpression)_result;
                }
                else
                {
                    return (IExpression)_result;
                }
            }
            finally
            {
                cookie.Dispose();
            }
        }
        /// <summary>
        /// Node-typed twin of SetRightExpr, with the same rule that the left operand and the
        /// keyword must already exist; param is passed without a cast.
        /// </summary>
        public virtual IExpressionNode SetRightExprNode(IExpressionNode param)
        {
            WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
            try
            {
                TreeElement _firstFind = null;
                TreeElement _child0 = GetNextFilteredChild(_firstFind);
                TreeElement _result = null;
                _child0 = GetNextFilteredChild(_firstFind);
                if (_child0 == null)
                {
                    return (IExpressionNode)_result;
                }
                if (_child0.type == ElementType.OBJECT_CREATION_EXPRESSION || _child0.type == ElementType.LOGICAL_XOR_EXPRESSION || _child0.type == ElementType.UNARY_NEGATION_EXPRESSION || _child0.type == ElementType.INDEX_EXPRESSION || _child0.type == ElementType.CONCATENATION_EXPRESSION || _child0.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || _child0.type == ElementType.IS_EXPRESSION || _child0.type == ElementType.INTEGER_DIVISION_EXPRESSION || _child0.type == ElementType.PARENTHESIZED_EXPRESSION || _child0.type == ElementType.MODULUS_EXPRESSION || _child0.type == ElementType.LOGICAL_OR_EXPRESSION || _child0.type == ElementType.IS_NOT_EXPRESSION || _child0.type == ElementType.ADDRESS_OF_EXPRESSION || _child0.type == ElementType.RELATIONAL_EXPRESSION || _child0.type == ElementType.MULTIPLICATIVE_EXPRESSION || _child0.type == ElementType.EXPONENTIATION_EXPRESSION || _child0.type == ElementType.LOGICAL_NOT_EXPRESSION || _child0.type == ElementType.REFERENCE_EXPRESSION || _child0.type == ElementType.TYPE_OF_IS_EXPRESSION || _child0.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || _child0.type == ElementType.CAST_EXPRESSION || _child0.type == ElementType.LOGICAL_AND_EXPRESSION || _child0.type == ElementType.GET_TYPE_EXPRESSION || _child0.type == ElementType.SHIFT_EXPRESSION || _child0.type == ElementType.INSTANCE_EXPRESSION || _child0.type == ElementType.ARRAY_CREATION_EXPRESSION || _child0.type == ElementType.LITERAL_EXPRESSION || _child0.type == ElementType.ADDITIVE_EXPRESSION || _child0.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || _child0.type == ElementType.LIKE_EXPRESSION)
                {
                    _firstFind = _child0;
                    _child0 = GetNextFilteredChild(_firstFind);
                    if (_child0 == null)
                    {
                        return (IExpressionNode)_result;
                    }
                    if (_child0.type == TokenType.OR_KEYWORD)
                    {
                        _child0 = GetNextFilteredChild(_firstFind);
                        if (_child0 == null)
                        {
                            return (IExpressionNode)_result;
                        }
                        if (_child0.type == TokenType.OR_KEYWORD)
                        {
                            _firstFind = _child0;
                        }
                        else
                        {
                            return (IExpressionNode)_result;
                        }
                    }
                    else if (_child0.type == TokenType.ORELSE_KEYWORD)
                    {
                        _child0 = GetNextFilteredChild(_firstFind);
                        if (_child0 == null)
                        {
                            return (IExpressionNode)_result;
                        }
                        if (_child0.type == TokenType.ORELSE_KEYWORD)
                        {
                            _firstFind = _child0;
                        }
                        else
                        {
                            return (IExpressionNode)_result;
                        }
                    }
                    else
                    {
                        // A child other than a keyword after the left operand ends the method
                        // without a change, as in SetRightExpr.
                        return null;
                    }
                    _child0 = GetNextFilteredChild(_firstFind);
                    if (_child0 == null)
                    {
                        if (param == null)
                        {
                            return null; // no changes
                        }
                        _result = _firstFind = (TreeElement)ModificationUtil.AddChildAfter(this, _firstFind, param);
                    }
                    else if (_child0.type == ElementType.OBJECT_CREATION_EXPRESSION || _child0.type == ElementType.LOGICAL_XOR_EXPRESSION || _child0.type == ElementType.UNARY_NEGATION_EXPRESSION || _child0.type == ElementType.INDEX_EXPRESSION || _child0.type == ElementType.CONCATENATION_EXPRESSION || _child0.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || _child0.type == ElementType.IS_EXPRESSION || _child0.type == ElementType.INTEGER_DIVISION_EXPRESSION || _child0.type == ElementType.PARENTHESIZED_EXPRESSION || _child0.type == ElementType.MODULUS_EXPRESSION || _child0.type == ElementType.LOGICAL_OR_EXPRESSION || _child0.type == ElementType.IS_NOT_EXPRESSION || _child0.type == ElementType.ADDRESS_OF_EXPRESSION || _child0.type == ElementType.RELATIONAL_EXPRESSION || _child0.type == ElementType.MULTIPLICATIVE_EXPRESSION || _child0.type == ElementType.EXPONENTIATION_EXPRESSION || _child0.type == ElementType.LOGICAL_NOT_EXPRESSION || _child0.type == ElementType.REFERENCE_EXPRESSION || _child0.type == ElementType.TYPE_OF_IS_EXPRESSION || _child0.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || _child0.type == ElementType.CAST_EXPRESSION || _child0.type == ElementType.LOGICAL_AND_EXPRESSION || _child0.type == ElementType.GET_TYPE_EXPRESSION || _child0.type == ElementType.SHIFT_EXPRESSION || _child0.type == ElementType.INSTANCE_EXPRESSION || _child0.type == ElementType.ARRAY_CREATION_EXPRESSION || _child0.type == ElementType.LITERAL_EXPRESSION || _child0.type == ElementType.ADDITIVE_EXPRESSION || _child0.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || _child0.type == ElementType.LIKE_EXPRESSION)
                    {
                        if (param != null)
                            _result = _firstFind = (TreeElement)ModificationUtil.ReplaceChild(_child0, param);
                        else
                        {
                            _firstFind = GetNextFilteredChild(_child0);
                            ModificationUtil.DeleteChild(_child0);
                        }
                    }
                    else
                    {
                        if (param == null)
                        {
                            return null; // no changes
                        }
                        _result = (TreeElement)ModificationUtil.AddChildBefore(_child0, param);
                        _firstFind = _child0;
                    }
                    return (IExpressionNode)_result;
                }
                else
                {
                    return (IExpressionNode)_result;
                }
            }
            finally
            {
                cookie.Dispose();
            }
        }
        
        /// <summary>
        /// Returns the fixed interface name whatever the children are, so the text shows the node
        /// kind and not the source expression.
        /// </summary>
        public override string ToString()
        {
            return "ILogicalOrExpression";
        }
        
    } // class LogicalOrExpressionStub
    
} // namespace
