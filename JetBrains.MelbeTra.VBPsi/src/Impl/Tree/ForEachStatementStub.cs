/*
 * Models a VB For Each statement as a composite syntax-tree node. Its children are expected in
 * this order: For keyword, Each keyword, loop variable, In keyword, collection expression,
 * optional line terminators, block, optional line terminators, and an optional Next clause.
 * GetChildRole gives each child a numeric role, and the read-only properties fetch children by
 * those roles through FindChildByRole, so the role numbers in both places must match. Each Set
 * method takes a write lock and walks the same sequence from the first filtered child to find its
 * slot. It then adds, replaces or deletes the child there through ModificationUtil. If a child the
 * walk needs is missing or has an unexpected type, the method returns null before making any
 * change.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;


using EmptyArrays=JetBrains.MelbeTra.Psi.EmptyArrays;


namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    /// <summary>
    /// Syntax-tree node for one For Each statement, exposed both as a tree node
    /// (IForEachStatementNode) and as a code element (IForEachStatement). Its structure is defined
    /// entirely by the order and element types of its children, which GetChildRole and the Set
    /// methods check one by one.
    /// </summary>
    internal class ForEachStatementStub : VBCompositeElement, IForEachStatementNode, IForEachStatement
    {
    /// <summary>
    /// Role numbers for each child position. GetChildRole and the properties below use the literal
    /// numbers rather than these constants, so if a value changes here, every matching literal in
    /// this class must be changed by hand.
    /// </summary>
    public const short FOR_KEYWORD = 101;
    public const short EACH_KEYWORD = 102;
    public const short LOOP_VAR = 103;
    public const short IN_KEYWORD = 105;
    public const short EXPR = 106;
    public const short LINE_TERMINATOR = 107;
    /// <summary>
    /// The block role is 39, outside the 101–110 range used by the other roles. Any new role must
    /// not reuse 39 or any number already listed.
    /// </summary>
    public const short VB_BLOCK = 39;
    public const short NEXT_CLAUSE = 110;

    /// <summary>
    /// Internal, so only code in the same assembly can create the node. It passes the
    /// FOR_EACH_STATEMENT element type to the base composite, and children are attached later by
    /// whoever builds the tree.
    /// </summary>
    internal ForEachStatementStub() : base(ElementType.FOR_EACH_STATEMENT)
    {
    }

    /// <summary>
    /// Double dispatch for element visitors: it calls the For Each specific hook, so a visitor gets
    /// this node typed as a For Each statement instead of a generic element.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
        visitor.VisitForEachStatement(this);
    }

    /// <summary>
    /// Same dispatch for tree-node visitors, which receive the node through its node interface
    /// instead of its element interface.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
        visitor.VisitForEachStatementNode(this);
    }

    /// <summary>
    /// Returns the role number of a direct child, or 0 when the child fits no slot. It works in two
    /// stages. Children whose type alone identifies their role return at once. Any other child, in
    /// practice an expression, is located by walking the children in grammar order, because an
    /// expression can sit in either the loop-variable slot or the collection slot.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
        // Fast path: a keyword, Next clause, loop-control declaration, block or line terminator
        // gets its role from its type alone. Position and parent are not checked, so a line
        // terminator anywhere returns 107.
        if (child.type == TokenType.IN_KEYWORD)
        {
            return 105;
        }
        if (child.type == TokenType.EACH_KEYWORD)
        {
            return 102;
        }
        if (child.type == TokenType.FOR_KEYWORD)
        {
            return 101;
        }
        if (child.type == ElementType.NEXT_CLAUSE)
        {
            return 110;
        }
        if (child.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
        {
            return 103;
        }
        if (child.type == ElementType.BLOCK)
        {
            return 39;
        }
        if (child.type == TokenType.LINE_TERMINATOR)
        {
            return 107;
        }
        // Positional walk. GetNextFilteredChild(null) returns the first filtered child, and each
        // later call steps past the node it is given. An empty node yields 0 at once.
        TreeElement nextSibling = GetNextFilteredChild(null);
        if (nextSibling == null) return 0;
        // A child that belongs to another node gets 0. Without this check the walk could match
        // nothing and would only fail by running off the end.
        if (child.parent != this) return 0;
        // Whatever its type, the first filtered child is treated as the For keyword's position. An
        // expression child found here gets 101.
        if (nextSibling == child)
        {
            return 101;
        }
        // The second child must be Each. Any other type ends the walk with 0, since the later
        // positions can no longer be lined up.
        nextSibling = GetNextFilteredChild(nextSibling);
        if (nextSibling == null) return 0;
        if (nextSibling.type == TokenType.EACH_KEYWORD)
        {
            if (nextSibling == child)
            {
                return 102;
            }
            nextSibling = GetNextFilteredChild(nextSibling);
            if (nextSibling == null) return 0;
        }
        else
        {
            return 0;
        }
        // Loop-variable slot. It accepts either a loop-control declaration or one of 13 simple
        // expression kinds (reference, index, literal, cast and similar). Either form gets role
        // 103, so LoopVariable can return a declaration or an expression.
        if (nextSibling.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
        {
            // This repeats the outer test on the same node, so it always passes here. The step
            // that matters is the comparison with child, followed by the advance.
            if (nextSibling.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
            {
                if (nextSibling == child)
                {
                    return 103;
                }
                nextSibling = GetNextFilteredChild(nextSibling);
                if (nextSibling == null) return 0;
            }
            else
            {
                return 0;
            }
        }
        else if (nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                 nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                 nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                 nextSibling.type == ElementType.CAST_EXPRESSION ||
                 nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                 nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                 nextSibling.type == ElementType.INDEX_EXPRESSION ||
                 nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                 nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                 nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                 nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                 nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                 nextSibling.type == ElementType.REFERENCE_EXPRESSION)
        {
            // Same 13-kind test as the enclosing branch, on the same node. It passes whenever this
            // branch is entered.
            if
              (nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
               nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
               nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
               nextSibling.type == ElementType.CAST_EXPRESSION ||
               nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
               nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
               nextSibling.type == ElementType.INDEX_EXPRESSION ||
               nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
               nextSibling.type == ElementType.LITERAL_EXPRESSION ||
               nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
               nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
               nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
               nextSibling.type == ElementType.REFERENCE_EXPRESSION)
            {
                // An expression child in the loop-variable position gets 103. Example: in For Each
                // x In list, the reference expression x is matched here and gets role 103, not
                // 106.
                if (nextSibling == child)
                {
                    return 103;
                }
                nextSibling = GetNextFilteredChild(nextSibling);
                if (nextSibling == null) return 0;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            // Anything else after Each, such as the In keyword in For Each In list, ends the walk
            // with 0.
            return 0;
        }
        // The In keyword must follow the loop variable. If it does not, no expression after it can
        // be placed, and the child gets 0.
        if (nextSibling.type == TokenType.IN_KEYWORD)
        {
            if (nextSibling == child)
            {
                return 105;
            }
            nextSibling = GetNextFilteredChild(nextSibling);
            if (nextSibling == null) return 0;
        }
        else
        {
            return 0;
        }
        // Collection slot. It accepts 30 expression kinds, a wider set than the loop-variable slot
        // because it includes binary, logical, relational, shift and unary forms. Example: list in
        // For Each x In list is a reference expression matched here and gets 106.
        if (nextSibling.type == ElementType.ADDITIVE_EXPRESSION ||
            nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
            nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
            nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
            nextSibling.type == ElementType.CAST_EXPRESSION ||
            nextSibling.type == ElementType.CONCATENATION_EXPRESSION ||
            nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
            nextSibling.type == ElementType.EXPONENTIATION_EXPRESSION ||
            nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
            nextSibling.type == ElementType.INDEX_EXPRESSION ||
            nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
            nextSibling.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
            nextSibling.type == ElementType.IS_EXPRESSION ||
            nextSibling.type == ElementType.IS_NOT_EXPRESSION ||
            nextSibling.type == ElementType.LIKE_EXPRESSION ||
            nextSibling.type == ElementType.LITERAL_EXPRESSION ||
            nextSibling.type == ElementType.LOGICAL_AND_EXPRESSION ||
            nextSibling.type == ElementType.LOGICAL_NOT_EXPRESSION ||
            nextSibling.type == ElementType.LOGICAL_OR_EXPRESSION ||
            nextSibling.type == ElementType.LOGICAL_XOR_EXPRESSION ||
            nextSibling.type == ElementType.MODULUS_EXPRESSION ||
            nextSibling.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
            nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
            nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
            nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
            nextSibling.type == ElementType.REFERENCE_EXPRESSION ||
            nextSibling.type == ElementType.RELATIONAL_EXPRESSION ||
            nextSibling.type == ElementType.SHIFT_EXPRESSION ||
            nextSibling.type == ElementType.TYPE_OF_IS_EXPRESSION ||
            nextSibling.type == ElementType.UNARY_NEGATION_EXPRESSION)
        {
            // The only place the role 106 used by Expression and ExpressionNode is given to a
            // child.
            if (nextSibling == child)
            {
                return 106;
            }
            nextSibling = GetNextFilteredChild(nextSibling);
            if (nextSibling == null) return 0;
        }
        else
        {
            return 0;
        }
        // Line terminators after the collection expression are optional. If none is present the
        // walk moves straight on to the block test. Terminator children already got 107 in the
        // fast path, so this loop only steps over them.
        if (nextSibling.type == TokenType.LINE_TERMINATOR)
        {
            if (nextSibling.type == TokenType.LINE_TERMINATOR)
            {
                // Steps over a run of any number of consecutive terminators. If the run ends the
                // child list, the walk returns 0.
                do
                {
                    if (nextSibling.type == TokenType.LINE_TERMINATOR)
                    {
                        if (nextSibling == child)
                        {
                            return 107;
                        }
                        nextSibling = GetNextFilteredChild(nextSibling);
                        if (nextSibling == null) return 0;
                    }
                    else
                    {
                        return 0;
                    }
                } while (nextSibling.type == TokenType.LINE_TERMINATOR);
            }
            else
            {
                return 0;
            }
        }
        // The block is required after the terminators. If another type stands there, every later
        // position is unreachable and the result is 0.
        if (nextSibling.type == ElementType.BLOCK)
        {
            if (nextSibling == child)
            {
                return 39;
            }
            nextSibling = GetNextFilteredChild(nextSibling);
            if (nextSibling == null) return 0;
        }
        else
        {
            return 0;
        }
        // Optional terminators between the block and the Next clause, handled the same way as the
        // run before the block.
        if (nextSibling.type == TokenType.LINE_TERMINATOR)
        {
            if (nextSibling.type == TokenType.LINE_TERMINATOR)
            {
                do
                {
                    if (nextSibling.type == TokenType.LINE_TERMINATOR)
                    {
                        if (nextSibling == child)
                        {
                            return 107;
                        }
                        nextSibling = GetNextFilteredChild(nextSibling);
                        if (nextSibling == null) return 0;
                    }
                    else
                    {
                        return 0;
                    }
                } while (nextSibling.type == TokenType.LINE_TERMINATOR);
            }
            else
            {
                return 0;
            }
        }
        // Optional Next clause. Expression children are never matched here, so this step only
        // advances the walk.
        if (nextSibling.type == ElementType.NEXT_CLAUSE)
        {
            if (nextSibling.type == ElementType.NEXT_CLAUSE)
            {
                if (nextSibling == child)
                {
                    return 110;
                }
                nextSibling = GetNextFilteredChild(nextSibling);
                if (nextSibling == null) return 0;
            }
            else
            {
                return 0;
            }
        }
        // Reached when an expression child lies past every checked slot, or when the Next clause
        // is missing or of another type. The child has no role.
        return 0;
    }


        /// <summary>
        /// The body block, found by role 39. The direct cast throws if the child holding that role
        /// is not an IBlockNode, and yields null when no such child is found.
        /// </summary>
        public IBlockNode Block => (IBlockNode) FindChildByRole(39);

        /// <summary>
        /// The Each keyword token, role 102.
        /// </summary>
        public ITokenNode EachKeyword => (ITokenNode) FindChildByRole(102);

        /// <summary>
        /// The collection expression, role 106, typed as a code-model expression. ExpressionNode
        /// reads the same child.
        /// </summary>
        public IExpression Expression => (IExpression) FindChildByRole(106);

        /// <summary>
        /// The same role-106 child as Expression, typed as a tree node. The two setters for this
        /// slot also act on one and the same child.
        /// </summary>
        public IExpressionNode ExpressionNode => (IExpressionNode) FindChildByRole(106);

        /// <summary>
        /// The For keyword token, role 101. By GetChildRole this is whatever child is first in
        /// filtered order.
        /// </summary>
        public ITokenNode ForKeyword => (ITokenNode) FindChildByRole(101);

        /// <summary>
        /// The In keyword token, role 105.
        /// </summary>
        public ITokenNode InKeyword => (ITokenNode) FindChildByRole(105);

        /// <summary>
        /// Role 103, which may hold a loop-control declaration or a plain expression, so it is
        /// typed as a general VB tree node. LoopVariableNode returns the same child.
        /// </summary>
        public IVBTreeNode LoopVariable => (IVBTreeNode) FindChildByRole(103);

        /// <summary>
        /// Same child as LoopVariable. SetLoopVariable is the matching setter for both.
        /// </summary>
        public IVBTreeNode LoopVariableNode => (IVBTreeNode) FindChildByRole(103);

        /// <summary>
        /// The optional Next clause, role 110. It is null when the statement has none.
        /// </summary>
        public INextClauseNode NextClause => (INextClauseNode) FindChildByRole(110);

        /// <summary>
        /// Every child with role 107, taken from both terminator runs. The empty array passed in is
        /// used when there are none, so callers get an empty array rather than null.
        /// </summary>
        public ITokenNode[] lineTerminator => (ITokenNode[]) FindChildrenByRole(107, EmptyArrays.EMPTY_ITokenNode);


        /// <summary>
        /// Sets, replaces or removes the body block. It walks For, Each, loop variable, In,
        /// collection expression and any terminators, and then acts on the slot after them. It
        /// returns the inserted or replacement node. It returns null when param is null (whether or
        /// not a block was deleted) and when the walk fails.
        /// </summary>
        public virtual IBlockNode SetBlock(IBlockNode param)
        {
            using
                (WriteLockCookie.Create(this.IsPhysical()))
            {
                // active holds the last child confirmed in the expected order and is the anchor
                // for an append. target holds the node that the method returns.
                var active = (TreeElement) null;
                var nextSibling = GetNextFilteredChild(active);
                var target = (TreeElement) null;
                // Both fetches start from a null active, so they give the first filtered child,
                // and the walk begins there.
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                // Unlike GetChildRole, the setters require the first child to be the For keyword.
                // Otherwise they stop with null and change nothing.
                if (nextSibling.type == TokenType.FOR_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == TokenType.EACH_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                // The loop variable may be a declaration or one of the 13 simple expression kinds.
                // An absent loop variable, such as In directly after Each, ends the walk with
                // null.
                if (nextSibling.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
                {
                    // The fetch is repeated from the same anchor and returns the node just tested.
                    // The nested check then confirms it and moves active onto the loop variable.
                    nextSibling = GetNextFilteredChild(active);
                    if (nextSibling == null) return null;
                    if (nextSibling.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
                    {
                        active = nextSibling;
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                         nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                         nextSibling.type == ElementType.CAST_EXPRESSION ||
                         nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                         nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                         nextSibling.type == ElementType.INDEX_EXPRESSION ||
                         nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                         nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                         nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                         nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                         nextSibling.type == ElementType.REFERENCE_EXPRESSION)
                {
                    // Same re-fetch for the expression form of the loop variable. The anchor has
                    // not moved yet, so the same node comes back.
                    nextSibling = GetNextFilteredChild(active);
                    if (nextSibling == null) return null;
                    if
                      (nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                       nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                       nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                       nextSibling.type == ElementType.CAST_EXPRESSION ||
                       nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                       nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                       nextSibling.type == ElementType.INDEX_EXPRESSION ||
                       nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                       nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                       nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                       nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                       nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                       nextSibling.type == ElementType.REFERENCE_EXPRESSION)
                    {
                        active = nextSibling;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
                // In must follow the loop variable. A missing In means the block slot cannot be
                // found, so the method returns null.
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == TokenType.IN_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                // The collection expression must be one of the 30 accepted kinds before the block
                // slot can be located.
                if (nextSibling.type == ElementType.ADDITIVE_EXPRESSION ||
                    nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                    nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                    nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                    nextSibling.type == ElementType.CAST_EXPRESSION ||
                    nextSibling.type == ElementType.CONCATENATION_EXPRESSION ||
                    nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                    nextSibling.type == ElementType.EXPONENTIATION_EXPRESSION ||
                    nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                    nextSibling.type == ElementType.INDEX_EXPRESSION ||
                    nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                    nextSibling.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
                    nextSibling.type == ElementType.IS_EXPRESSION ||
                    nextSibling.type == ElementType.IS_NOT_EXPRESSION ||
                    nextSibling.type == ElementType.LIKE_EXPRESSION ||
                    nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                    nextSibling.type == ElementType.LOGICAL_AND_EXPRESSION ||
                    nextSibling.type == ElementType.LOGICAL_NOT_EXPRESSION ||
                    nextSibling.type == ElementType.LOGICAL_OR_EXPRESSION ||
                    nextSibling.type == ElementType.LOGICAL_XOR_EXPRESSION ||
                    nextSibling.type == ElementType.MODULUS_EXPRESSION ||
                    nextSibling.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
                    nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                    nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                    nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                    nextSibling.type == ElementType.REFERENCE_EXPRESSION ||
                    nextSibling.type == ElementType.RELATIONAL_EXPRESSION ||
                    nextSibling.type == ElementType.SHIFT_EXPRESSION ||
                    nextSibling.type == ElementType.TYPE_OF_IS_EXPRESSION ||
                    nextSibling.type == ElementType.UNARY_NEGATION_EXPRESSION)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                // If terminators follow the expression, active is moved across the whole run so
                // that a new block goes after the last terminator.
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling != null &&
                    (nextSibling.type == TokenType.LINE_TERMINATOR &&
                     (nextSibling.type == TokenType.LINE_TERMINATOR)))
                {
                    // Each pass moves active onto a terminator and looks at the next child. If the
                    // run is the last thing in the node, the fetch gives null and the method
                    // returns null, so no block is added after a trailing terminator.
                    do
                    {
                        nextSibling = GetNextFilteredChild(active);
                        if (nextSibling == null)
                        {
                            return null;
                        }
                        if (nextSibling.type == TokenType.LINE_TERMINATOR)
                        {
                            active = nextSibling;
                        }
                        else
                        {
                            break;
                        }
                    } while (nextSibling.type == TokenType.LINE_TERMINATOR);
                }
                // This is the block slot, and the three branches below choose the edit from what
                // occupies it.
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null)
                {
                    // Nothing follows, as in For Each x In xs with no more children. A non-null
                    // block is appended after the collection expression. With a null param there
                    // is nothing to delete, so it returns null.
                    if (param == null)
                    {
                        return null;
                    }
                    target = (active = (TreeElement) ModificationUtil.AddChildAfter(this, active, param));
                }
                else if (nextSibling.type == ElementType.BLOCK)
                {
                    // A block is already present. A non-null param replaces it, and the node
                    // returned by ReplaceChild is what the method returns, not param itself.
                    if (param != null)
                    {
                        target = (active = (TreeElement) ModificationUtil.ReplaceChild(nextSibling, param));
                    }
                    else
                    {
                        // Removing the block. active is moved past it before deletion, and target
                        // stays null, so the caller receives null.
                        active = GetNextFilteredChild(nextSibling);
                        ModificationUtil.DeleteChild(nextSibling);
                    }
                }
                else
                {
                    // Some other child holds the slot, for example a Next clause with no block
                    // before it. The new block is inserted in front of that child. A null param
                    // leaves the tree unchanged.
                    if (param == null)
                    {
                        return null;
                    }
                    target = (TreeElement) ModificationUtil.AddChildBefore(nextSibling, param);
                    active = nextSibling;
                }
                // The cast yields null on the delete path, where target was never set.
                return (IBlockNode) target;
            }
        }

        /// <summary>
        /// Sets, replaces or removes the collection expression, the child after In. The walk stops
        /// at In, so it does not check the block or terminators. It follows the same add, replace
        /// or delete rules as SetBlock, with the 30 collection kinds as the match test.
        /// </summary>
        public virtual IExpression SetExpression(IExpression param)
        {
            using
                (WriteLockCookie.Create(this.IsPhysical()))
            {
                var active = (TreeElement) null;
                var nextSibling = GetNextFilteredChild(active);
                var target = (TreeElement) null;
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == TokenType.FOR_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == TokenType.EACH_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
                {
                    nextSibling = GetNextFilteredChild(active);
                    if (nextSibling == null) return null;
                    if (nextSibling.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
                    {
                        active = nextSibling;
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                         nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                         nextSibling.type == ElementType.CAST_EXPRESSION ||
                         nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                         nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                         nextSibling.type == ElementType.INDEX_EXPRESSION ||
                         nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                         nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                         nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                         nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                         nextSibling.type == ElementType.REFERENCE_EXPRESSION)
                {
                    nextSibling = GetNextFilteredChild(active);
                    if (nextSibling == null) return null;
                    if
                      (nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                       nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                       nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                       nextSibling.type == ElementType.CAST_EXPRESSION ||
                       nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                       nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                       nextSibling.type == ElementType.INDEX_EXPRESSION ||
                       nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                       nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                       nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                       nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                       nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                       nextSibling.type == ElementType.REFERENCE_EXPRESSION)
                    {
                        active = nextSibling;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == TokenType.IN_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                // This is the collection slot. Its next child decides between append, replace and
                // insert.
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    // In is the last child, as in For Each x In, so a non-null expression is
                    // appended directly after it.
                    target = (active = (TreeElement) ModificationUtil.AddChildAfter(this, active, (ITreeNode) param));
                }
                else if (nextSibling.type == ElementType.ADDITIVE_EXPRESSION ||
                         nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                         nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                         nextSibling.type == ElementType.CAST_EXPRESSION ||
                         nextSibling.type == ElementType.CONCATENATION_EXPRESSION ||
                         nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                         nextSibling.type == ElementType.EXPONENTIATION_EXPRESSION ||
                         nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                         nextSibling.type == ElementType.INDEX_EXPRESSION ||
                         nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                         nextSibling.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
                         nextSibling.type == ElementType.IS_EXPRESSION ||
                         nextSibling.type == ElementType.IS_NOT_EXPRESSION ||
                         nextSibling.type == ElementType.LIKE_EXPRESSION ||
                         nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                         nextSibling.type == ElementType.LOGICAL_AND_EXPRESSION ||
                         nextSibling.type == ElementType.LOGICAL_NOT_EXPRESSION ||
                         nextSibling.type == ElementType.LOGICAL_OR_EXPRESSION ||
                         nextSibling.type == ElementType.LOGICAL_XOR_EXPRESSION ||
                         nextSibling.type == ElementType.MODULUS_EXPRESSION ||
                         nextSibling.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
                         nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                         nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                         nextSibling.type == ElementType.REFERENCE_EXPRESSION ||
                         nextSibling.type == ElementType.RELATIONAL_EXPRESSION ||
                         nextSibling.type == ElementType.SHIFT_EXPRESSION ||
                         nextSibling.type == ElementType.TYPE_OF_IS_EXPRESSION ||
                         nextSibling.type == ElementType.UNARY_NEGATION_EXPRESSION)
                {
                    // An expression of an accepted kind is already present. A non-null param
                    // replaces it, and the node returned by ReplaceChild is passed back to the
                    // caller.
                    if (param != null)
                    {
                        target = (active = (TreeElement) ModificationUtil.ReplaceChild(nextSibling, (ITreeNode) param));
                    }
                    else
                    {
                        // A null param removes the current expression. The statement is left with
                        // In followed directly by whatever came after it, and the result is null.
                        active = GetNextFilteredChild(nextSibling);
                        ModificationUtil.DeleteChild(nextSibling);
                    }
                }
                else
                {
                    // The slot holds something that is not an accepted expression, such as a line
                    // terminator right after In. The expression is inserted before it. A null
                    // param makes no change.
                    if (param == null)
                    {
                        return null;
                    }
                    target = (TreeElement) ModificationUtil.AddChildBefore(nextSibling, (ITreeNode) param);
                    active = nextSibling;
                }
                // The cast to IExpression yields null on the delete path, where target was never
                // set.
                return (IExpression) target;
            }
        }

        /// <summary>
        /// Works on the same role-106 slot as SetExpression with the same walk and the same add,
        /// replace and delete rules. It takes and returns the tree-node form of the expression.
        /// </summary>
        public virtual IExpressionNode SetExpressionNode(IExpressionNode param)
        {
            using
                (WriteLockCookie.Create(this.IsPhysical()))
            {
                var active = (TreeElement) null;
                var nextSibling = GetNextFilteredChild(active);
                var target = (TreeElement) null;
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == TokenType.FOR_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == TokenType.EACH_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
                {
                    nextSibling = GetNextFilteredChild(active);
                    if (nextSibling == null) return null;
                    if (nextSibling.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
                    {
                        active = nextSibling;
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                         nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                         nextSibling.type == ElementType.CAST_EXPRESSION ||
                         nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                         nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                         nextSibling.type == ElementType.INDEX_EXPRESSION ||
                         nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                         nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                         nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                         nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                         nextSibling.type == ElementType.REFERENCE_EXPRESSION)
                {
                    nextSibling = GetNextFilteredChild(active);
                    if (nextSibling == null) return null;
                    if
                      (nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                       nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                       nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                       nextSibling.type == ElementType.CAST_EXPRESSION ||
                       nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                       nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                       nextSibling.type == ElementType.INDEX_EXPRESSION ||
                       nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                       nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                       nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                       nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                       nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                       nextSibling.type == ElementType.REFERENCE_EXPRESSION)
                    {
                        active = nextSibling;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == TokenType.IN_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                // This is the collection slot for the node form. The checks and outcomes match
                // SetExpression one for one.
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    // Appends after In when the statement ends there. The null-param case returns
                    // null without any edit.
                    target = (active = (TreeElement) ModificationUtil.AddChildAfter(this, active, param));
                }
                else if (nextSibling.type == ElementType.ADDITIVE_EXPRESSION ||
                         nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                         nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                         nextSibling.type == ElementType.CAST_EXPRESSION ||
                         nextSibling.type == ElementType.CONCATENATION_EXPRESSION ||
                         nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                         nextSibling.type == ElementType.EXPONENTIATION_EXPRESSION ||
                         nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                         nextSibling.type == ElementType.INDEX_EXPRESSION ||
                         nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                         nextSibling.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
                         nextSibling.type == ElementType.IS_EXPRESSION ||
                         nextSibling.type == ElementType.IS_NOT_EXPRESSION ||
                         nextSibling.type == ElementType.LIKE_EXPRESSION ||
                         nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                         nextSibling.type == ElementType.LOGICAL_AND_EXPRESSION ||
                         nextSibling.type == ElementType.LOGICAL_NOT_EXPRESSION ||
                         nextSibling.type == ElementType.LOGICAL_OR_EXPRESSION ||
                         nextSibling.type == ElementType.LOGICAL_XOR_EXPRESSION ||
                         nextSibling.type == ElementType.MODULUS_EXPRESSION ||
                         nextSibling.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
                         nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                         nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                         nextSibling.type == ElementType.REFERENCE_EXPRESSION ||
                         nextSibling.type == ElementType.RELATIONAL_EXPRESSION ||
                         nextSibling.type == ElementType.SHIFT_EXPRESSION ||
                         nextSibling.type == ElementType.TYPE_OF_IS_EXPRESSION ||
                         nextSibling.type == ElementType.UNARY_NEGATION_EXPRESSION)
                {
                    if (param != null)
                    {
                        // Replaces an existing accepted expression with param and returns the node
                        // ReplaceChild produced.
                        target = (active = (TreeElement) ModificationUtil.ReplaceChild(nextSibling, param));
                    }
                    else
                    {
                        // Deletes the existing expression after moving active past it. The result
                        // is null.
                        active = GetNextFilteredChild(nextSibling);
                        ModificationUtil.DeleteChild(nextSibling);
                    }
                }
                else
                {
                    if (param == null)
                    {
                        return null;
                    }
                    // A non-expression child follows In, so the new expression is inserted in
                    // front of it.
                    target = (TreeElement) ModificationUtil.AddChildBefore(nextSibling, param);
                    active = nextSibling;
                }
                // The cast to IExpressionNode yields null on the delete path, where target was
                // never set.
                return (IExpressionNode) target;
            }
        }

        /// <summary>
        /// Sets, replaces or removes the loop variable right after Each. It checks only For and
        /// Each first, so anything later in the statement is neither checked nor needed. A
        /// declaration or an expression of the 13 kinds already in the slot is replaced or deleted.
        /// Otherwise the new node goes in that position.
        /// </summary>
        public virtual IVBTreeNode SetLoopVariable(IVBTreeNode param)
        {
            using
                (WriteLockCookie.Create(this.IsPhysical()))
            {
                var active = (TreeElement) null;
                var nextSibling = GetNextFilteredChild(active);
                var target = (TreeElement) null;
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == TokenType.FOR_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == TokenType.EACH_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                // The first branch covers a statement that ends after Each or that already holds a
                // declaration. In both cases the re-fetch below returns the same node, or null.
                if (nextSibling == null || nextSibling.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
                {
                    // Re-fetched from Each, this gives the node just tested, so the three branches
                    // below act on it directly.
                    nextSibling = GetNextFilteredChild(active);
                    if (nextSibling == null)
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        // The statement ends at For Each, so the loop variable is appended after
                        // Each. A null param has nothing to delete and returns null.
                        target = (active = (TreeElement) ModificationUtil.AddChildAfter(this, active, param));
                    }
                    else if (nextSibling.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
                    {
                        // A declaration is present. A non-null param replaces it with any
                        // IVBTreeNode, so a declaration can be swapped for an expression.
                        if (param != null)
                        {
                            target = (active = (TreeElement) ModificationUtil.ReplaceChild(nextSibling, param));
                        }
                        else
                        {
                            // Removing the declaration leaves Each followed directly by In, a
                            // shape that the other Set methods and GetChildRole then reject by
                            // returning null or 0.
                            active = GetNextFilteredChild(nextSibling);
                            ModificationUtil.DeleteChild(nextSibling);
                        }
                    }
                    else
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        // In this branch the slot holds null or a declaration, both handled above.
                        // This insert handles any other child in the slot.
                        target = (TreeElement) ModificationUtil.AddChildBefore(nextSibling, param);
                        active = nextSibling;
                    }
                }
                else if (nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                         nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                         nextSibling.type == ElementType.CAST_EXPRESSION ||
                         nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                         nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                         nextSibling.type == ElementType.INDEX_EXPRESSION ||
                         nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                         nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                         nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                         nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                         nextSibling.type == ElementType.REFERENCE_EXPRESSION)
                {
                    // Expression form of the loop variable. The re-fetch gives the same expression
                    // node, which is then replaced or deleted like the declaration.
                    nextSibling = GetNextFilteredChild(active);
                    if (nextSibling == null)
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        target = (active = (TreeElement) ModificationUtil.AddChildAfter(this, active, param));
                    }
                    else if
                      (nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                       nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                       nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                       nextSibling.type == ElementType.CAST_EXPRESSION ||
                       nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                       nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                       nextSibling.type == ElementType.INDEX_EXPRESSION ||
                       nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                       nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                       nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                       nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                       nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                       nextSibling.type == ElementType.REFERENCE_EXPRESSION)
                    {
                        // An existing expression loop variable is replaced by param, which may be
                        // a declaration or an expression.
                        if (param != null)
                        {
                            target = (active = (TreeElement) ModificationUtil.ReplaceChild(nextSibling, param));
                        }
                        else
                        {
                            // Deleting the expression loop variable moves active past it first.
                            // The caller receives null.
                            active = GetNextFilteredChild(nextSibling);
                            ModificationUtil.DeleteChild(nextSibling);
                        }
                    }
                    else
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        target = (TreeElement) ModificationUtil.AddChildBefore(nextSibling, param);
                        active = nextSibling;
                    }
                }
                else
                {
                    // Any other child after Each, such as In in For Each In xs, lands here. A
                    // non-null param is inserted before that child, which fills the empty
                    // loop-variable position.
                    nextSibling = GetNextFilteredChild(active);
                    if (nextSibling == null)
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        // The outer test already ruled out null, so this branch is not entered
                        // from here. The insert below handles the non-null case.
                        target = (active = (TreeElement) ModificationUtil.AddChildAfter(this, active, param));
                    }
                    else if (nextSibling.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
                    {
                        if (param != null)
                        {
                            target = (active = (TreeElement) ModificationUtil.ReplaceChild(nextSibling, param));
                        }
                        else
                        {
                            active = GetNextFilteredChild(nextSibling);
                            ModificationUtil.DeleteChild(nextSibling);
                        }
                    }
                    else
                    {
                        if (param == null)
                        {
                            return null;
                        }
                        // Example: For Each In xs with param x gives For Each x In xs. The
                        // inserted node is returned.
                        target = (TreeElement) ModificationUtil.AddChildBefore(nextSibling, param);
                        active = nextSibling;
                    }
                }
                // The cast yields null on a delete and on every early return.
                return (IVBTreeNode) target;
            }
        }

        /// <summary>
        /// Sets, replaces or removes the Next clause. This is the longest walk: the block is
        /// required, and both terminator runs are crossed. Example: For Each x In xs, a terminator,
        /// a block, a terminator and then Next. The walk steps over each, and the last terminator's
        /// follower, the Next clause, is replaced or deleted.
        /// </summary>
        public virtual INextClauseNode SetNextClause(INextClauseNode param)
        {
            using
                (WriteLockCookie.Create(this.IsPhysical()))
            {
                var active = (TreeElement) null;
                var nextSibling = GetNextFilteredChild(active);
                var target = (TreeElement) null;
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == TokenType.FOR_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == TokenType.EACH_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
                {
                    nextSibling = GetNextFilteredChild(active);
                    if (nextSibling == null) return null;
                    if (nextSibling.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
                    {
                        active = nextSibling;
                    }
                    else
                    {
                        return null;
                    }
                }
                else if (nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                         nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                         nextSibling.type == ElementType.CAST_EXPRESSION ||
                         nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                         nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                         nextSibling.type == ElementType.INDEX_EXPRESSION ||
                         nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                         nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                         nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                         nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                         nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                         nextSibling.type == ElementType.REFERENCE_EXPRESSION)
                {
                    nextSibling = GetNextFilteredChild(active);
                    if (nextSibling == null) return null;
                    if
                      (nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                       nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                       nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                       nextSibling.type == ElementType.CAST_EXPRESSION ||
                       nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                       nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                       nextSibling.type == ElementType.INDEX_EXPRESSION ||
                       nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                       nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                       nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                       nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                       nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                       nextSibling.type == ElementType.REFERENCE_EXPRESSION)
                    {
                        active = nextSibling;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == TokenType.IN_KEYWORD)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == ElementType.ADDITIVE_EXPRESSION ||
                    nextSibling.type == ElementType.ADDRESS_OF_EXPRESSION ||
                    nextSibling.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                    nextSibling.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                    nextSibling.type == ElementType.CAST_EXPRESSION ||
                    nextSibling.type == ElementType.CONCATENATION_EXPRESSION ||
                    nextSibling.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                    nextSibling.type == ElementType.EXPONENTIATION_EXPRESSION ||
                    nextSibling.type == ElementType.GET_TYPE_EXPRESSION ||
                    nextSibling.type == ElementType.INDEX_EXPRESSION ||
                    nextSibling.type == ElementType.INSTANCE_EXPRESSION ||
                    nextSibling.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
                    nextSibling.type == ElementType.IS_EXPRESSION ||
                    nextSibling.type == ElementType.IS_NOT_EXPRESSION ||
                    nextSibling.type == ElementType.LIKE_EXPRESSION ||
                    nextSibling.type == ElementType.LITERAL_EXPRESSION ||
                    nextSibling.type == ElementType.LOGICAL_AND_EXPRESSION ||
                    nextSibling.type == ElementType.LOGICAL_NOT_EXPRESSION ||
                    nextSibling.type == ElementType.LOGICAL_OR_EXPRESSION ||
                    nextSibling.type == ElementType.LOGICAL_XOR_EXPRESSION ||
                    nextSibling.type == ElementType.MODULUS_EXPRESSION ||
                    nextSibling.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
                    nextSibling.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                    nextSibling.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                    nextSibling.type == ElementType.PARENTHESIZED_EXPRESSION ||
                    nextSibling.type == ElementType.REFERENCE_EXPRESSION ||
                    nextSibling.type == ElementType.RELATIONAL_EXPRESSION ||
                    nextSibling.type == ElementType.SHIFT_EXPRESSION ||
                    nextSibling.type == ElementType.TYPE_OF_IS_EXPRESSION ||
                    nextSibling.type == ElementType.UNARY_NEGATION_EXPRESSION)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                // Optional terminators before the block, stepped over the same way as in SetBlock.
                // If they end the child list, the method returns null.
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling != null &&
                    (nextSibling.type == TokenType.LINE_TERMINATOR &&
                     (nextSibling.type == TokenType.LINE_TERMINATOR)))
                {
                    do
                    {
                        nextSibling = GetNextFilteredChild(active);
                        if (nextSibling == null)
                        {
                            return null;
                        }
                        if (nextSibling.type == TokenType.LINE_TERMINATOR)
                        {
                            active = nextSibling;
                        }
                        else
                        {
                            break;
                        }
                    } while (nextSibling.type == TokenType.LINE_TERMINATOR);
                }
                // The block is required here. A statement without a block cannot receive a Next
                // clause through this method and returns null unchanged.
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null) return null;
                if (nextSibling.type == ElementType.BLOCK)
                {
                    active = nextSibling;
                }
                else
                {
                    return null;
                }
                // Optional terminators after the block. The same rule applies: a trailing run with
                // nothing after it ends the method with null.
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling != null &&
                    (nextSibling.type == TokenType.LINE_TERMINATOR &&
                     (nextSibling.type == TokenType.LINE_TERMINATOR)))
                {
                    do
                    {
                        nextSibling = GetNextFilteredChild(active);
                        if (nextSibling == null)
                        {
                            return null;
                        }
                        if (nextSibling.type == TokenType.LINE_TERMINATOR)
                        {
                            active = nextSibling;
                        }
                        else
                        {
                            break;
                        }
                    } while (nextSibling.type == TokenType.LINE_TERMINATOR);
                }
                // This is the Next-clause slot. It is the last position this walk knows about.
                nextSibling = GetNextFilteredChild(active);
                if (nextSibling == null)
                {
                    if (param == null)
                    {
                        return null;
                    }
                    // The block or its trailing terminators end the statement, so the Next clause
                    // is appended after the last child the walk confirmed.
                    target = (active = (TreeElement) ModificationUtil.AddChildAfter(this, active, param));
                }
                else if (nextSibling.type == ElementType.NEXT_CLAUSE)
                {
                    if (param != null)
                    {
                        // A Next clause is already present and is replaced by param. The node from
                        // ReplaceChild is returned.
                        target = (active = (TreeElement) ModificationUtil.ReplaceChild(nextSibling, param));
                    }
                    else
                    {
                        // Deleting the Next clause leaves the statement ending at the block or its
                        // terminators. GetChildRole accepts that shape, since the clause is
                        // optional there.
                        active = GetNextFilteredChild(nextSibling);
                        ModificationUtil.DeleteChild(nextSibling);
                    }
                }
                else
                {
                    if (param == null)
                    {
                        return null;
                    }
                    // Some other child follows the block, so the Next clause is inserted before it
                    // rather than at the end.
                    target = (TreeElement) ModificationUtil.AddChildBefore(nextSibling, param);
                    active = nextSibling;
                }
                // The cast yields null on a delete and on every early return.
                return (INextClauseNode) target;
            }
        }

        /// <summary>
        /// Gives the same fixed label for every instance, whatever its children, so the text never
        /// shows the statement's source.
        /// </summary>
        public override string ToString()
        {
            return "IForEachStatement";
        }
    }
}
