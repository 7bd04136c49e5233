/*
 * Models a Visual Basic For loop as a composite tree node whose children are read and edited by
 * their place in a fixed grammar order. GetChildRole maps each child to a role number, by its type
 * when only one slot can hold that type and otherwise by walking the filtered children from the
 * first one. The getters look children up by those role numbers. Each setter takes a write lock
 * cookie and walks the same children with an anchor on the last part it accepted, returning null
 * with no change as soon as a required part is missing. When it reaches its own slot, it appends,
 * replaces, deletes or inserts param through ModificationUtil. The walk order and the two
 * expression kind lists, one with 13 kinds for the loop variable and one with 30 for start, end
 * and step, appear in every method, so the getters and setters agree only while all copies match.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    /// <summary>
    /// Tree node for a For … To … Step … Next loop. The filtered children are expected in this
    /// order: FOR, loop variable, =, start expression, To, end expression, an optional STEP with
    /// its step expression, zero or more line terminators, the block, zero or more line
    /// terminators, and an optional Next clause. GetChildRole and every setter walk the children in
    /// this same order, so changing the order in one place means changing it in all of them.
    /// </summary>
    internal class ForStatementStub : VBCompositeElement, IForStatementNode, IForStatement
  {
    /// <summary>
    /// Role numbers returned by GetChildRole and used by the getters below. GetChildRole returns 0
    /// for no role, so none of these may be 0. Each must also differ from the others, or a lookup
    /// for one slot could find another slot's child.
    /// </summary>
    public const short FOR_KEYWORD = 101;
    /// <summary>
    /// Returned for the child right after the first one when it is a declaration or one of the 13
    /// loop-variable kinds. LoopVariable and LoopVariableNode both look up this one role.
    /// </summary>
    public const short LOOP_VAR = 102;
    /// <summary>
    /// Role of the = token between the loop variable and the start expression. EqSign reads it, and
    /// every setter needs this token in place before it can reach the start slot or anything after
    /// it.
    /// </summary>
    public const short VB_EQ = 2;
    /// <summary>
    /// Given only to a listed expression that directly follows =. An expression of the same kind
    /// after To or STEP gets END_EXPR or STEP_EXPR instead, so position alone separates these three
    /// roles.
    /// </summary>
    public const short START_EXPR = 105;
    /// <summary>
    /// Role of the To token. It is given by type, so a To token gets it even when the start
    /// expression before it is missing.
    /// </summary>
    public const short TO_KEYWORD = 106;
    /// <summary>
    /// Given to the listed expression right after To. EndExpression and EndExpressionNode read it,
    /// and SetEndExpression and SetEndExpressionNode edit the child in this slot.
    /// </summary>
    public const short END_EXPR = 107;
    /// <summary>
    /// Given to any STEP token by type, so it can be present when no step expression follows, as in
    /// a header that ends with STEP.
    /// </summary>
    public const short STEP_KEYWORD = 108;
    /// <summary>
    /// Only a listed expression reached right after STEP gets this role. A loop without a Step part
    /// therefore has no child with it, and both step getters find nothing.
    /// </summary>
    public const short STEP_EXPR = 109;
    /// <summary>
    /// Shared by the terminators of both runs, after the header and after the block, which is why
    /// lineTerminator collects them with FindChildrenByRole and not FindChildByRole.
    /// </summary>
    public const short LINE_TERMINATOR = 110;
    /// <summary>
    /// Any BLOCK child gets this role by its type, wherever it sits among the children, so Block
    /// does not depend on the header being well formed.
    /// </summary>
    public const short VB_BLOCK = 39;
    /// <summary>
    /// Role of the Next clause, the last slot in the grammar order. It is given by type, so it does
    /// not depend on the walk reaching the end.
    /// </summary>
    public const short NEXT_CLAUSE = 113;

    /// <summary>
    /// The constructor is internal, so nodes are built only within this assembly, always with
    /// FOR_STATEMENT as their element type.
    /// </summary>
    internal ForStatementStub() : base(ElementType.FOR_STATEMENT)
    {
    }

    /// <summary>
    /// Hands this node to the For-specific method of each visitor family, so visitors need no type
    /// tests.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      // Only dispatches to VisitForStatement. No child is visited here, so any descent into the
      // header, the block or the Next clause is up to the visitor's own method.
      visitor.VisitForStatement(this);
    }

    /// <summary>
    /// Overload for the TreeNodeVisitor family. Like the ElementVisitor overload, it hands over
    /// this node and walks no children itself.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitForStatementNode(this);
    }

    /// <summary>
    /// Maps a child to its role in the loop, or to 0 when it has none. A token or element type that
    /// can fill only one slot is decided by its type alone. An expression can sit in the
    /// loop-variable, start, end or step slot, so its role comes from walking the filtered children
    /// in grammar order until the child is reached. Example: in For i = 1 To 10 Step 2, the literal
    /// 10 is reached after FOR, i, =, 1 and To, so it gets END_EXPR (107). The literal 2 comes
    /// after STEP, so it gets STEP_EXPR (109).
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      // Type shortcuts: each of these kinds fills exactly one slot, so its role does not depend on
      // position.
      if (child.type == TokenType.EQ)
      {
        // These type checks run before the parent test further down, which only guards the walk. A
        // child of these types therefore gets a role from its type alone, whatever node it belongs
        // to.
        return VB_EQ;
      }
      // STEP_KEYWORD is decided by type here, so a STEP token gets it wherever it sits among the
      // children, not only when it follows the end expression.
      if (child.type == TokenType.STEP_KEYWORD)
      {
        return STEP_KEYWORD;
      }
      // A FOR token is caught by its type. The walk below, by contrast, gives FOR_KEYWORD to
      // whatever child comes first, without testing its type.
      if (child.type == TokenType.FOR_KEYWORD)
      {
        return FOR_KEYWORD;
      }
      // A To token maps to TO_KEYWORD by type, so ToKeyword can find it even when the start
      // expression before it is missing and the walk would stop earlier.
      if (child.type == TokenType.TO_KEYWORD)
      {
        return TO_KEYWORD;
      }
      // The Next clause is matched by element type. It keeps its role even when the walk would end
      // with 0 before reaching it, for example when the block is missing or a header slot has an
      // unlisted kind.
      if (child.type == ElementType.NEXT_CLAUSE)
      {
        return NEXT_CLAUSE;
      }
      // A declaration can only mean the loop variable, so it needs no walk. An expression in the
      // same slot has no such shortcut, because its kind can also fill the start, end or step
      // slot.
      if (child.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
      {
        return LOOP_VAR;
      }
      // The body is found by type. A malformed header, such as a missing = or an unlisted start
      // expression, does not stop the block from getting VB_BLOCK.
      if (child.type == ElementType.BLOCK)
      {
        return VB_BLOCK;
      }
      // After this test, the child being asked about is known not to be a terminator. The
      // terminator loops in the walk below only pass over terminators to reach the block or the
      // Next clause.
      if (child.type == TokenType.LINE_TERMINATOR)
      {
        return LINE_TERMINATOR;
      }
      // The position walk starts here. Only children whose type was not caught by the shortcuts
      // above get this far. If the sequence stops matching the grammar before the child is
      // reached, the answer is 0.
      TreeElement child1 = GetNextFilteredChild(null);
      // child1 is the cursor of the walk. It starts at the first filtered child, each step moves
      // it one filtered child on, and the walk sees only the children GetNextFilteredChild yields.
      if (child1 == null)
      {
        // With no children, nothing can have a role.
        return 0;
      }
      // Positions only mean something among this node's own children, so a foreign node gets 0
      // before the walk starts.
      if (child.parent != this)
      {
        return 0;
      }
      // The first filtered child holds the FOR_KEYWORD slot by position.
      if (child1 == child)
      {
        // No type test is made here, so the first filtered child gets FOR_KEYWORD whatever its
        // type. The setters, by contrast, stop unless the first child is a FOR token.
        return FOR_KEYWORD;
      }
      // From here on, each slot has the same shape. The kind is tested, the role is returned if
      // child1 is the child, and otherwise child1 moves on, with 0 as the answer when the children
      // run out.
      child1 = GetNextFilteredChild(child1);
      if (child1 == null)
      {
        // A node holding only one filtered child ends the walk here, so no expression in it can
        // get a role by position.
        return 0;
      }
      // Loop-variable slot. It holds either a LOOP_CONTROL_VARIABLE_DECLARATION or one of 13
      // expression kinds. That list is narrower than the 30 kinds allowed for start, end and step.
      // Any other kind ends the walk with 0, so every child after an unlisted loop variable also
      // gets no role by position.
      if (child1.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
      {
        if (child1.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
        {
          if (child1 == child)
          {
            return LOOP_VAR;
          }
          child1 = GetNextFilteredChild(child1);
          if (child1 == null)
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
        // These are the 13 loop-variable kinds. The setters test the same set, in a different
        // order. A kind added here must also be added there, or the getters and setters will
        // disagree about which child fills the slot.
        if (child1.type == ElementType.ADDRESS_OF_EXPRESSION || child1.type == ElementType.ARRAY_CREATION_EXPRESSION || child1.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || child1.type == ElementType.CAST_EXPRESSION || child1.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || child1.type == ElementType.GET_TYPE_EXPRESSION || child1.type == ElementType.INDEX_EXPRESSION || child1.type == ElementType.INSTANCE_EXPRESSION || child1.type == ElementType.LITERAL_EXPRESSION || child1.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || child1.type == ElementType.OBJECT_CREATION_EXPRESSION || child1.type == ElementType.PARENTHESIZED_EXPRESSION || child1.type == ElementType.REFERENCE_EXPRESSION)
        {
          if (child1.type == ElementType.ADDRESS_OF_EXPRESSION || child1.type == ElementType.ARRAY_CREATION_EXPRESSION || child1.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || child1.type == ElementType.CAST_EXPRESSION || child1.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || child1.type == ElementType.GET_TYPE_EXPRESSION || child1.type == ElementType.INDEX_EXPRESSION || child1.type == ElementType.INSTANCE_EXPRESSION || child1.type == ElementType.LITERAL_EXPRESSION || child1.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || child1.type == ElementType.OBJECT_CREATION_EXPRESSION || child1.type == ElementType.PARENTHESIZED_EXPRESSION || child1.type == ElementType.REFERENCE_EXPRESSION)
          {
            // When an expression of one of the 13 kinds is the child asked about and it sits right
            // after the first child, the walk stops here with LOOP_VAR after a single step.
            if (child1 == child)
            {
              return LOOP_VAR;
            }
            child1 = GetNextFilteredChild(child1);
            if (child1 == null)
            {
              // Example: a node with just FOR and i runs out here. Asking about any expression
              // other than i, which was already matched, then gives 0.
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
      }
      // = is required; without it no later child can be reached by position.
      if (child1.type == TokenType.EQ)
      {
        if (child1 == child)
        {
          return VB_EQ;
        }
        child1 = GetNextFilteredChild(child1);
        if (child1 == null)
        {
          // The children end right after =, so there is no start expression, and every later slot
          // is empty.
          return 0;
        }
      }
      else
      {
        return 0;
      }
      // Start-expression slot, which accepts 30 expression kinds. The same list guards the end and
      // step slots below and the matching slots in every setter. An expression of a kind missing
      // from these lists is treated as absent: it gets role 0 here, and the setters insert next to
      // it instead of replacing it. Keep all copies of the list identical.
      if (child1.type == ElementType.ADDITIVE_EXPRESSION || child1.type == ElementType.ADDRESS_OF_EXPRESSION || child1.type == ElementType.ARRAY_CREATION_EXPRESSION || child1.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || child1.type == ElementType.CAST_EXPRESSION || child1.type == ElementType.CONCATENATION_EXPRESSION || child1.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || child1.type == ElementType.EXPONENTIATION_EXPRESSION || child1.type == ElementType.GET_TYPE_EXPRESSION || child1.type == ElementType.INDEX_EXPRESSION || child1.type == ElementType.INSTANCE_EXPRESSION || child1.type == ElementType.INTEGER_DIVISION_EXPRESSION || child1.type == ElementType.IS_EXPRESSION || child1.type == ElementType.IS_NOT_EXPRESSION || child1.type == ElementType.LIKE_EXPRESSION || child1.type == ElementType.LITERAL_EXPRESSION || child1.type == ElementType.LOGICAL_AND_EXPRESSION || child1.type == ElementType.LOGICAL_NOT_EXPRESSION || child1.type == ElementType.LOGICAL_OR_EXPRESSION || child1.type == ElementType.LOGICAL_XOR_EXPRESSION || child1.type == ElementType.MODULUS_EXPRESSION || child1.type == ElementType.MULTIPLICATIVE_EXPRESSION || child1.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || child1.type == ElementType.OBJECT_CREATION_EXPRESSION || child1.type == ElementType.PARENTHESIZED_EXPRESSION || child1.type == ElementType.REFERENCE_EXPRESSION || child1.type == ElementType.RELATIONAL_EXPRESSION || child1.type == ElementType.SHIFT_EXPRESSION || child1.type == ElementType.TYPE_OF_IS_EXPRESSION || child1.type == ElementType.UNARY_NEGATION_EXPRESSION)
      {
        if (child1 == child)
        {
          return START_EXPR;
        }
        child1 = GetNextFilteredChild(child1);
        if (child1 == null)
        {
          // Example: For i = 1 with nothing after 1 runs out here. Any child not already matched
          // gets 0, and the To and end slots stay empty.
          return 0;
        }
      }
      else
      {
        // Reached when the child after = is of an unlisted kind, or is a token such as To because
        // the start expression is missing. In either case the end and step expressions get no role
        // by position.
        return 0;
      }
      // To is required between the start and end expressions.
      if (child1.type == TokenType.TO_KEYWORD)
      {
        if (child1 == child)
        {
          return TO_KEYWORD;
        }
        child1 = GetNextFilteredChild(child1);
        if (child1 == null)
        {
          // The header stops at To, so there is no end expression. A later child would have to be
          // caught by the type shortcuts at the top.
          return 0;
        }
      }
      else
      {
        // Without To, the end and step expressions get 0 from this method. Only the type shortcuts
        // above still give roles to the later children.
        return 0;
      }
      // End-expression slot, with the same 30 kinds as the start slot.
      if (child1.type == ElementType.ADDITIVE_EXPRESSION || child1.type == ElementType.ADDRESS_OF_EXPRESSION || child1.type == ElementType.ARRAY_CREATION_EXPRESSION || child1.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || child1.type == ElementType.CAST_EXPRESSION || child1.type == ElementType.CONCATENATION_EXPRESSION || child1.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || child1.type == ElementType.EXPONENTIATION_EXPRESSION || child1.type == ElementType.GET_TYPE_EXPRESSION || child1.type == ElementType.INDEX_EXPRESSION || child1.type == ElementType.INSTANCE_EXPRESSION || child1.type == ElementType.INTEGER_DIVISION_EXPRESSION || child1.type == ElementType.IS_EXPRESSION || child1.type == ElementType.IS_NOT_EXPRESSION || child1.type == ElementType.LIKE_EXPRESSION || child1.type == ElementType.LITERAL_EXPRESSION || child1.type == ElementType.LOGICAL_AND_EXPRESSION || child1.type == ElementType.LOGICAL_NOT_EXPRESSION || child1.type == ElementType.LOGICAL_OR_EXPRESSION || child1.type == ElementType.LOGICAL_XOR_EXPRESSION || child1.type == ElementType.MODULUS_EXPRESSION || child1.type == ElementType.MULTIPLICATIVE_EXPRESSION || child1.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || child1.type == ElementType.OBJECT_CREATION_EXPRESSION || child1.type == ElementType.PARENTHESIZED_EXPRESSION || child1.type == ElementType.REFERENCE_EXPRESSION || child1.type == ElementType.RELATIONAL_EXPRESSION || child1.type == ElementType.SHIFT_EXPRESSION || child1.type == ElementType.TYPE_OF_IS_EXPRESSION || child1.type == ElementType.UNARY_NEGATION_EXPRESSION)
      {
        // The same kinds can fill start, end and step, so only the number of slots passed tells
        // them apart. A LITERAL_EXPRESSION here gets END_EXPR, while the same kind right after =
        // got START_EXPR.
        if (child1 == child)
        {
          return END_EXPR;
        }
        child1 = GetNextFilteredChild(child1);
        if (child1 == null)
        {
          return 0;
        }
      }
      else
      {
        // An end slot holding an unlisted kind stops the walk here, so a step expression after it
        // also gets 0, even though STEP itself keeps its role by type.
        return 0;
      }
      // The Step part is optional. When the next child is not STEP, child1 stays where it is and
      // the walk goes on to the line terminators.
      if (child1.type == TokenType.STEP_KEYWORD)
      {
        if (child1.type == TokenType.STEP_KEYWORD)
        {
          if (child1 == child)
          {
            return STEP_KEYWORD;
          }
          child1 = GetNextFilteredChild(child1);
          if (child1 == null)
          {
            // A header that ends with STEP stops here. The STEP token itself still has its role
            // from the type shortcut.
            return 0;
          }
        }
        else
        {
          return 0;
        }
        // A STEP keyword must be followed by a listed expression. Otherwise the walk ends with 0,
        // and the line terminators, block and Next clause get no role by position.
        if (child1.type == ElementType.ADDITIVE_EXPRESSION || child1.type == ElementType.ADDRESS_OF_EXPRESSION || child1.type == ElementType.ARRAY_CREATION_EXPRESSION || child1.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || child1.type == ElementType.CAST_EXPRESSION || child1.type == ElementType.CONCATENATION_EXPRESSION || child1.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || child1.type == ElementType.EXPONENTIATION_EXPRESSION || child1.type == ElementType.GET_TYPE_EXPRESSION || child1.type == ElementType.INDEX_EXPRESSION || child1.type == ElementType.INSTANCE_EXPRESSION || child1.type == ElementType.INTEGER_DIVISION_EXPRESSION || child1.type == ElementType.IS_EXPRESSION || child1.type == ElementType.IS_NOT_EXPRESSION || child1.type == ElementType.LIKE_EXPRESSION || child1.type == ElementType.LITERAL_EXPRESSION || child1.type == ElementType.LOGICAL_AND_EXPRESSION || child1.type == ElementType.LOGICAL_NOT_EXPRESSION || child1.type == ElementType.LOGICAL_OR_EXPRESSION || child1.type == ElementType.LOGICAL_XOR_EXPRESSION || child1.type == ElementType.MODULUS_EXPRESSION || child1.type == ElementType.MULTIPLICATIVE_EXPRESSION || child1.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || child1.type == ElementType.OBJECT_CREATION_EXPRESSION || child1.type == ElementType.PARENTHESIZED_EXPRESSION || child1.type == ElementType.REFERENCE_EXPRESSION || child1.type == ElementType.RELATIONAL_EXPRESSION || child1.type == ElementType.SHIFT_EXPRESSION || child1.type == ElementType.TYPE_OF_IS_EXPRESSION || child1.type == ElementType.UNARY_NEGATION_EXPRESSION)
        {
          // Step expression matched. In For i = 1 To 10 Step 2, seven filtered children come
          // before it: FOR, i, =, 1, To, 10 and STEP.
          if (child1 == child)
          {
            return STEP_EXPR;
          }
          child1 = GetNextFilteredChild(child1);
          if (child1 == null)
          {
            return 0;
          }
        }
        else
        {
          return 0;
        }
      }
      // Zero or more line terminators follow the header. Each one is passed over until the child
      // is found, and any of them can be the child being asked about.
      if (child1.type == TokenType.LINE_TERMINATOR)
      {
        if (child1.type == TokenType.LINE_TERMINATOR)
        {
            // The loop moves child1 on while it sits on a terminator and leaves it on the first
            // child after the run, which the block test below then checks.
            do
            {
                if (child1.type == TokenType.LINE_TERMINATOR)
                {
                    if (child1 == child)
                    {
                        return LINE_TERMINATOR;
                    }
                    child1 = GetNextFilteredChild(child1);
                    if (child1 == null)
                    {
                        // A run of terminators that ends the children, with no block after it,
                        // stops the walk here with 0.
                        return 0;
                    }
                }
                else
                {
                    return 0;
                }
            }
            while (child1.type == TokenType.LINE_TERMINATOR);
        }
      }
      // The block is required; the walk cannot reach the Next clause without it.
      if (child1.type == ElementType.BLOCK)
      {
        if (child1 == child)
        {
          return VB_BLOCK;
        }
        // The walk has to step past the block to reach the terminators and the Next clause that
        // may follow it.
        child1 = GetNextFilteredChild(child1);
        if (child1 == null)
        {
          return 0;
        }
      }
      else
      {
        // A non-block child here ends the walk. The Next clause can still get its role through the
        // type shortcut at the top.
        return 0;
      }
      // Zero or more line terminators may sit between the block and Next.
      if (child1.type == TokenType.LINE_TERMINATOR)
      {
        if (child1.type == TokenType.LINE_TERMINATOR)
        {
          // This is the same pass over a run of terminators as after the header, now between the
          // block and the Next clause. child1 is left on the first child after the run.
          do
          {
            if (child1.type == TokenType.LINE_TERMINATOR)
            {
              if (child1 == child)
              {
                return LINE_TERMINATOR;
              }
              child1 = GetNextFilteredChild(child1);
              if (child1 == null)
              {
                return 0;
              }
            }
            else
            {
              return 0;
            }
          }
          while (child1.type == TokenType.LINE_TERMINATOR);
        }
      }
      // The Next clause is optional and is the last slot.
      if (child1.type == ElementType.NEXT_CLAUSE)
      {
        if (child1.type == ElementType.NEXT_CLAUSE)
        {
          if (child1 == child)
          {
            return NEXT_CLAUSE;
          }
          // Any child after the Next clause is outside the grammar order. Stepping past Next and
          // still not having found the child leads to the final return 0.
          child1 = GetNextFilteredChild(child1);
          if (child1 == null)
          {
            return 0;
          }
        }
        else
        {
          return 0;
        }
      }
      // The child was not found by the walk, for example a child placed after the Next clause.
      return 0;
    }

    #region IForStatement Members

    /// <summary>
    /// The casts in these getters are explicit. A found child that lacks the interface throws
    /// InvalidCastException, while a null result passes through as null.
    /// </summary>
    public IBlockNode Block
    {
      get
      {
        // Any BLOCK child gets VB_BLOCK by type in GetChildRole, so Block can return the body even
        // when the header before it is malformed, a case in which SetBlock changes nothing.
        return (IBlockNode) FindChildByRole(VB_BLOCK);
      }
    }

    /// <summary>
    /// EndExpression and EndExpressionNode return the same END_EXPR child under two interfaces.
    /// </summary>
    public IExpression EndExpression
    {
      get
      {
        // Only a listed expression reached right after To gets END_EXPR. An end expression of an
        // unlisted kind gets role 0 and is not returned here.
        return (IExpression) FindChildByRole(END_EXPR);
      }
    }

    public IExpressionNode EndExpressionNode
    {
      get
      {
        return (IExpressionNode) FindChildByRole(END_EXPR);
      }
    }

    public ITokenNode EqSign
    {
      get
      {
        // The = token gets VB_EQ by type, so EqSign finds it even in a header that the position
        // walk cannot follow.
        return (ITokenNode) FindChildByRole(VB_EQ);
      }
    }

    public ITokenNode ForKeyword
    {
      get
      {
        // FOR_KEYWORD is given to a FOR token by type, and by position to the first filtered
        // child. For a well-formed loop both rules point at the same token.
        return (ITokenNode) FindChildByRole(FOR_KEYWORD);
      }
    }

    /// <summary>
    /// LoopVariable and LoopVariableNode return the same LOOP_VAR child, which is either a
    /// declaration or an expression.
    /// </summary>
    public IVBTreeNode LoopVariable
    {
      get
      {
        // A declaration gets LOOP_VAR by type, while an expression of the 13 kinds gets it only by
        // position right after the first child. The IVBTreeNode cast covers both forms.
        return (IVBTreeNode) FindChildByRole(LOOP_VAR);
      }
    }

    public IVBTreeNode LoopVariableNode
    {
      get
      {
        return (IVBTreeNode) FindChildByRole(LOOP_VAR);
      }
    }

    public INextClauseNode NextClause
    {
      get
      {
        // The Next clause gets its role by type, so NextClause finds it even when the header or
        // block before it would stop the walk.
        return (INextClauseNode) FindChildByRole(NEXT_CLAUSE);
      }
    }

    /// <summary>
    /// StartExpression and StartExpressionNode return the same START_EXPR child.
    /// </summary>
    public IExpression StartExpression
    {
      get
      {
        // Only a listed expression right after = is found here. The result is null when the start
        // slot is empty or holds an unlisted kind.
        return (IExpression) FindChildByRole(START_EXPR);
      }
    }

    public IExpressionNode StartExpressionNode
    {
      get
      {
        return (IExpressionNode) FindChildByRole(START_EXPR);
      }
    }

    /// <summary>
    /// StepExpression and StepExpressionNode return the same STEP_EXPR child. Both come back null
    /// or empty when the loop has no Step part.
    /// </summary>
    public IExpression StepExpression
    {
      get
      {
        // The step child is reached by position after STEP, so a listed expression that is not
        // preceded by STEP is never returned here.
        return (IExpression) FindChildByRole(STEP_EXPR);
      }
    }

    public IExpressionNode StepExpressionNode
    {
      get
      {
        return (IExpressionNode) FindChildByRole(STEP_EXPR);
      }
    }

    public ITokenNode StepKeyword
    {
      get
      {
        // STEP is matched by type, so StepKeyword can return a token while StepExpression is null.
        // For i = 1 To 10 Step with nothing after STEP is such a case.
        return (ITokenNode) FindChildByRole(STEP_KEYWORD);
      }
    }

    public ITokenNode ToKeyword
    {
      get
      {
        // To is matched by type, so ToKeyword finds it even when the start expression before it is
        // missing.
        return (ITokenNode) FindChildByRole(TO_KEYWORD);
      }
    }

    /// <summary>
    /// Returns the terminators from both runs, after the header and after the block, together in
    /// one array. EmptyArrays.EMPTY_ITokenNode is passed in as the default for when no child
    /// matches.
    /// </summary>
    public ITokenNode[] lineTerminator
    {
      get
      {
        // Example: For i = 1 To 10, a terminator, the block, a terminator and Next gives an array
        // of two, one terminator from each run.
        return (ITokenNode[]) FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode);
      }
    }

    /// <summary>
    /// Sets, inserts or removes the loop body. Like every setter here, it walks the children in
    /// GetChildRole's order, with anchor on the last matched child. It returns null without
    /// changing anything as soon as a required part is missing or of an unlisted kind. At the block
    /// slot there are three cases. If nothing is left, param is appended after anchor. If a BLOCK
    /// is there, param replaces it, or the block is deleted when param is null. If anything else is
    /// there, param is inserted before it. The result is the node ModificationUtil returns, not
    /// param. It is null both after a deletion and when nothing was done, so the return value
    /// cannot tell those two cases apart.
    /// </summary>
    public virtual IBlockNode SetBlock(IBlockNode param)
    {
      // anchor is the last child the walk has accepted. When the slot is at the end of the
      // children, param is appended right after it.
      TreeElement anchor;
      // firstChild is the candidate being tested. It is read as the filtered child right after
      // anchor before each slot test.
      TreeElement firstChild;
      // newChild stays null until a ModificationUtil call puts a node in place. Each early exit
      // returns it while it is still null.
      TreeElement newChild;
      // The cookie is created from IsPhysical() and disposed in finally. It is therefore released
      // on every path out, including each early return and any exception thrown by
      // ModificationUtil.
      WriteLockCookie writeLockCookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        // A null anchor makes GetNextFilteredChild start from the first child, just as
        // GetChildRole does.
        anchor = null;
        firstChild = GetNextFilteredChild(anchor);
        newChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          // A node with no filtered children returns null. SetBlock cannot build a loop from
          // nothing, even with a non-null param.
          return (IBlockNode) newChild;
        }
        // FOR must be the first filtered child; otherwise nothing is changed.
        if (firstChild.type == TokenType.FOR_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          // A first child that is not a FOR token returns null here. GetChildRole would still give
          // that child FOR_KEYWORD by position.
          return (IBlockNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          // A lone FOR leaves no loop variable to pass, so the walk cannot reach the block slot
          // and nothing changes.
          return (IBlockNode) newChild;
        }
        // Loop-variable slot. As in GetChildRole, it accepts a declaration or one of the 13
        // expression kinds.
        if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
        {
          // anchor has not moved yet, so this fetch returns the same declaration that was just
          // tested.
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
          {
            return (IBlockNode) newChild;
          }
          if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
          {
            // The loop variable is accepted and anchor moves onto it. The = token must come next.
            anchor = firstChild;
          }
          else
          {
            return (IBlockNode) newChild;
          }
        }
        else
        {
          // This is the same set of 13 kinds as in GetChildRole. The second test below lists them
          // in another order but covers the same kinds.
          if (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION)
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              return (IBlockNode) newChild;
            }
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)
            {
              anchor = firstChild;
            }
            else
            {
              return (IBlockNode) newChild;
            }
          }
          else
          {
            // newChild is still null at this point, so this exit gives the same result as the
            // other early exits.
            return null;
          }
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IBlockNode) newChild;
        }
        // = is required; without it the block slot cannot be found.
        if (firstChild.type == TokenType.EQ)
        {
          anchor = firstChild;
        }
        else
        {
          // Example: For i 1 To 10 has the literal 1 where = should be, so SetBlock stops here and
          // the tree is left as it was.
          return (IBlockNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IBlockNode) newChild;
        }
        // Start slot, using the 30-kind list.
        if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          // Example: in For i = 1 To 10, the literal 1 is accepted here and anchor moves onto it
          // before To is tested.
          anchor = firstChild;
        }
        else
        {
          // An unlisted start kind stops the block setter too, even though the block slot lies
          // several children further on.
          return (IBlockNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IBlockNode) newChild;
        }
        // To is required between the start and end expressions.
        if (firstChild.type == TokenType.TO_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (IBlockNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IBlockNode) newChild;
        }
        // End slot with the 30-kind list. An unlisted end expression makes SetBlock return null,
        // so the body of such a loop cannot be set through this method.
        if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          anchor = firstChild;
        }
        else
        {
          return (IBlockNode) newChild;
        }
        // STEP and its expression are optional. If the next child is not STEP, anchor stays on the
        // end expression.
        firstChild = GetNextFilteredChild(anchor);
        // A null here means the end expression is the last child. The walk then passes the
        // terminator test with anchor still on it, and a non-null param is appended after the end
        // expression.
        if (firstChild != null)
        {
          if (firstChild.type == TokenType.STEP_KEYWORD)
          {
            if (firstChild.type == TokenType.STEP_KEYWORD)
            {
              anchor = firstChild;
            }
            else
            {
              return (IBlockNode) newChild;
            }
            firstChild = GetNextFilteredChild(anchor);
            // A STEP with no expression after it leaves nothing to anchor on, so SetBlock returns
            // null without a change.
            if (firstChild == null)
            {
              return (IBlockNode) newChild;
            }
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
            {
              anchor = firstChild;
            }
            else
            {
              return (IBlockNode) newChild;
            }
          }
        }
        // These are the terminators after the header. anchor moves onto each one in turn, so the
        // block is looked for right after the last of them.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null)
        {
          if (firstChild.type == TokenType.LINE_TERMINATOR)
          {
            if (firstChild.type == TokenType.LINE_TERMINATOR)
            {
                do
                {
                    // On the first pass anchor is still on the header's last part, so this
                    // re-reads the terminator that was just tested.
                    firstChild = GetNextFilteredChild(anchor);
                    if (firstChild == null)
                    {
                        // Terminators that end the children leave no block slot past them, so the
                        // method returns null here and does not append param.
                        return (IBlockNode)newChild;
                    }
                    if (firstChild.type == TokenType.LINE_TERMINATOR)
                    {
                        anchor = firstChild;
                    }
                    else
                    {
                        // The first non-terminator ends the loop. anchor stays on the last
                        // terminator, and the fetch below gets this same child.
                        break;
                    }
                }
                while (firstChild.type == TokenType.LINE_TERMINATOR);
            }
          }
        }
        // Block slot reached.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          // There is nothing to remove and no place to put null, so the method returns without
          // changing anything.
          if (param == null)
          {
            return null;
          }
          // The block becomes the last child.
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (firstChild.type == ElementType.BLOCK)
        {
          // Whether param is null decides between replacing and deleting. The type of param itself
          // is not checked here.
          if (param != null)
          {
            // The existing block is replaced in place. The result is the node now in the tree.
            newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
          }
          else
          {
            // A null param removes the block. newChild stays null, so the call returns null.
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          // The slot holds some other child and param is null, so there is nothing to remove. The
          // method returns without touching that child.
          if (param == null)
          {
            return null;
          }
          // Another child occupies the slot, for example a Next clause. The block goes in front of
          // it, and that child is kept.
          newChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
          // anchor moves onto the kept child. The method's result is the inserted node, not that
          // child.
          anchor = firstChild;
        }
      }
      finally
      {
        writeLockCookie.Dispose();
      }
      // Reached after each of the three tree edits, when the cookie has already been disposed. The
      // node is cast back to IBlockNode for the caller.
      return (IBlockNode) newChild;
    }

    /// <summary>
    /// Sets, inserts or removes the end expression after To. The walk and rules match SetBlock, but
    /// only FOR, the loop variable, =, the start expression and To must be present and well formed.
    /// What follows the end slot is not checked. Example: in For i = 1 To 10, a param n replaces
    /// 10. With only For i = 1 To, param is appended after To.
    /// </summary>
    public virtual IExpression SetEndExpression(IExpression param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      TreeElement newChild;
      // The cookie is taken before any child is read, so the whole walk and the edit run under it.
      // IsPhysical() is passed straight through to WriteLockCookie.Create.
      WriteLockCookie writeLockCookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        firstChild = GetNextFilteredChild(anchor);
        newChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        // The same entry rule as the other setters applies: if the first child is not FOR, nothing
        // changes.
        if (firstChild.type == TokenType.FOR_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpression) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        // Loop-variable slot, tested with the same declaration and 13 expression kinds as in
        // SetBlock.
        if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
          {
            return (IExpression) newChild;
          }
          if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
          {
            anchor = firstChild;
          }
          else
          {
            return (IExpression) newChild;
          }
        }
        else
        {
          if (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION)
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              return (IExpression) newChild;
            }
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)
            {
              anchor = firstChild;
            }
            else
            {
              return (IExpression) newChild;
            }
          }
          else
          {
            // An unlisted kind after FOR ends this setter with null, so the end expression of a
            // loop with an odd loop variable cannot be set.
            return null;
          }
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        // = must follow the loop variable. For i 1 To 10, with = missing, returns null.
        if (firstChild.type == TokenType.EQ)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpression) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        // Start slot. An unlisted start expression stops the walk before To is reached, so nothing
        // changes.
        if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpression) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        // To is the last required part, and the end slot comes right after it.
        if (firstChild.type == TokenType.TO_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpression) newChild;
        }
        // End slot. An expression of a listed kind here is replaced or deleted. Any other child,
        // such as STEP or a line terminator, stays in place and param goes before it.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
          {
            return null;
          }
          // To was the last child, so the end expression is appended.
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          if (param != null)
          {
            // The result is the node ModificationUtil placed in the tree.
            newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
          }
          else
          {
            // A null param deletes the existing end expression, and the call then returns null.
            anchor = GetNextFilteredChild(firstChild);
            // Deleting leaves To directly before whatever followed, for example STEP, and newChild
            // stays null.
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          // Example: in For i = 1 To Step 2 the child after To is STEP. With a param n the result
          // is For i = 1 To n Step 2, and with a null param nothing changes.
          if (param == null)
          {
            return null;
          }
          newChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
      }
      finally
      {
        writeLockCookie.Dispose();
      }
      // Null when nothing changed, when the end expression was deleted, or on any early exit.
      // Otherwise it is the node now in the tree.
      return (IExpression) newChild;
    }

    /// <summary>
    /// Same steps as SetEndExpression, typed as IExpressionNode. Both edit the one END_EXPR slot,
    /// so a change made through either is seen by both getters.
    /// </summary>
    public virtual IExpressionNode SetEndExpressionNode(IExpressionNode param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      TreeElement newChild;
      // This method has its own cookie and does not call SetEndExpression. Each method takes and
      // releases its cookie by itself.
      WriteLockCookie writeLockCookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        firstChild = GetNextFilteredChild(anchor);
        newChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        if (firstChild.type == TokenType.FOR_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpressionNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        // From here to To, the checks are the same as in SetEndExpression, kind for kind.
        if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
          {
            return (IExpressionNode) newChild;
          }
          if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
          {
            anchor = firstChild;
          }
          else
          {
            return (IExpressionNode) newChild;
          }
        }
        else
        {
          if (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION)
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              return (IExpressionNode) newChild;
            }
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)
            {
              anchor = firstChild;
            }
            else
            {
              return (IExpressionNode) newChild;
            }
          }
          else
          {
            // Null when the child after FOR is neither a declaration nor one of the 13 expression
            // kinds.
            return null;
          }
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        if (firstChild.type == TokenType.EQ)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpressionNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpressionNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        if (firstChild.type == TokenType.TO_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpressionNode) newChild;
        }
        // End slot, handled as in SetEndExpression: param is appended after To, replaces or
        // deletes a listed expression, or is inserted before anything else.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
          {
            return null;
          }
          // To was the last child, so param becomes the new last child, right after To.
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          if (param != null)
          {
            newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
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
          // param goes in front of the child found after To, for example a STEP token, and that
          // child keeps its place.
          newChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
      }
      finally
      {
        writeLockCookie.Dispose();
      }
      // The cast is explicit, so a non-null node that lacks IExpressionNode would throw
      // InvalidCastException rather than come back as null.
      return (IExpressionNode) newChild;
    }

    /// <summary>
    /// Sets, inserts or removes the loop variable, which sits directly after FOR. If that slot
    /// holds a declaration or one of the 13 expression kinds, param of any kind replaces it, or the
    /// child is deleted when param is null. If the slot holds anything else, param is inserted
    /// before that child, right after FOR. Unlike the other setters, nothing after the loop
    /// variable is checked.
    /// </summary>
    public virtual IVBTreeNode SetLoopVariable(IVBTreeNode param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      TreeElement newChild;
      WriteLockCookie writeLockCookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        firstChild = GetNextFilteredChild(anchor);
        newChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IVBTreeNode) newChild;
        }
        // Only FOR has to be in place. This is the shortest walk of all the setters.
        if (firstChild.type == TokenType.FOR_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (IVBTreeNode) newChild;
        }
        // The child after FOR picks the branch: null or a declaration, one of the 13 expression
        // kinds, or anything else.
        firstChild = GetNextFilteredChild(anchor);
        // The slot holds an existing declaration. It is replaced by param, or deleted when param
        // is null.
        if (firstChild == null || firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
        {
          // anchor is still FOR, so this reads the same child again. A null here means FOR is the
          // only child.
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
          {
            if (param == null)
            {
              return null;
            }
            // Example: a node holding only FOR gets param appended as its second child.
            newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
          }
          else if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
          {
            if (param != null)
            {
              newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
            }
            else
            {
              // Deleting the variable leaves FOR directly before =. GetChildRole's walk and every
              // other setter then stop at that slot, and only SetLoopVariable can fill it again.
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
            newChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
            anchor = firstChild;
          }
        }
        else
        {
          // The slot holds an expression of one of the 13 listed kinds. It is replaced or deleted
          // the same way.
          if (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION)
          {
            // As in the declaration branch, anchor is still FOR, so this re-reads the expression
            // that was just tested.
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              if (param == null)
              {
                return null;
              }
              newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
            }
            else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)
            {
              if (param != null)
              {
                // Example: in For i = 1 To 10, with i of a listed kind, a param j takes i's place.
                // The result is the node ModificationUtil put there.
                newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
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
              newChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
              anchor = firstChild;
            }
          }
          else
          {
            // Neither kind follows FOR, for example when = comes right after it. A non-null param
            // is added after FOR, and the child already there is kept.
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              if (param == null)
              {
                return null;
              }
              newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
            }
            else if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
            {
              if (param != null)
              {
                newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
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
              // Example: in For = 1 To 10, param i goes in front of =, giving For i = 1 To 10.
              newChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
              anchor = firstChild;
            }
          }
        }
      }
      finally
      {
        writeLockCookie.Dispose();
      }
      // The explicit cast to IVBTreeNode applies to whatever node ModificationUtil returned.
      return (IVBTreeNode) newChild;
    }

    /// <summary>
    /// Sets, inserts or removes the Next clause, which is the last slot. The whole header and the
    /// block must be present and well formed before anything changes.
    /// </summary>
    public virtual INextClauseNode SetNextClause(INextClauseNode param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      TreeElement newChild;
      WriteLockCookie writeLockCookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        firstChild = GetNextFilteredChild(anchor);
        newChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (INextClauseNode) newChild;
        }
        if (firstChild.type == TokenType.FOR_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (INextClauseNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (INextClauseNode) newChild;
        }
        if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
          {
            return (INextClauseNode) newChild;
          }
          if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
          {
            anchor = firstChild;
          }
          else
          {
            return (INextClauseNode) newChild;
          }
        }
        else
        {
          if (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION)
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              return (INextClauseNode) newChild;
            }
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)
            {
              anchor = firstChild;
            }
            else
            {
              return (INextClauseNode) newChild;
            }
          }
          else
          {
            return null;
          }
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (INextClauseNode) newChild;
        }
        if (firstChild.type == TokenType.EQ)
        {
          anchor = firstChild;
        }
        else
        {
          return (INextClauseNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (INextClauseNode) newChild;
        }
        if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          anchor = firstChild;
        }
        else
        {
          return (INextClauseNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (INextClauseNode) newChild;
        }
        if (firstChild.type == TokenType.TO_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (INextClauseNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (INextClauseNode) newChild;
        }
        if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          anchor = firstChild;
        }
        else
        {
          return (INextClauseNode) newChild;
        }
        // The optional STEP part is checked with the same rules as in GetChildRole.
        firstChild = GetNextFilteredChild(anchor);
        // When the end expression is the last child, firstChild is null here. The walk goes on to
        // the terminator and block checks, which then return null because no block follows.
        if (firstChild != null)
        {
          if (firstChild.type == TokenType.STEP_KEYWORD)
          {
            // anchor is still on the end expression, so this re-reads the STEP token.
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              return (INextClauseNode) newChild;
            }
            if (firstChild.type == TokenType.STEP_KEYWORD)
            {
              anchor = firstChild;
            }
            else
            {
              return (INextClauseNode) newChild;
            }
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              // A trailing STEP with no expression ends the walk, and no Next clause is added.
              return (INextClauseNode) newChild;
            }
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
            {
              anchor = firstChild;
            }
            else
            {
              return (INextClauseNode) newChild;
            }
          }
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null)
        {
          // These are the terminators after the header. As in SetBlock, anchor ends on the last
          // one.
          if (firstChild.type == TokenType.LINE_TERMINATOR)
          {
            if (firstChild.type == TokenType.LINE_TERMINATOR)
            {
                do
                {
                    firstChild = GetNextFilteredChild(anchor);
                    if (firstChild == null)
                    {
                        // Terminators with nothing after them mean there is no block, so the
                        // method returns null without a change.
                        return (INextClauseNode)newChild;
                    }
                    if (firstChild.type == TokenType.LINE_TERMINATOR)
                    {
                        anchor = firstChild;
                    }
                    else
                    {
                        break;
                    }
                }
                while (firstChild.type == TokenType.LINE_TERMINATOR);
            }
          }
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (INextClauseNode) newChild;
        }
        // The block is required before the Next slot; without it the method returns null with no
        // change.
        if (firstChild.type == ElementType.BLOCK)
        {
          anchor = firstChild;
        }
        else
        {
          return (INextClauseNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild != null)
        {
          // Second run of terminators, between the block and Next. anchor ends on its last
          // terminator.
          if (firstChild.type == TokenType.LINE_TERMINATOR)
          {
            if (firstChild.type == TokenType.LINE_TERMINATOR)
            {
                do
                {
                    firstChild = GetNextFilteredChild(anchor);
                    if (firstChild == null)
                    {
                        // Example: For i = 1 To 10, a terminator, the block and a terminator with
                        // no Next. The run reaches the end here and the method returns null, so no
                        // Next clause is appended after a trailing terminator.
                        return (INextClauseNode)newChild;
                    }
                    if (firstChild.type == TokenType.LINE_TERMINATOR)
                    {
                        anchor = firstChild;
                    }
                    else
                    {
                        break;
                    }
                }
                while (firstChild.type == TokenType.LINE_TERMINATOR);
            }
          }
        }
        // Next slot. If nothing follows, param is appended. If a NEXT_CLAUSE is there, it is
        // replaced by param or deleted when param is null. Otherwise param goes before whatever
        // follows.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
          {
            return null;
          }
          // This path is taken only when the block is the last child with no terminator after it.
          // param is appended as the new last child.
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (firstChild.type == ElementType.NEXT_CLAUSE)
        {
          if (param != null)
          {
            // An existing Next clause is swapped for param in place, so the children before it
            // keep their positions.
            newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
          }
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            // Removing Next leaves the block, or its trailing terminators, as the last children.
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          if (param == null)
          {
            return null;
          }
          // A child that is neither a terminator nor a NEXT_CLAUSE keeps its place, and param goes
          // in front of it.
          newChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
      }
      finally
      {
        writeLockCookie.Dispose();
      }
      return (INextClauseNode) newChild;
    }

    /// <summary>
    /// Sets, inserts or removes the start expression after =. It needs FOR, the loop variable and =
    /// in place; the later parts are not checked. Example: in For i = 1 To 10, a param k replaces
    /// 1.
    /// </summary>
    public virtual IExpression SetStartExpression(IExpression param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      TreeElement newChild;
      WriteLockCookie writeLockCookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        firstChild = GetNextFilteredChild(anchor);
        newChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        if (firstChild.type == TokenType.FOR_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpression) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
          {
            return (IExpression) newChild;
          }
          if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
          {
            anchor = firstChild;
          }
          else
          {
            return (IExpression) newChild;
          }
        }
        else
        {
          if (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION)
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              return (IExpression) newChild;
            }
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)
            {
              anchor = firstChild;
            }
            else
            {
              return (IExpression) newChild;
            }
          }
          else
          {
            // As in the other setters, an unlisted child after FOR returns null and leaves the
            // tree unchanged.
            return null;
          }
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        // = is the last required part, and the start slot comes right after it.
        if (firstChild.type == TokenType.EQ)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpression) newChild;
        }
        // Start slot. A listed expression is replaced or deleted. Any other child, such as To,
        // stays in place and param goes before it.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
          {
            return null;
          }
          // = was the last child, so the start expression is appended.
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          if (param != null)
          {
            newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
          }
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            // Deleting the start expression leaves = directly before To. GetChildRole's walk then
            // stops at To with 0, so the end and step expressions lose their position-based roles.
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          if (param == null)
          {
            return null;
          }
          // Example: in For i = To 10 the child after = is To, so param k is inserted before it,
          // giving For i = k To 10.
          newChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
      }
      finally
      {
        writeLockCookie.Dispose();
      }
      return (IExpression) newChild;
    }

    /// <summary>
    /// Same steps as SetStartExpression, typed as IExpressionNode. Both edit the START_EXPR slot.
    /// </summary>
    public virtual IExpressionNode SetStartExpressionNode(IExpressionNode param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      TreeElement newChild;
      WriteLockCookie writeLockCookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        firstChild = GetNextFilteredChild(anchor);
        newChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        if (firstChild.type == TokenType.FOR_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpressionNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
          {
            return (IExpressionNode) newChild;
          }
          if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
          {
            anchor = firstChild;
          }
          else
          {
            return (IExpressionNode) newChild;
          }
        }
        else
        {
          if (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION)
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              return (IExpressionNode) newChild;
            }
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)
            {
              anchor = firstChild;
            }
            else
            {
              return (IExpressionNode) newChild;
            }
          }
          else
          {
            return null;
          }
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        if (firstChild.type == TokenType.EQ)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpressionNode) newChild;
        }
        // Start slot, with the same four outcomes as in SetStartExpression: append, replace,
        // delete, or insert before the child found.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
          {
            return null;
          }
          // = was the last child, so param is appended after it.
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          if (param != null)
          {
            newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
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
          newChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
      }
      finally
      {
        writeLockCookie.Dispose();
      }
      // The cast is explicit, so a non-null node that lacks IExpressionNode throws rather than
      // coming back as null.
      return (IExpressionNode) newChild;
    }

    /// <summary>
    /// Sets or replaces the step expression. It needs the whole header through the end expression
    /// to be present and well formed. It changes the tree only when the end expression is the last
    /// child or is followed by a STEP keyword. If anything else follows the end expression, null
    /// comes back and nothing is changed.
    /// </summary>
    public virtual IExpression SetStepExpression(IExpression param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      TreeElement newChild;
      WriteLockCookie writeLockCookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        firstChild = GetNextFilteredChild(anchor);
        newChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        if (firstChild.type == TokenType.FOR_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpression) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
          {
            return (IExpression) newChild;
          }
          if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
          {
            anchor = firstChild;
          }
          else
          {
            return (IExpression) newChild;
          }
        }
        else
        {
          if (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION)
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              return (IExpression) newChild;
            }
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)
            {
              anchor = firstChild;
            }
            else
            {
              return (IExpression) newChild;
            }
          }
          else
          {
            return null;
          }
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        if (firstChild.type == TokenType.EQ)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpression) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpression) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        if (firstChild.type == TokenType.TO_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpression) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        // The end expression is required. Without it, or with an unlisted one, no Step part can be
        // added.
        if (firstChild == null)
        {
          return (IExpression) newChild;
        }
        if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpression) newChild;
        }
        // What follows the end expression picks the path: nothing, a STEP keyword, or anything
        // else.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          // Here the end expression is the last child. An error element is appended after it and
          // becomes both the anchor and the provisional result, and the step expression is then
          // placed after that element.
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
        }
        else if (firstChild.type == TokenType.STEP_KEYWORD)
        {
          // With a param, the existing STEP keyword is kept and becomes the anchor. The expression
          // after it is then replaced, or param is put directly after the keyword.
          if (param != null)
          {
            anchor = firstChild;
          }
          else
          {
            // With a null param, the STEP keyword itself is deleted and anchor stays on the end
            // expression, so the step expression after it is removed next.
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          // Example: in For i = 1 To 10 followed by a terminator and a block, the terminator comes
          // right after the end expression, so this method returns null and adds nothing.
          return (IExpression) newChild;
        }
        // Step slot after the keyword. It follows the same append, replace, delete or insert rules
        // as the other expression slots.
        firstChild = GetNextFilteredChild(anchor);
        // When STEP was the last child, param is appended right after it. On the error-element
        // path, param goes after that element instead.
        if (firstChild == null)
        {
          if (param == null)
          {
            return null;
          }
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          if (param != null)
          {
            // Example: in For i = 1 To 10 Step 2, a param 3 replaces 2, and the STEP keyword stays
            // where it is.
            newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
          }
          else
          {
            anchor = GetNextFilteredChild(firstChild);
            // With a null param the STEP keyword was deleted above, so this removes the step
            // expression as well. For i = 1 To 10 Step 2 becomes For i = 1 To 10.
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          if (param == null)
          {
            return null;
          }
          // A STEP followed by a child that is not a listed expression, such as a terminator, gets
          // param inserted between the two.
          newChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
      }
      finally
      {
        writeLockCookie.Dispose();
      }
      return (IExpression) newChild;
    }

    /// <summary>
    /// Same steps as SetStepExpression, typed as IExpressionNode. Both edit the STEP_EXPR slot.
    /// </summary>
    public virtual IExpressionNode SetStepExpressionNode(IExpressionNode param)
    {
      TreeElement anchor;
      TreeElement firstChild;
      TreeElement newChild;
      WriteLockCookie writeLockCookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        anchor = null;
        firstChild = GetNextFilteredChild(anchor);
        newChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        if (firstChild.type == TokenType.FOR_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpressionNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
          {
            return (IExpressionNode) newChild;
          }
          if (firstChild.type == ElementType.LOOP_CONTROL_VARIABLE_DECLARATION)
          {
            anchor = firstChild;
          }
          else
          {
            return (IExpressionNode) newChild;
          }
        }
        else
        {
          if (firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION)
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              return (IExpressionNode) newChild;
            }
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)
            {
              anchor = firstChild;
            }
            else
            {
              return (IExpressionNode) newChild;
            }
          }
          else
          {
            return null;
          }
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        if (firstChild.type == TokenType.EQ)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpressionNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpressionNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        if (firstChild.type == TokenType.TO_KEYWORD)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpressionNode) newChild;
        }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          return (IExpressionNode) newChild;
        }
        if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          anchor = firstChild;
        }
        else
        {
          return (IExpressionNode) newChild;
        }
        // The same three-way choice after the end expression as in SetStepExpression: nothing,
        // STEP, or any other child.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          // As in SetStepExpression, an error element is appended after a trailing end expression
          // and serves as the anchor and provisional result.
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, TreeElementFactory.CreateErrorElement(string.Empty));
        }
        else if (firstChild.type == TokenType.STEP_KEYWORD)
        {
          if (param != null)
          {
            // STEP is kept as the anchor, so the step expression after it is then replaced or
            // added.
            anchor = firstChild;
          }
          else
          {
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          return (IExpressionNode) newChild;
        }
        // Step slot, handled as in SetStepExpression. The anchor is STEP, the error element or the
        // end expression, depending on the path taken above.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
          {
            return null;
          }
          // param lands right after whatever anchor is at this point, either the kept STEP keyword
          // or the appended error element.
          newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        }
        else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          if (param != null)
          {
            newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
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
          newChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
      }
      finally
      {
        writeLockCookie.Dispose();
      }
      // The explicit cast applies to the node ModificationUtil returned, and null passes through
      // unchanged.
      return (IExpressionNode) newChild;
    }

    #endregion

    /// <summary>
    /// Fixed text; it does not reflect the loop's contents.
    /// </summary>
    public override string ToString()
    {
      return "IForStatement";
    }
  }
}
