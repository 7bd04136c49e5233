/*
 * Implements the syntax-tree node for a two-operand addition or subtraction, whose filtered
 * children are expected in the order left operand, a PLUS or MINUS token, right operand.
 * GetChildRole assigns each child one of three role numbers by walking the filtered children from
 * the start in that order. The getters find children by those roles and cast them to the requested
 * interface. The setters repeat the same walk to locate a slot, then replace, delete or insert an
 * operand there inside a write lock. A malformed sequence makes GetChildRole return 0 and the
 * setters return null.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Parse-tree node typed as ADDITIVE_EXPRESSION; it serves both as the PSI element
  /// (IAdditiveExpression) and as the tree node (IAdditiveExpressionNode), so each accessor has a
  /// pair for the two views.
  /// </summary>
  internal class AdditiveExpressionStub : VBBinaryExpressionBase, IAdditiveExpressionNode, IAdditiveExpression
  {
    /// <summary>
    /// Role number of the left operand; GetChildRole returns it and LeftExpr and LeftExprNode look
    /// it up, while 0 means no role.
    /// </summary>
    public const short VB_OP1 = 23;
    /// <summary>
    /// Role number shared by the PLUS and MINUS tokens, so OpSign does not tell which of the two it
    /// found; callers inspect the token itself.
    /// </summary>
    public const short VB_OP_SIGN = 24;
    /// <summary>
    /// Role number of the right operand, used by GetChildRole, RightExpr and RightExprNode.
    /// </summary>
    public const short VB_OP2 = 25;

    /// <summary>
    /// Passes the element type to the base so type checks like those in GetChildRole recognise this
    /// node as an additive expression.
    /// </summary>
    internal AdditiveExpressionStub()
      : base(ElementType.ADDITIVE_EXPRESSION)
    {
    }

    /// <summary>
    /// Double dispatch: hands this node to the element visitor's additive-expression callback.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitAdditiveExpression(this);
    }

    /// <summary>
    /// Same dispatch for the tree-node visitor, which gets the node view of this object.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitAdditiveExpressionNode(this);
    }

    /// <summary>
    /// Worked example for "a + b" with children a (REFERENCE_EXPRESSION), '+', b: asking for a
    /// stops at the first slot and returns 23; asking for b passes a, passes '+', and matches the
    /// third slot, returning 25. A child outside the three slots, or any child when the first slot
    /// holds a non-expression, gets 0.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      // Any PLUS or MINUS token gets the sign role at once, before the walk and before the parent
      // check, whatever its position.
      if (child.type == TokenType.PLUS)
        return VB_OP_SIGN;
      if (child.type == TokenType.MINUS)
        return VB_OP_SIGN;
      // Starts the walk at the first filtered child; a null anchor means "from the beginning".
      TreeElement expr = GetNextFilteredChild(null);
      // A node with no filtered children gives no child a role.
      if (expr == null)
        return 0;
      // A node that is not a direct child of this one never gets a role, even if it happens to be
      // the same kind as an operand.
      if (child.parent != this)
        return 0;
      // The first slot accepts these thirty expression kinds only; if it holds anything else, the
      // walk stops and the child has no role.
      if (expr.type == ElementType.ADDITIVE_EXPRESSION || expr.type == ElementType.ADDRESS_OF_EXPRESSION || expr.type == ElementType.ARRAY_CREATION_EXPRESSION || expr.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || expr.type == ElementType.CAST_EXPRESSION || expr.type == ElementType.CONCATENATION_EXPRESSION || expr.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || expr.type == ElementType.EXPONENTIATION_EXPRESSION || expr.type == ElementType.GET_TYPE_EXPRESSION || expr.type == ElementType.INDEX_EXPRESSION || expr.type == ElementType.INSTANCE_EXPRESSION || expr.type == ElementType.INTEGER_DIVISION_EXPRESSION || expr.type == ElementType.IS_EXPRESSION || expr.type == ElementType.IS_NOT_EXPRESSION || expr.type == ElementType.LIKE_EXPRESSION || expr.type == ElementType.LITERAL_EXPRESSION || expr.type == ElementType.LOGICAL_AND_EXPRESSION || expr.type == ElementType.LOGICAL_NOT_EXPRESSION || expr.type == ElementType.LOGICAL_OR_EXPRESSION || expr.type == ElementType.LOGICAL_XOR_EXPRESSION || expr.type == ElementType.MODULUS_EXPRESSION || expr.type == ElementType.MULTIPLICATIVE_EXPRESSION || expr.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || expr.type == ElementType.OBJECT_CREATION_EXPRESSION || expr.type == ElementType.PARENTHESIZED_EXPRESSION || expr.type == ElementType.REFERENCE_EXPRESSION || expr.type == ElementType.RELATIONAL_EXPRESSION || expr.type == ElementType.SHIFT_EXPRESSION || expr.type == ElementType.TYPE_OF_IS_EXPRESSION || expr.type == ElementType.UNARY_NEGATION_EXPRESSION)
      {
        if (expr == child)
          return VB_OP1;
        // Moves past the left operand; if nothing follows, the sign and right operand slots are
        // empty, so the child cannot be in them.
        expr = GetNextFilteredChild(expr);
        if (expr == null)
          return 0;
      }
      else
        return 0;
      
      // Sign slot: the inner test repeats the outer one and always succeeds, so the branch only
      // checks whether the child is this token and then advances.
      if (expr.type == TokenType.PLUS)
      {
        if (expr.type == TokenType.PLUS)
        {
          if (expr == child)
            return VB_OP_SIGN;
          // Steps past the PLUS token to the right operand slot; no further child means there is
          // no right operand.
          expr = GetNextFilteredChild(expr);
          if (expr == null)
            return 0;
        }
        else
          return 0;
      }
      else if (expr.type == TokenType.MINUS)
      {
        // Same handling as the PLUS branch, for a MINUS sign.
        if (expr.type == TokenType.MINUS)
        {
          if (expr == child)
            return VB_OP_SIGN;
          expr = GetNextFilteredChild(expr);
          if (expr == null)
            return 0;
        }
        else
          return 0;
      }
      else
        return 0;
      
      // Right operand slot: the same thirty expression kinds as the left slot, checked after the
      // sign.
      if (expr.type == ElementType.ADDITIVE_EXPRESSION || expr.type == ElementType.ADDRESS_OF_EXPRESSION || expr.type == ElementType.ARRAY_CREATION_EXPRESSION || expr.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || expr.type == ElementType.CAST_EXPRESSION || expr.type == ElementType.CONCATENATION_EXPRESSION || expr.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || expr.type == ElementType.EXPONENTIATION_EXPRESSION || expr.type == ElementType.GET_TYPE_EXPRESSION || expr.type == ElementType.INDEX_EXPRESSION || expr.type == ElementType.INSTANCE_EXPRESSION || expr.type == ElementType.INTEGER_DIVISION_EXPRESSION || expr.type == ElementType.IS_EXPRESSION || expr.type == ElementType.IS_NOT_EXPRESSION || expr.type == ElementType.LIKE_EXPRESSION || expr.type == ElementType.LITERAL_EXPRESSION || expr.type == ElementType.LOGICAL_AND_EXPRESSION || expr.type == ElementType.LOGICAL_NOT_EXPRESSION || expr.type == ElementType.LOGICAL_OR_EXPRESSION || expr.type == ElementType.LOGICAL_XOR_EXPRESSION || expr.type == ElementType.MODULUS_EXPRESSION || expr.type == ElementType.MULTIPLICATIVE_EXPRESSION || expr.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || expr.type == ElementType.OBJECT_CREATION_EXPRESSION || expr.type == ElementType.PARENTHESIZED_EXPRESSION || expr.type == ElementType.REFERENCE_EXPRESSION || expr.type == ElementType.RELATIONAL_EXPRESSION || expr.type == ElementType.SHIFT_EXPRESSION || expr.type == ElementType.TYPE_OF_IS_EXPRESSION || expr.type == ElementType.UNARY_NEGATION_EXPRESSION)
      {
        if (expr == child)
          return VB_OP2;
        // Stepping past the right operand cannot lead to a role; both outcomes end at 0, so
        // children after the third slot never get one.
        expr = GetNextFilteredChild(expr);
        if (expr == null)
          return 0;
      }
      else
        return 0;
      return 0;
    }

    /// <summary>
    /// Returns the child with role 23 cast to IExpression; no such child gives null, and a child
    /// with that role that does not implement the interface makes the cast throw
    /// InvalidCastException.
    /// </summary>
    public IExpression LeftExpr
    {
      get { return ((IExpression) (FindChildByRole(VB_OP1))); }
    }

    /// <summary>
    /// Node view of the left operand, found by the same role lookup as LeftExpr.
    /// </summary>
    public IExpressionNode LeftExprNode
    {
      get { return ((IExpressionNode) (FindChildByRole(VB_OP1))); }
    }

    /// <summary>
    /// Returns the PLUS or MINUS token; check its type to tell addition from subtraction.
    /// </summary>
    public ITokenNode OpSign
    {
      get { return ((ITokenNode) (FindChildByRole(VB_OP_SIGN))); }
    }

    /// <summary>
    /// Returns the child with role 25 as IExpression, or null when the right operand is missing.
    /// </summary>
    public IExpression RightExpr
    {
      get { return ((IExpression) (FindChildByRole(VB_OP2))); }
    }

    /// <summary>
    /// Node view of the right operand, found by the same role lookup as RightExpr.
    /// </summary>
    public IExpressionNode RightExprNode
    {
      get { return ((IExpressionNode) (FindChildByRole(VB_OP2))); }
    }

    /// <summary>
    /// Puts param into the first slot: replaces an existing left operand, deletes it when param is
    /// null, or inserts param when the slot is empty or holds a non-expression. Returns the node
    /// now in the tree, or null when nothing was added.
    /// </summary>
    public virtual IExpression SetLeftExpr(IExpression param)
    {
      // The write lock is held for the whole edit and disposed when the using block exits,
      // including on exceptions; IsPhysical() is passed to Create, so the kind of lock taken
      // depends on that flag.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement current = null;    
        current = GetNextFilteredChild(anchor);
        TreeElement last = null;
        // Repeats the previous call with the same null anchor, so current is still the first
        // filtered child.
        current = GetNextFilteredChild(anchor);
        // Empty node: with nothing to replace, a null param is a no-op and otherwise param is
        // added with a null anchor.
        if (current == null)
        {
          if (param == null)
            return null;
          last = anchor = ((TreeElement) (ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param)));
        }
        else if (current.type == ElementType.OBJECT_CREATION_EXPRESSION || current.type == ElementType.LOGICAL_XOR_EXPRESSION || current.type == ElementType.UNARY_NEGATION_EXPRESSION || current.type == ElementType.INDEX_EXPRESSION || current.type == ElementType.CONCATENATION_EXPRESSION || current.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || current.type == ElementType.IS_EXPRESSION || current.type == ElementType.INTEGER_DIVISION_EXPRESSION || current.type == ElementType.PARENTHESIZED_EXPRESSION || current.type == ElementType.MODULUS_EXPRESSION || current.type == ElementType.LOGICAL_OR_EXPRESSION || current.type == ElementType.IS_NOT_EXPRESSION || current.type == ElementType.ADDRESS_OF_EXPRESSION || current.type == ElementType.RELATIONAL_EXPRESSION || current.type == ElementType.MULTIPLICATIVE_EXPRESSION || current.type == ElementType.EXPONENTIATION_EXPRESSION || current.type == ElementType.LOGICAL_NOT_EXPRESSION || current.type == ElementType.REFERENCE_EXPRESSION || current.type == ElementType.TYPE_OF_IS_EXPRESSION || current.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || current.type == ElementType.CAST_EXPRESSION || current.type == ElementType.LOGICAL_AND_EXPRESSION || current.type == ElementType.GET_TYPE_EXPRESSION || current.type == ElementType.SHIFT_EXPRESSION || current.type == ElementType.INSTANCE_EXPRESSION || current.type == ElementType.ARRAY_CREATION_EXPRESSION || current.type == ElementType.LITERAL_EXPRESSION || current.type == ElementType.ADDITIVE_EXPRESSION || current.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || current.type == ElementType.LIKE_EXPRESSION)
        {
          // Replace keeps the operand's position; the node returned by ReplaceChild, not param
          // itself, is what the method returns.
          if (param != null)
            last = anchor = ((TreeElement) (ModificationUtil.ReplaceChild(current, (ITreeNode) param)));
          else
          {
            // Clearing the operand: the child is deleted and last stays null, so the method
            // returns null.
            anchor = GetNextFilteredChild(current);
            ModificationUtil.DeleteChild(current);
          }
        }
        else
        {
          // The first slot holds something that is not an operand, for example the sign of "+ b":
          // param goes in front of it, giving "x + b".
          if (param == null)
            return null;
          last = ((TreeElement) (ModificationUtil.AddChildBefore(current, (ITreeNode) param)));
          anchor = current;
        }
        // Casts the inserted or replacing node to IExpression; after a deletion or no-op this is
        // null.
        return ((IExpression) (last));
      }
    }

    /// <summary>
    /// Node-typed twin of SetLeftExpr with the same slot rules and results, accepting and returning
    /// IExpressionNode.
    /// </summary>
    public virtual IExpressionNode SetLeftExprNode(IExpressionNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement current = null;    
        current = GetNextFilteredChild(anchor);
        TreeElement last = null;
        current = GetNextFilteredChild(anchor);
        if (current == null)
        {
          if (param == null)
            return null;
          last = anchor = ((TreeElement) (ModificationUtil.AddChildAfter(this, anchor, param)));
        }
        else if (current.type == ElementType.OBJECT_CREATION_EXPRESSION || current.type == ElementType.LOGICAL_XOR_EXPRESSION || current.type == ElementType.UNARY_NEGATION_EXPRESSION || current.type == ElementType.INDEX_EXPRESSION || current.type == ElementType.CONCATENATION_EXPRESSION || current.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || current.type == ElementType.IS_EXPRESSION || current.type == ElementType.INTEGER_DIVISION_EXPRESSION || current.type == ElementType.PARENTHESIZED_EXPRESSION || current.type == ElementType.MODULUS_EXPRESSION || current.type == ElementType.LOGICAL_OR_EXPRESSION || current.type == ElementType.IS_NOT_EXPRESSION || current.type == ElementType.ADDRESS_OF_EXPRESSION || current.type == ElementType.RELATIONAL_EXPRESSION || current.type == ElementType.MULTIPLICATIVE_EXPRESSION || current.type == ElementType.EXPONENTIATION_EXPRESSION || current.type == ElementType.LOGICAL_NOT_EXPRESSION || current.type == ElementType.REFERENCE_EXPRESSION || current.type == ElementType.TYPE_OF_IS_EXPRESSION || current.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || current.type == ElementType.CAST_EXPRESSION || current.type == ElementType.LOGICAL_AND_EXPRESSION || current.type == ElementType.GET_TYPE_EXPRESSION || current.type == ElementType.SHIFT_EXPRESSION || current.type == ElementType.INSTANCE_EXPRESSION || current.type == ElementType.ARRAY_CREATION_EXPRESSION || current.type == ElementType.LITERAL_EXPRESSION || current.type == ElementType.ADDITIVE_EXPRESSION || current.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || current.type == ElementType.LIKE_EXPRESSION)
        {
          if (param != null)
            last = anchor = ((TreeElement) (ModificationUtil.ReplaceChild(current, param)));
          else
          {
            anchor = GetNextFilteredChild(current);
            ModificationUtil.DeleteChild(current);
          }
        }
        else
        {
          if (param == null)
            return null;
          last = ((TreeElement) (ModificationUtil.AddChildBefore(current, param)));
          anchor = current;
        }
        return ((IExpressionNode) (last));
      }
    }

    /// <summary>
    /// Walks left operand, then sign, then acts on the slot after the sign the same way SetLeftExpr
    /// acts on the first slot. If the left operand or sign is missing or of the wrong kind, the
    /// method returns null and leaves the tree unchanged.
    /// </summary>
    public virtual IExpression SetRightExpr(IExpression param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement current = null;    
        current = GetNextFilteredChild(anchor);
        TreeElement last = null;
        current = GetNextFilteredChild(anchor);
        // A node with no children gets no right operand, because the walk needs a left operand and
        // a sign to anchor it.
        if (current == null)
          return ((IExpression) (last));
        // The left operand must be one of the thirty expression kinds; anchoring on it lets the
        // next lookup land on the sign.
        if (current.type == ElementType.OBJECT_CREATION_EXPRESSION || current.type == ElementType.LOGICAL_XOR_EXPRESSION || current.type == ElementType.UNARY_NEGATION_EXPRESSION || current.type == ElementType.INDEX_EXPRESSION || current.type == ElementType.CONCATENATION_EXPRESSION || current.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || current.type == ElementType.IS_EXPRESSION || current.type == ElementType.INTEGER_DIVISION_EXPRESSION || current.type == ElementType.PARENTHESIZED_EXPRESSION || current.type == ElementType.MODULUS_EXPRESSION || current.type == ElementType.LOGICAL_OR_EXPRESSION || current.type == ElementType.IS_NOT_EXPRESSION || current.type == ElementType.ADDRESS_OF_EXPRESSION || current.type == ElementType.RELATIONAL_EXPRESSION || current.type == ElementType.MULTIPLICATIVE_EXPRESSION || current.type == ElementType.EXPONENTIATION_EXPRESSION || current.type == ElementType.LOGICAL_NOT_EXPRESSION || current.type == ElementType.REFERENCE_EXPRESSION || current.type == ElementType.TYPE_OF_IS_EXPRESSION || current.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || current.type == ElementType.CAST_EXPRESSION || current.type == ElementType.LOGICAL_AND_EXPRESSION || current.type == ElementType.GET_TYPE_EXPRESSION || current.type == ElementType.SHIFT_EXPRESSION || current.type == ElementType.INSTANCE_EXPRESSION || current.type == ElementType.ARRAY_CREATION_EXPRESSION || current.type == ElementType.LITERAL_EXPRESSION || current.type == ElementType.ADDITIVE_EXPRESSION || current.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || current.type == ElementType.LIKE_EXPRESSION)
          anchor = current;
        else
          return ((IExpression) (last));
        // The sign slot must follow the left operand directly among the filtered children.
        current = GetNextFilteredChild(anchor);
        if (current == null)
          return ((IExpression) (last));
        // The lookup inside each branch uses the same anchor and returns the same token again, so
        // its check always passes and the anchor moves onto the sign; a child that is neither PLUS
        // nor MINUS returns null.
        if (current.type == TokenType.PLUS)
        {
          current = GetNextFilteredChild(anchor);
          if (current == null)
            return ((IExpression) (last));
          if (current.type == TokenType.PLUS)
            anchor = current;
          else
            return ((IExpression) (last));
        }
        else if (current.type == TokenType.MINUS)
        {
          current = GetNextFilteredChild(anchor);
          if (current == null)
            return ((IExpression) (last));
          if (current.type == TokenType.MINUS)
            anchor = current;
          else
            return ((IExpression) (last));
        }
        else
          return null;
        // Slot after the sign: this is where the right operand belongs.
        current = GetNextFilteredChild(anchor);
        // Missing right operand, as in "a +": a non-null param is added after the sign, giving "a
        // + x".
        if (current == null)
        {
          if (param == null)
            return null;
          last = anchor = ((TreeElement) (ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param)));
        }
        else if (current.type == ElementType.OBJECT_CREATION_EXPRESSION || current.type == ElementType.LOGICAL_XOR_EXPRESSION || current.type == ElementType.UNARY_NEGATION_EXPRESSION || current.type == ElementType.INDEX_EXPRESSION || current.type == ElementType.CONCATENATION_EXPRESSION || current.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || current.type == ElementType.IS_EXPRESSION || current.type == ElementType.INTEGER_DIVISION_EXPRESSION || current.type == ElementType.PARENTHESIZED_EXPRESSION || current.type == ElementType.MODULUS_EXPRESSION || current.type == ElementType.LOGICAL_OR_EXPRESSION || current.type == ElementType.IS_NOT_EXPRESSION || current.type == ElementType.ADDRESS_OF_EXPRESSION || current.type == ElementType.RELATIONAL_EXPRESSION || current.type == ElementType.MULTIPLICATIVE_EXPRESSION || current.type == ElementType.EXPONENTIATION_EXPRESSION || current.type == ElementType.LOGICAL_NOT_EXPRESSION || current.type == ElementType.REFERENCE_EXPRESSION || current.type == ElementType.TYPE_OF_IS_EXPRESSION || current.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || current.type == ElementType.CAST_EXPRESSION || current.type == ElementType.LOGICAL_AND_EXPRESSION || current.type == ElementType.GET_TYPE_EXPRESSION || current.type == ElementType.SHIFT_EXPRESSION || current.type == ElementType.INSTANCE_EXPRESSION || current.type == ElementType.ARRAY_CREATION_EXPRESSION || current.type == ElementType.LITERAL_EXPRESSION || current.type == ElementType.ADDITIVE_EXPRESSION || current.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || current.type == ElementType.LIKE_EXPRESSION)
        {
          // An existing right operand is replaced in place, or deleted when param is null, in
          // which case the method returns null.
          if (param != null)
            last = anchor = ((TreeElement) (ModificationUtil.ReplaceChild(current, (ITreeNode) param)));
          else
          {
            anchor = GetNextFilteredChild(current);
            ModificationUtil.DeleteChild(current);
          }
        }
        else
        {
          // The slot holds something other than an operand: param is inserted before it, and that
          // child moves after the new operand.
          if (param == null)
            return null;
          last = ((TreeElement) (ModificationUtil.AddChildBefore(current, (ITreeNode) param)));
          anchor = current;
        }
        // Returns the node now in the right operand slot, or null after a deletion.
        return ((IExpression) (last));
      }
    }

    /// <summary>
    /// Node-typed twin of SetRightExpr with the same walk, preconditions and results, accepting and
    /// returning IExpressionNode.
    /// </summary>
    public virtual IExpressionNode SetRightExprNode(IExpressionNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement current = null;    
        current = GetNextFilteredChild(anchor);
        TreeElement last = null;
        current = GetNextFilteredChild(anchor);
        if (current == null)
          return ((IExpressionNode) (last));
        if (current.type == ElementType.OBJECT_CREATION_EXPRESSION || current.type == ElementType.LOGICAL_XOR_EXPRESSION || current.type == ElementType.UNARY_NEGATION_EXPRESSION || current.type == ElementType.INDEX_EXPRESSION || current.type == ElementType.CONCATENATION_EXPRESSION || current.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || current.type == ElementType.IS_EXPRESSION || current.type == ElementType.INTEGER_DIVISION_EXPRESSION || current.type == ElementType.PARENTHESIZED_EXPRESSION || current.type == ElementType.MODULUS_EXPRESSION || current.type == ElementType.LOGICAL_OR_EXPRESSION || current.type == ElementType.IS_NOT_EXPRESSION || current.type == ElementType.ADDRESS_OF_EXPRESSION || current.type == ElementType.RELATIONAL_EXPRESSION || current.type == ElementType.MULTIPLICATIVE_EXPRESSION || current.type == ElementType.EXPONENTIATION_EXPRESSION || current.type == ElementType.LOGICAL_NOT_EXPRESSION || current.type == ElementType.REFERENCE_EXPRESSION || current.type == ElementType.TYPE_OF_IS_EXPRESSION || current.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || current.type == ElementType.CAST_EXPRESSION || current.type == ElementType.LOGICAL_AND_EXPRESSION || current.type == ElementType.GET_TYPE_EXPRESSION || current.type == ElementType.SHIFT_EXPRESSION || current.type == ElementType.INSTANCE_EXPRESSION || current.type == ElementType.ARRAY_CREATION_EXPRESSION || current.type == ElementType.LITERAL_EXPRESSION || current.type == ElementType.ADDITIVE_EXPRESSION || current.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || current.type == ElementType.LIKE_EXPRESSION)
          anchor = current;
        else
          return ((IExpressionNode) (last));
        current = GetNextFilteredChild(anchor);
        if (current == null)
          return ((IExpressionNode) (last));
        if (current.type == TokenType.PLUS)
        {
          current = GetNextFilteredChild(anchor);
          if (current == null)
            return ((IExpressionNode) (last));
          if (current.type == TokenType.PLUS)
            anchor = current;
          else
            return ((IExpressionNode) (last));
        }
        else if (current.type == TokenType.MINUS)
        {
          current = GetNextFilteredChild(anchor);
          if (current == null)
            return ((IExpressionNode) (last));
          if (current.type == TokenType.MINUS)
            anchor = current;
          else
            return ((IExpressionNode) (last));
        }
        else
          return null;
        current = GetNextFilteredChild(anchor);
        if (current == null)
        {
          if (param == null)
            return null;
          last = anchor = ((TreeElement) (ModificationUtil.AddChildAfter(this, anchor, param)));
        }
        else if (current.type == ElementType.OBJECT_CREATION_EXPRESSION || current.type == ElementType.LOGICAL_XOR_EXPRESSION || current.type == ElementType.UNARY_NEGATION_EXPRESSION || current.type == ElementType.INDEX_EXPRESSION || current.type == ElementType.CONCATENATION_EXPRESSION || current.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || current.type == ElementType.IS_EXPRESSION || current.type == ElementType.INTEGER_DIVISION_EXPRESSION || current.type == ElementType.PARENTHESIZED_EXPRESSION || current.type == ElementType.MODULUS_EXPRESSION || current.type == ElementType.LOGICAL_OR_EXPRESSION || current.type == ElementType.IS_NOT_EXPRESSION || current.type == ElementType.ADDRESS_OF_EXPRESSION || current.type == ElementType.RELATIONAL_EXPRESSION || current.type == ElementType.MULTIPLICATIVE_EXPRESSION || current.type == ElementType.EXPONENTIATION_EXPRESSION || current.type == ElementType.LOGICAL_NOT_EXPRESSION || current.type == ElementType.REFERENCE_EXPRESSION || current.type == ElementType.TYPE_OF_IS_EXPRESSION || current.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || current.type == ElementType.CAST_EXPRESSION || current.type == ElementType.LOGICAL_AND_EXPRESSION || current.type == ElementType.GET_TYPE_EXPRESSION || current.type == ElementType.SHIFT_EXPRESSION || current.type == ElementType.INSTANCE_EXPRESSION || current.type == ElementType.ARRAY_CREATION_EXPRESSION || current.type == ElementType.LITERAL_EXPRESSION || current.type == ElementType.ADDITIVE_EXPRESSION || current.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || current.type == ElementType.LIKE_EXPRESSION)
        {
          if (param != null)
            last = anchor = ((TreeElement) (ModificationUtil.ReplaceChild(current, param)));
          else
          {
            anchor = GetNextFilteredChild(current);
            ModificationUtil.DeleteChild(current);
          }
        }
        else
        {
          if (param == null)
            return null;
          last = ((TreeElement) (ModificationUtil.AddChildBefore(current, param)));
          anchor = current;
        }
        return ((IExpressionNode) (last));
      }
    }

    /// <summary>
    /// Returns a fixed label naming the interface, not the source text, so debugger views and logs
    /// show the node's kind rather than its operands.
    /// </summary>
    public override string ToString()
    {
      return "IAdditiveExpression";
    }
  }
}
