/*
 * Models a VB multiplicative expression node whose children, in order, are a left operand, one
 * asterisk or slash token, and a right operand. GetChildRole gives each child one of the three
 * role constants by walking the filtered children in that order. The LeftExpr, OpSign and
 * RightExpr getters find children through those roles. The setters walk the same order under a
 * write lock, then insert, replace or delete an operand through ModifyUtil. As a result, the right
 * operand can only be changed once a left operand and an operator are present. Accept forwards to
 * the visitors' multiplicative-expression callbacks.
 */
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// One object implements both the element interfaces and the node interfaces. Each operand is
  /// therefore exposed twice, typed once as IExpression and once as IExpressionNode, and both views
  /// come from the same role lookup and the same tree edits.
  /// </summary>
  internal class MultiplicativeExpressionStub : VBBinaryExpressionBase, IMultiplicativeExpressionNode, IMultiplicativeExpression
  {
    /// <summary>
    /// Role numbers that GetChildRole returns and FindChildByRole looks up. A result of 0 from
    /// GetChildRole means the child has none of these roles, so the three values must stay distinct
    /// and non-zero.
    /// </summary>
    public const short VB_OP1 = 23;
    public const short VB_OP_SIGN = 24;
    public const short VB_OP2 = 25;

    /// <summary>
    /// Tags the node with MULTIPLICATIVE_EXPRESSION. That type is also in every operand list below,
    /// so one product can be the operand of another, as in a * b * c.
    /// </summary>
    internal MultiplicativeExpressionStub()
      : base(ElementType.MULTIPLICATIVE_EXPRESSION)
    {
    }

    /// <summary>
    /// Double dispatch: the element-level visitor gets this node through its
    /// multiplicative-expression callback, so visitors need no type tests.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitMultiplicativeExpression(this);
    }

    /// <summary>
    /// Node-level counterpart of the overload above. It dispatches to the tree-node visitor's
    /// callback with the node view of this object.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitMultiplicativeExpressionNode(this);
    }

    /// <summary>
    /// Finds the role of child by matching the filtered children against the pattern operand,
    /// operator, operand, and returns the role of the position where child sits. Example: the
    /// children are a (REFERENCE_EXPRESSION), * and 2 (LITERAL_EXPRESSION), and the question is
    /// about 2. The walk passes a, then *, then finds 2 in the operand list, giving VB_OP2 = 25.
    /// Any break in the pattern, or a child past the third position, yields 0.
    /// </summary>
    public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child)
    {
      // Operator tokens are answered before the walk and before the parent check. Any asterisk or
      // slash token gets VB_OP_SIGN, whatever its position or owner.
      if (child.type == TokenType.ASTERISK) return VB_OP_SIGN;
      if (child.type == TokenType.DIV) return VB_OP_SIGN;
      JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement castChild1 = GetNextFilteredChild(null);
      // With no filtered children, every child that is not an operator token gets role 0.
      if (castChild1 == null) return 0;
      // A child owned by another parent gets 0, rather than a role taken from this node's layout.
      if (child.parent != this) return 0;
      // The first child must be one of thirty operand element types. This list, the right-operand
      // list below and the six lists in the setters all hold the same thirty types, so adding an
      // operand type means editing every one of them.
      if (castChild1.type == ElementType.ADDITIVE_EXPRESSION || castChild1.type == ElementType.ADDRESS_OF_EXPRESSION || castChild1.type == ElementType.ARRAY_CREATION_EXPRESSION || castChild1.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || castChild1.type == ElementType.CAST_EXPRESSION || castChild1.type == ElementType.CONCATENATION_EXPRESSION || castChild1.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || castChild1.type == ElementType.EXPONENTIATION_EXPRESSION || castChild1.type == ElementType.GET_TYPE_EXPRESSION || castChild1.type == ElementType.INDEX_EXPRESSION || castChild1.type == ElementType.INSTANCE_EXPRESSION || castChild1.type == ElementType.INTEGER_DIVISION_EXPRESSION || castChild1.type == ElementType.IS_EXPRESSION || castChild1.type == ElementType.IS_NOT_EXPRESSION || castChild1.type == ElementType.LIKE_EXPRESSION || castChild1.type == ElementType.LITERAL_EXPRESSION || castChild1.type == ElementType.LOGICAL_AND_EXPRESSION || castChild1.type == ElementType.LOGICAL_NOT_EXPRESSION || castChild1.type == ElementType.LOGICAL_OR_EXPRESSION || castChild1.type == ElementType.LOGICAL_XOR_EXPRESSION || castChild1.type == ElementType.MODULUS_EXPRESSION || castChild1.type == ElementType.MULTIPLICATIVE_EXPRESSION || castChild1.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || castChild1.type == ElementType.OBJECT_CREATION_EXPRESSION || castChild1.type == ElementType.PARENTHESIZED_EXPRESSION || castChild1.type == ElementType.REFERENCE_EXPRESSION || castChild1.type == ElementType.RELATIONAL_EXPRESSION || castChild1.type == ElementType.SHIFT_EXPRESSION || castChild1.type == ElementType.TYPE_OF_IS_EXPRESSION || castChild1.type == ElementType.UNARY_NEGATION_EXPRESSION)
      {
        if (castChild1 == child) return VB_OP1;
        castChild1 = GetNextFilteredChild(castChild1);
        // If the children run out right after the left operand, child was not found among them.
        if (castChild1 == null) return 0;
      }
      else return 0;
      // The middle child must be an asterisk or a slash. Anything else, such as a second operand
      // directly after the first, ends the match with 0.
      if (castChild1.type == TokenType.ASTERISK)
      {
        if (castChild1.type == TokenType.ASTERISK)
        {
          if (castChild1 == child) return VB_OP_SIGN;
          castChild1 = GetNextFilteredChild(castChild1);
          if (castChild1 == null) return 0;
        }
        else return 0;
      }
      else if (castChild1.type == TokenType.DIV)
      {
        if (castChild1.type == TokenType.DIV)
        {
          if (castChild1 == child) return VB_OP_SIGN;
          castChild1 = GetNextFilteredChild(castChild1);
          if (castChild1 == null) return 0;
        }
        else return 0;
      }
      else return 0;
      // The third child must again be one of the operand types to receive VB_OP2.
      if (castChild1.type == ElementType.ADDITIVE_EXPRESSION || castChild1.type == ElementType.ADDRESS_OF_EXPRESSION || castChild1.type == ElementType.ARRAY_CREATION_EXPRESSION || castChild1.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || castChild1.type == ElementType.CAST_EXPRESSION || castChild1.type == ElementType.CONCATENATION_EXPRESSION || castChild1.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || castChild1.type == ElementType.EXPONENTIATION_EXPRESSION || castChild1.type == ElementType.GET_TYPE_EXPRESSION || castChild1.type == ElementType.INDEX_EXPRESSION || castChild1.type == ElementType.INSTANCE_EXPRESSION || castChild1.type == ElementType.INTEGER_DIVISION_EXPRESSION || castChild1.type == ElementType.IS_EXPRESSION || castChild1.type == ElementType.IS_NOT_EXPRESSION || castChild1.type == ElementType.LIKE_EXPRESSION || castChild1.type == ElementType.LITERAL_EXPRESSION || castChild1.type == ElementType.LOGICAL_AND_EXPRESSION || castChild1.type == ElementType.LOGICAL_NOT_EXPRESSION || castChild1.type == ElementType.LOGICAL_OR_EXPRESSION || castChild1.type == ElementType.LOGICAL_XOR_EXPRESSION || castChild1.type == ElementType.MODULUS_EXPRESSION || castChild1.type == ElementType.MULTIPLICATIVE_EXPRESSION || castChild1.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || castChild1.type == ElementType.OBJECT_CREATION_EXPRESSION || castChild1.type == ElementType.PARENTHESIZED_EXPRESSION || castChild1.type == ElementType.REFERENCE_EXPRESSION || castChild1.type == ElementType.RELATIONAL_EXPRESSION || castChild1.type == ElementType.SHIFT_EXPRESSION || castChild1.type == ElementType.TYPE_OF_IS_EXPRESSION || castChild1.type == ElementType.UNARY_NEGATION_EXPRESSION)
      {
        if (castChild1 == child) return VB_OP2;
        castChild1 = GetNextFilteredChild(castChild1);
        if (castChild1 == null) return 0;
      }
      else return 0;
      // Nothing past the third position has a role. A fourth child after a valid right operand, or
      // a child that was never met in the walk, falls through to 0.
      return 0;
    }

    /// <summary>
    /// Each getter asks FindChildByRole for the child with the matching role, so its result depends
    /// on GetChildRole above. The cast is an explicit reference cast: a null result stays null,
    /// while a child of another type throws InvalidCastException.
    /// </summary>
    public IExpression LeftExpr
    {
      get
      {
        return (IExpression) FindChildByRole(VB_OP1);
      }
    }

    /// <summary>
    /// Same VB_OP1 lookup as LeftExpr, typed as the node interface.
    /// </summary>
    public IExpressionNode LeftExprNode
    {
      get
      {
        return (IExpressionNode) FindChildByRole(VB_OP1);
      }
    }

    /// <summary>
    /// Returns the asterisk or slash token, found through VB_OP_SIGN.
    /// </summary>
    public JetBrains.MelbeTra.Psi.ITokenNode OpSign
    {
      get
      {
        return (JetBrains.MelbeTra.Psi.ITokenNode) FindChildByRole(VB_OP_SIGN);
      }
    }

    /// <summary>
    /// GetChildRole assigns VB_OP2 only when it finds a full operand, operator, operand sequence.
    /// If the left operand or the operator is malformed, this lookup has no right operand to find.
    /// </summary>
    public IExpression RightExpr
    {
      get
      {
        return (IExpression) FindChildByRole(VB_OP2);
      }
    }

    /// <summary>
    /// Node-interface view of the same right operand.
    /// </summary>
    public IExpressionNode RightExprNode
    {
      get
      {
        return (IExpressionNode) FindChildByRole(VB_OP2);
      }
    }

    /// <summary>
    /// Sets, replaces or removes the left operand, which is always the first filtered child. It
    /// returns the node that ModifyUtil inserted or substituted. It returns null when param is
    /// null, whether or not an operand was deleted.
    /// </summary>
    public virtual IExpression SetLeftExpr(IExpression param)
    {
      // The cookie is created from IsPhysical() and disposed by the using block. Every tree change
      // below therefore happens while it is held, and it is released on each return path.
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement cur = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement oldChild = GetNextFilteredChild(cur);
        IExpression retVal = null;
        // Only the first filtered child is examined. cur stays null and is passed as the anchor
        // when the node is empty.
        oldChild = GetNextFilteredChild(cur);
        // Empty node: a null param has nothing to remove. Otherwise param becomes the first child
        // through AddChildAfter with a null anchor.
        if (oldChild == null)
        {
          if (null == param) return retVal;
          retVal = (IExpression) (cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) (JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, cur, (JetBrains.MelbeTra.Psi.ITreeNode) param)));
          return retVal;
        }
        else if (
          oldChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          oldChild.type == ElementType.UNARY_NEGATION_EXPRESSION ||
          oldChild.type == ElementType.INDEX_EXPRESSION ||
          oldChild.type == ElementType.CONCATENATION_EXPRESSION ||
          oldChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          oldChild.type == ElementType.IS_EXPRESSION ||
          oldChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          oldChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          oldChild.type == ElementType.MODULUS_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          oldChild.type == ElementType.IS_NOT_EXPRESSION ||
          oldChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          oldChild.type == ElementType.RELATIONAL_EXPRESSION ||
          oldChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          oldChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          oldChild.type == ElementType.REFERENCE_EXPRESSION ||
          oldChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          oldChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          oldChild.type == ElementType.CAST_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          oldChild.type == ElementType.GET_TYPE_EXPRESSION ||
          oldChild.type == ElementType.SHIFT_EXPRESSION ||
          oldChild.type == ElementType.INSTANCE_EXPRESSION ||
          oldChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          oldChild.type == ElementType.LITERAL_EXPRESSION ||
          oldChild.type == ElementType.ADDITIVE_EXPRESSION ||
          oldChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          oldChild.type == ElementType.LIKE_EXPRESSION)
        {
          // The first child is already an operand: a null param deletes it and returns null, and a
          // non-null param replaces it in place. Example: for a * 2 with param x, a is replaced
          // and the node reads x * 2.
          if (param == null)
          {
            cur = GetNextFilteredChild(oldChild);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(oldChild);
          }
          else
          {
            retVal = (IExpression) (cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) (JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(oldChild, (JetBrains.MelbeTra.Psi.ITreeNode) param)));
          }
          return retVal;
        }
        else
        {
          // The first child is not an operand, for example the operator when the left side is
          // missing. A null param changes nothing. Otherwise param is inserted before that child,
          // so the children *, 2 become param, *, 2.
          if (null == param) return retVal;
          retVal = (IExpression) (cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) (JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(oldChild, (JetBrains.MelbeTra.Psi.ITreeNode) param)));
          cur = oldChild;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Same steps as SetLeftExpr, but takes and returns the node interface. The ModifyUtil result
    /// is cast to IExpressionNode.
    /// </summary>
    public virtual IExpressionNode SetLeftExprNode(IExpressionNode param)
    {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement cur = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement oldChild = GetNextFilteredChild(cur);
        IExpressionNode retVal = null;
        oldChild = GetNextFilteredChild(cur);
        // Empty node: param becomes the only child unless it is null.
        if (oldChild == null)
        {
          if (null == param) return retVal;
          retVal = (IExpressionNode) (cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) (JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, cur, (JetBrains.MelbeTra.Psi.ITreeNode) param)));
          return retVal;
        }
        else if (
          oldChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          oldChild.type == ElementType.UNARY_NEGATION_EXPRESSION ||
          oldChild.type == ElementType.INDEX_EXPRESSION ||
          oldChild.type == ElementType.CONCATENATION_EXPRESSION ||
          oldChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          oldChild.type == ElementType.IS_EXPRESSION ||
          oldChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          oldChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          oldChild.type == ElementType.MODULUS_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          oldChild.type == ElementType.IS_NOT_EXPRESSION ||
          oldChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          oldChild.type == ElementType.RELATIONAL_EXPRESSION ||
          oldChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          oldChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          oldChild.type == ElementType.REFERENCE_EXPRESSION ||
          oldChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          oldChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          oldChild.type == ElementType.CAST_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          oldChild.type == ElementType.GET_TYPE_EXPRESSION ||
          oldChild.type == ElementType.SHIFT_EXPRESSION ||
          oldChild.type == ElementType.INSTANCE_EXPRESSION ||
          oldChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          oldChild.type == ElementType.LITERAL_EXPRESSION ||
          oldChild.type == ElementType.ADDITIVE_EXPRESSION ||
          oldChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          oldChild.type == ElementType.LIKE_EXPRESSION)
        {
          // An existing left operand is deleted when param is null and replaced otherwise. Only a
          // replacement yields a non-null result.
          if (param == null)
          {
            cur = GetNextFilteredChild(oldChild);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(oldChild);
          }
          else
          {
            retVal = (IExpressionNode) (cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) (JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(oldChild, (JetBrains.MelbeTra.Psi.ITreeNode) param)));
          }
          return retVal;
        }
        else
        {
          // No operand leads the node, so param goes in front of the first child and the existing
          // children keep their order.
          if (null == param) return retVal;
          retVal = (IExpressionNode) (cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) (JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(oldChild, (JetBrains.MelbeTra.Psi.ITreeNode) param)));
          cur = oldChild;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Sets, replaces or removes the right operand. It first walks past the left operand and the
    /// operator. If either is missing or of an unexpected type, it returns null without touching
    /// the tree, so a right operand cannot be added where the left side is incomplete. Example: the
    /// children are a and *, with no third child, and param is non-null. cur ends on *, the third
    /// lookup returns null, and param is added after *.
    /// </summary>
    public virtual IExpression SetRightExpr(IExpression param)
    {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement cur = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement oldChild = GetNextFilteredChild(cur);
        IExpression retVal = null;
        oldChild = GetNextFilteredChild(cur);
        // No children at all leaves nothing to anchor a right operand to, so nothing is added.
        if (oldChild == null)
        {
          return retVal;
        }
        else if (
          oldChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          oldChild.type == ElementType.UNARY_NEGATION_EXPRESSION ||
          oldChild.type == ElementType.INDEX_EXPRESSION ||
          oldChild.type == ElementType.CONCATENATION_EXPRESSION ||
          oldChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          oldChild.type == ElementType.IS_EXPRESSION ||
          oldChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          oldChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          oldChild.type == ElementType.MODULUS_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          oldChild.type == ElementType.IS_NOT_EXPRESSION ||
          oldChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          oldChild.type == ElementType.RELATIONAL_EXPRESSION ||
          oldChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          oldChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          oldChild.type == ElementType.REFERENCE_EXPRESSION ||
          oldChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          oldChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          oldChild.type == ElementType.CAST_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          oldChild.type == ElementType.GET_TYPE_EXPRESSION ||
          oldChild.type == ElementType.SHIFT_EXPRESSION ||
          oldChild.type == ElementType.INSTANCE_EXPRESSION ||
          oldChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          oldChild.type == ElementType.LITERAL_EXPRESSION ||
          oldChild.type == ElementType.ADDITIVE_EXPRESSION ||
          oldChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          oldChild.type == ElementType.LIKE_EXPRESSION)
        {
          // cur now marks the left operand, so the next lookup starts just after it.
          cur = oldChild;
        }
        else
        {
          return retVal;
        }
        oldChild = GetNextFilteredChild(cur);
        // A left operand with nothing after it has no operator, so the call returns null
        // unchanged.
        if (oldChild == null) return retVal;
        // The operator may be an asterisk or a slash. In either branch cur moves onto the token,
        // so the right operand is looked for after it.
        if (oldChild.type == TokenType.ASTERISK)
        {
          // The child after the left operand is fetched again from cur and tested again before cur
          // moves onto it.
          oldChild = GetNextFilteredChild(cur);
          if (oldChild == null)
          {
            return retVal;
          }
          else if (oldChild.type == TokenType.ASTERISK)
          {
            cur = oldChild;
          }
          else
          {
            return retVal;
          }
        }
        else if (oldChild.type == TokenType.DIV)
        {
          oldChild = GetNextFilteredChild(cur);
          if (oldChild == null)
          {
            return retVal;
          }
          else if (oldChild.type == TokenType.DIV)
          {
            cur = oldChild;
          }
          else
          {
            return retVal;
          }
        }
        else
        {
          // Any other child in the operator position ends the call with null and no change.
          return null;
        }
        oldChild = GetNextFilteredChild(cur);
        // An operator with no right operand after it: a null param leaves the node as is.
        // Otherwise param is added after the operator token held in cur.
        if (oldChild == null)
        {
          if (null == param) return retVal;
          retVal = (IExpression) (cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) (JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, cur, (JetBrains.MelbeTra.Psi.ITreeNode) param)));
          return retVal;
        }
        else if (
          oldChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          oldChild.type == ElementType.UNARY_NEGATION_EXPRESSION ||
          oldChild.type == ElementType.INDEX_EXPRESSION ||
          oldChild.type == ElementType.CONCATENATION_EXPRESSION ||
          oldChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          oldChild.type == ElementType.IS_EXPRESSION ||
          oldChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          oldChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          oldChild.type == ElementType.MODULUS_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          oldChild.type == ElementType.IS_NOT_EXPRESSION ||
          oldChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          oldChild.type == ElementType.RELATIONAL_EXPRESSION ||
          oldChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          oldChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          oldChild.type == ElementType.REFERENCE_EXPRESSION ||
          oldChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          oldChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          oldChild.type == ElementType.CAST_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          oldChild.type == ElementType.GET_TYPE_EXPRESSION ||
          oldChild.type == ElementType.SHIFT_EXPRESSION ||
          oldChild.type == ElementType.INSTANCE_EXPRESSION ||
          oldChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          oldChild.type == ElementType.LITERAL_EXPRESSION ||
          oldChild.type == ElementType.ADDITIVE_EXPRESSION ||
          oldChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          oldChild.type == ElementType.LIKE_EXPRESSION)
        {
          // An existing right operand is deleted when param is null, returning null, and replaced
          // otherwise, returning the replacement. Example: with children a, / and b and param c, b
          // is replaced and the node reads a / c.
          if (param == null)
          {
            cur = GetNextFilteredChild(oldChild);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(oldChild);
          }
          else
          {
            retVal = (IExpression) (cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) (JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(oldChild, (JetBrains.MelbeTra.Psi.ITreeNode) param)));
          }
          return retVal;
        }
        else
        {
          // The third child is not an operand type. param is inserted before it, which places
          // param between the operator and that child.
          if (null == param) return retVal;
          retVal = (IExpression) (cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) (JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(oldChild, (JetBrains.MelbeTra.Psi.ITreeNode) param)));
          cur = oldChild;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Node-interface twin of SetRightExpr. It walks past the left operand and operator the same
    /// way and returns null, with no change, when either is absent.
    /// </summary>
    public virtual IExpressionNode SetRightExprNode(IExpressionNode param)
    {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement cur = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement oldChild = GetNextFilteredChild(cur);
        IExpressionNode retVal = null;
        oldChild = GetNextFilteredChild(cur);
        // No children: there is no left operand to walk past, so the call returns null unchanged.
        if (oldChild == null)
        {
          return retVal;
        }
        else if (
          oldChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          oldChild.type == ElementType.UNARY_NEGATION_EXPRESSION ||
          oldChild.type == ElementType.INDEX_EXPRESSION ||
          oldChild.type == ElementType.CONCATENATION_EXPRESSION ||
          oldChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          oldChild.type == ElementType.IS_EXPRESSION ||
          oldChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          oldChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          oldChild.type == ElementType.MODULUS_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          oldChild.type == ElementType.IS_NOT_EXPRESSION ||
          oldChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          oldChild.type == ElementType.RELATIONAL_EXPRESSION ||
          oldChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          oldChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          oldChild.type == ElementType.REFERENCE_EXPRESSION ||
          oldChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          oldChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          oldChild.type == ElementType.CAST_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          oldChild.type == ElementType.GET_TYPE_EXPRESSION ||
          oldChild.type == ElementType.SHIFT_EXPRESSION ||
          oldChild.type == ElementType.INSTANCE_EXPRESSION ||
          oldChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          oldChild.type == ElementType.LITERAL_EXPRESSION ||
          oldChild.type == ElementType.ADDITIVE_EXPRESSION ||
          oldChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          oldChild.type == ElementType.LIKE_EXPRESSION)
        {
          // The left operand is accepted, and the operator is looked for after it.
          cur = oldChild;
        }
        else
        {
          return retVal;
        }
        oldChild = GetNextFilteredChild(cur);
        // A left operand with no following child has no operator, so nothing changes.
        if (oldChild == null) return retVal;
        // Either operator token moves cur onto itself before the right operand is looked up.
        if (oldChild.type == TokenType.ASTERISK)
        {
          oldChild = GetNextFilteredChild(cur);
          if (oldChild == null)
          {
            return retVal;
          }
          else if (oldChild.type == TokenType.ASTERISK)
          {
            cur = oldChild;
          }
          else
          {
            return retVal;
          }
        }
        else if (oldChild.type == TokenType.DIV)
        {
          oldChild = GetNextFilteredChild(cur);
          if (oldChild == null)
          {
            return retVal;
          }
          else if (oldChild.type == TokenType.DIV)
          {
            cur = oldChild;
          }
          else
          {
            return retVal;
          }
        }
        else
        {
          // An unexpected child where the operator belongs stops the edit with null.
          return null;
        }
        oldChild = GetNextFilteredChild(cur);
        // No right operand yet: unless param is null, it is appended after the operator.
        if (oldChild == null)
        {
          if (null == param) return retVal;
          retVal = (IExpressionNode) (cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) (JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, cur, (JetBrains.MelbeTra.Psi.ITreeNode) param)));
          return retVal;
        }
        else if (
          oldChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          oldChild.type == ElementType.UNARY_NEGATION_EXPRESSION ||
          oldChild.type == ElementType.INDEX_EXPRESSION ||
          oldChild.type == ElementType.CONCATENATION_EXPRESSION ||
          oldChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          oldChild.type == ElementType.IS_EXPRESSION ||
          oldChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          oldChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          oldChild.type == ElementType.MODULUS_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          oldChild.type == ElementType.IS_NOT_EXPRESSION ||
          oldChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          oldChild.type == ElementType.RELATIONAL_EXPRESSION ||
          oldChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          oldChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          oldChild.type == ElementType.REFERENCE_EXPRESSION ||
          oldChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          oldChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          oldChild.type == ElementType.CAST_EXPRESSION ||
          oldChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          oldChild.type == ElementType.GET_TYPE_EXPRESSION ||
          oldChild.type == ElementType.SHIFT_EXPRESSION ||
          oldChild.type == ElementType.INSTANCE_EXPRESSION ||
          oldChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          oldChild.type == ElementType.LITERAL_EXPRESSION ||
          oldChild.type == ElementType.ADDITIVE_EXPRESSION ||
          oldChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          oldChild.type == ElementType.LIKE_EXPRESSION)
        {
          // An existing right operand is removed for a null param and replaced otherwise.
          if (param == null)
          {
            cur = GetNextFilteredChild(oldChild);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(oldChild);
          }
          else
          {
            retVal = (IExpressionNode) (cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) (JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(oldChild, (JetBrains.MelbeTra.Psi.ITreeNode) param)));
          }
          return retVal;
        }
        else
        {
          // The child after the operator is not an operand, so param is placed in front of it
          // rather than replacing it.
          if (null == param) return retVal;
          retVal = (IExpressionNode) (cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) (JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(oldChild, (JetBrains.MelbeTra.Psi.ITreeNode) param)));
          cur = oldChild;
          return retVal;
        }
      }
    }

    /// <summary>
    /// Returns a fixed label naming the interface, not the expression's source text. It carries no
    /// operand or operator information.
    /// </summary>
    public override string ToString()
    {
      return "IMultiplicativeExpression";
    }
  }
}
