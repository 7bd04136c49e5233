/*
 * Represents a VB RemoveHandler statement as a composite tree node whose filtered children are
 * expected in the order: keyword, event expression, comma, handler expression. GetChildRole walks
 * that order to give each child one of the role constants. The read-only properties pass those
 * roles to FindChildByRole to fetch children. Each setter repeats the same walk under a write lock
 * to find its slot, then adds, replaces, inserts or deletes a child through ModificationUtil. A
 * set that finds the children before its slot out of order returns null and edits nothing.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  //------------------------------------------------------------------------------------------------
  internal class RemoveHandlerStatementStub : VBCompositeElement, IRemoveHandlerStatementNode, IRemoveHandlerStatement ,IStatementNode
  {
    /// <summary>
    /// These are the role ids that GetChildRole returns and the properties pass to FindChildByRole.
    /// The four constants differ from each other and from 0, which GetChildRole returns for a child
    /// with no role here.
    /// </summary>
    public const short VB_KEYWORD = 20;
    public const short EVENT_EXPR = 102;
    /// <summary>
    /// GetChildRole gives this role to any comma child, because it tests the token type before it
    /// looks at position.
    /// </summary>
    public const short VB_COMMA = 5;
    public const short HANDLER_EXPR = 104;

    /// <summary>
    /// GetChildRole gives VB_KEYWORD only to children of type REMOVEHANDLER_KEYWORD, so the cast
    /// here is to that token.
    /// </summary>
    public ITokenNode RemoveHandlerKeyword
    {
      get { return (ITokenNode) FindChildByRole(VB_KEYWORD); }
    }

    /// <summary>
    /// This is the first filtered child after the keyword, when its element type is in
    /// GetChildRole's expression list. EventExpressionNode reads the same child through the node
    /// interface.
    /// </summary>
    public IExpression EventExpression
    {
      get { return (IExpression) FindChildByRole(EVENT_EXPR); }
    }
    public IExpressionNode EventExpressionNode
    {
      get { return (IExpressionNode) FindChildByRole(EVENT_EXPR); }
    }
    /// <summary>
    /// Puts param into the event slot and returns what ModificationUtil hands back, cast to
    /// IExpression, rather than param itself. If the first filtered child isn't the RemoveHandler
    /// keyword, nothing changes and null comes back. A null param removes an existing event
    /// expression and also returns null.
    /// </summary>
    public virtual IExpression SetEventExpression(IExpression param)
    {
      // The lock is created with IsPhysical(). The using block releases it on every exit,
      // including the early returns below.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        // last is still null here, so retVal starts as null, and every early return in this method
        // hands back null.
        IExpression retVal = last as IExpression;
        // The walk begins with a null anchor, and each later step passes the previous child.
        // GetChildRole steps the same way when it assigns roles.
        last = GetNextFilteredChild(anchor);
        if (last == null)
          return retVal;
        // Any other first child means the statement lacks the expected shape, so the method makes
        // no edit.
        if (last.type == TokenType.REMOVEHANDLER_KEYWORD)
          anchor = last;
        else
          return retVal;
        // The child right after the keyword is the event slot.
        last = GetNextFilteredChild(anchor);
        // empty construct
        if (last == null)
        {
          // With no child after the keyword there is nothing to remove, so a null param leaves the
          // tree as it is.
          if (param == null)
            return null;
          // Appends param after the keyword, so a bare 'RemoveHandler' becomes the keyword
          // followed by param.
          retVal = (IExpression) ((last = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param))
                                    as IExpression);
        }
        else
        {
          // An expression of one of these element types already fills the slot, so it is replaced
          // or deleted. This list matches the one GetChildRole uses to give EVENT_EXPR, and every
          // copy must change together, or the setters and getters will disagree about which child
          // is the event expression.
          if (last.type == ElementType.OBJECT_CREATION_EXPRESSION
              || last.type == ElementType.LOGICAL_XOR_EXPRESSION
              || last.type == ElementType.UNARY_NEGATION_EXPRESSION
              || last.type == ElementType.INDEX_EXPRESSION
              || last.type == ElementType.CONCATENATION_EXPRESSION
              || last.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
              || last.type == ElementType.IS_EXPRESSION
              || last.type == ElementType.INTEGER_DIVISION_EXPRESSION
              || last.type == ElementType.PARENTHESIZED_EXPRESSION
              || last.type == ElementType.MODULUS_EXPRESSION
              || last.type == ElementType.LOGICAL_OR_EXPRESSION
              || last.type == ElementType.IS_NOT_EXPRESSION
              || last.type == ElementType.ADDRESS_OF_EXPRESSION
              || last.type == ElementType.RELATIONAL_EXPRESSION
              || last.type == ElementType.MULTIPLICATIVE_EXPRESSION
              || last.type == ElementType.EXPONENTIATION_EXPRESSION
              || last.type == ElementType.LOGICAL_NOT_EXPRESSION
              || last.type == ElementType.REFERENCE_EXPRESSION
              || last.type == ElementType.TYPE_OF_IS_EXPRESSION
              || last.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
              || last.type == ElementType.CAST_EXPRESSION
              || last.type == ElementType.LOGICAL_AND_EXPRESSION
              || last.type == ElementType.GET_TYPE_EXPRESSION
              || last.type == ElementType.SHIFT_EXPRESSION
              || last.type == ElementType.INSTANCE_EXPRESSION
              || last.type == ElementType.ARRAY_CREATION_EXPRESSION
              || last.type == ElementType.LITERAL_EXPRESSION
              || last.type == ElementType.ADDITIVE_EXPRESSION
              || last.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
              || last.type == ElementType.LIKE_EXPRESSION
              )
          {
            // ReplaceChild keeps the child's position, so a following comma and handler stay where
            // they are.
            if (param != null)
              retVal =
                (IExpression) ((last = anchor = (TreeElement) ModificationUtil.ReplaceChild(last, (ITreeNode) param)) as IExpression);
            else
            {
              // anchor steps past the child before it is deleted, and the method then returns null
              // because retVal was never set.
              anchor = GetNextFilteredChild(last);
              ModificationUtil.DeleteChild(last);
            }
          }
          else
          {
            // fix tree
            if (param == null)
              return null;
            // A child that isn't an expression sits in the event slot, so param goes in before it
            // and that child stays. For example, with children keyword, comma, h, the result is
            // keyword, param, comma, h.
            retVal = (IExpression) ((last = (TreeElement) ModificationUtil.AddChildBefore(last, (ITreeNode) param)) as IExpression);
            anchor = last;
          }
        }
        // Holds the added, replacing or inserted child, or null after a delete.
        return retVal;
      }
    }
    /// <summary>
    /// Follows the same steps as SetEventExpression but takes and returns IExpressionNode, passing
    /// param to ModificationUtil without the ITreeNode cast. The two setters must be kept in step.
    /// </summary>
    public virtual IExpressionNode SetEventExpressionNode(IExpressionNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        // retVal is null because last is still null, as in SetEventExpression.
        IExpressionNode retVal = last as IExpressionNode;
        last = GetNextFilteredChild(anchor);
        if (last == null)
          return retVal;
        if (last.type == TokenType.REMOVEHANDLER_KEYWORD)
          anchor = last;
        else
          return retVal;
        last = GetNextFilteredChild(anchor);
        // empty construct
        if (last == null)
        {
          if (param == null)
            return null;
          // Appends param after the keyword when the statement has nothing beyond it.
          retVal =
            (last = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param)) as IExpressionNode;
        }
        else
        {
          if (last.type == ElementType.OBJECT_CREATION_EXPRESSION
              || last.type == ElementType.LOGICAL_XOR_EXPRESSION
              || last.type == ElementType.UNARY_NEGATION_EXPRESSION
              || last.type == ElementType.INDEX_EXPRESSION
              || last.type == ElementType.CONCATENATION_EXPRESSION
              || last.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
              || last.type == ElementType.IS_EXPRESSION
              || last.type == ElementType.INTEGER_DIVISION_EXPRESSION
              || last.type == ElementType.PARENTHESIZED_EXPRESSION
              || last.type == ElementType.MODULUS_EXPRESSION
              || last.type == ElementType.LOGICAL_OR_EXPRESSION
              || last.type == ElementType.IS_NOT_EXPRESSION
              || last.type == ElementType.ADDRESS_OF_EXPRESSION
              || last.type == ElementType.RELATIONAL_EXPRESSION
              || last.type == ElementType.MULTIPLICATIVE_EXPRESSION
              || last.type == ElementType.EXPONENTIATION_EXPRESSION
              || last.type == ElementType.LOGICAL_NOT_EXPRESSION
              || last.type == ElementType.REFERENCE_EXPRESSION
              || last.type == ElementType.TYPE_OF_IS_EXPRESSION
              || last.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
              || last.type == ElementType.CAST_EXPRESSION
              || last.type == ElementType.LOGICAL_AND_EXPRESSION
              || last.type == ElementType.GET_TYPE_EXPRESSION
              || last.type == ElementType.SHIFT_EXPRESSION
              || last.type == ElementType.INSTANCE_EXPRESSION
              || last.type == ElementType.ARRAY_CREATION_EXPRESSION
              || last.type == ElementType.LITERAL_EXPRESSION
              || last.type == ElementType.ADDITIVE_EXPRESSION
              || last.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
              || last.type == ElementType.LIKE_EXPRESSION
              )
          {
            // Replaces an existing event expression in place, or deletes it when param is null.
            if (param != null)
              retVal = (last = anchor = (TreeElement) ModificationUtil.ReplaceChild(last, param)) as IExpressionNode;
            else
            {
              anchor = GetNextFilteredChild(last);
              ModificationUtil.DeleteChild(last);
            }
          }
          else
          {
            // fix tree
            if (param == null)
              return null;
            // A non-expression child in the event slot stays, and param is inserted before it.
            retVal = (last = (TreeElement) ModificationUtil.AddChildBefore(last, param)) as IExpressionNode;
            anchor = last;
          }
        }
        return retVal;
      }
    }

    /// <summary>
    /// The handler gets its role only when the keyword, an event expression and a comma all come
    /// before it in that order. So a statement without an event expression reports no handler here.
    /// </summary>
    public IExpression HandlerExpression
    {
      get { return (IExpression) FindChildByRole(HANDLER_EXPR); }
    }
    public IExpressionNode HandlerExpressionNode
    {
      get { return (IExpressionNode) FindChildByRole(HANDLER_EXPR); }
    }
    /// <summary>
    /// Sets the fourth slot and returns the child now there. Unlike the event setter, it never
    /// supplies missing earlier parts: if the keyword, the event expression or the comma is absent
    /// or out of order, it returns null with no edit. For example, on 'RemoveHandler e' the walk
    /// stops at the missing comma and nothing is added.
    /// </summary>
    public virtual IExpression SetHandlerExpression(IExpression param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        IExpression retVal = last as IExpression;
        last = GetNextFilteredChild(anchor);
        if (last == null)
          return retVal;
        if (last.type == TokenType.REMOVEHANDLER_KEYWORD)
          anchor = last;
        else
          return retVal;
        last = GetNextFilteredChild(anchor);
        // The event expression must exist before a handler can be set.
        if (last == null)
          return retVal;
        // The event slot must hold one of the listed expression types, and it becomes the anchor
        // for the comma check.
        if (last.type == ElementType.OBJECT_CREATION_EXPRESSION
            || last.type == ElementType.LOGICAL_XOR_EXPRESSION
            || last.type == ElementType.UNARY_NEGATION_EXPRESSION
            || last.type == ElementType.INDEX_EXPRESSION
            || last.type == ElementType.CONCATENATION_EXPRESSION
            || last.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
            || last.type == ElementType.IS_EXPRESSION
            || last.type == ElementType.INTEGER_DIVISION_EXPRESSION
            || last.type == ElementType.PARENTHESIZED_EXPRESSION
            || last.type == ElementType.MODULUS_EXPRESSION
            || last.type == ElementType.LOGICAL_OR_EXPRESSION
            || last.type == ElementType.IS_NOT_EXPRESSION
            || last.type == ElementType.ADDRESS_OF_EXPRESSION
            || last.type == ElementType.RELATIONAL_EXPRESSION
            || last.type == ElementType.MULTIPLICATIVE_EXPRESSION
            || last.type == ElementType.EXPONENTIATION_EXPRESSION
            || last.type == ElementType.LOGICAL_NOT_EXPRESSION
            || last.type == ElementType.REFERENCE_EXPRESSION
            || last.type == ElementType.TYPE_OF_IS_EXPRESSION
            || last.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
            || last.type == ElementType.CAST_EXPRESSION
            || last.type == ElementType.LOGICAL_AND_EXPRESSION
            || last.type == ElementType.GET_TYPE_EXPRESSION
            || last.type == ElementType.SHIFT_EXPRESSION
            || last.type == ElementType.INSTANCE_EXPRESSION
            || last.type == ElementType.ARRAY_CREATION_EXPRESSION
            || last.type == ElementType.LITERAL_EXPRESSION
            || last.type == ElementType.ADDITIVE_EXPRESSION
            || last.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
            || last.type == ElementType.LIKE_EXPRESSION
            )
          anchor = last;
        else
          return retVal;
        last = GetNextFilteredChild(anchor);
        if (last == null)
          return retVal;
        // A comma must follow the event expression; without one the set ends with no change.
        if (last.type == TokenType.COMMA)
          anchor = last;
        else
          return retVal;
        // The child after the comma is the handler slot.
        last = GetNextFilteredChild(anchor);
        if (last == null)
        {
          if (param == null)
            return null;
          // Appends param after the comma, so children keyword, e, comma become keyword, e, comma,
          // param.
          retVal =
            (IExpression)
            ((last = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param))
               as IExpression);
        }
        else
        {
          // This is the same type list as the event checks and GetChildRole, which gives
          // HANDLER_EXPR to an expression of these types in this slot.
          if (last.type == ElementType.OBJECT_CREATION_EXPRESSION
              || last.type == ElementType.LOGICAL_XOR_EXPRESSION
              || last.type == ElementType.UNARY_NEGATION_EXPRESSION
              || last.type == ElementType.INDEX_EXPRESSION
              || last.type == ElementType.CONCATENATION_EXPRESSION
              || last.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
              || last.type == ElementType.IS_EXPRESSION
              || last.type == ElementType.INTEGER_DIVISION_EXPRESSION
              || last.type == ElementType.PARENTHESIZED_EXPRESSION
              || last.type == ElementType.MODULUS_EXPRESSION
              || last.type == ElementType.LOGICAL_OR_EXPRESSION
              || last.type == ElementType.IS_NOT_EXPRESSION
              || last.type == ElementType.ADDRESS_OF_EXPRESSION
              || last.type == ElementType.RELATIONAL_EXPRESSION
              || last.type == ElementType.MULTIPLICATIVE_EXPRESSION
              || last.type == ElementType.EXPONENTIATION_EXPRESSION
              || last.type == ElementType.LOGICAL_NOT_EXPRESSION
              || last.type == ElementType.REFERENCE_EXPRESSION
              || last.type == ElementType.TYPE_OF_IS_EXPRESSION
              || last.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
              || last.type == ElementType.CAST_EXPRESSION
              || last.type == ElementType.LOGICAL_AND_EXPRESSION
              || last.type == ElementType.GET_TYPE_EXPRESSION
              || last.type == ElementType.SHIFT_EXPRESSION
              || last.type == ElementType.INSTANCE_EXPRESSION
              || last.type == ElementType.ARRAY_CREATION_EXPRESSION
              || last.type == ElementType.LITERAL_EXPRESSION
              || last.type == ElementType.ADDITIVE_EXPRESSION
              || last.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
              || last.type == ElementType.LIKE_EXPRESSION
              )
          {
            // Replacing keeps the handler's position after the comma.
            if (param != null)
              retVal =
                (IExpression) ((last = anchor = (TreeElement) ModificationUtil.ReplaceChild(last, (ITreeNode) param)) as IExpression);
            else
            {
              // Deleting the handler leaves the comma in place, and the method returns null.
              anchor = GetNextFilteredChild(last);
              ModificationUtil.DeleteChild(last);
            }
          }
          else
          {
            if (param == null)
              return null;
            // A non-expression child after the comma stays, with param inserted before it.
            retVal = (IExpression) ((last = (TreeElement) ModificationUtil.AddChildBefore(last, (ITreeNode) param)) as IExpression);
            anchor = last;
          }
        }
        return retVal;
      }
    }
    /// <summary>
    /// This is the node-interface twin of SetHandlerExpression, with the same prefix checks and
    /// edit cases.
    /// </summary>
    public virtual IExpressionNode SetHandlerExpressionNode(IExpressionNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        IExpressionNode retVal = last as IExpressionNode;
        last = GetNextFilteredChild(anchor);
        if (last == null)
          return retVal;
        if (last.type == TokenType.REMOVEHANDLER_KEYWORD)
          anchor = last;
        else
          return retVal;
        // Stops unchanged if nothing follows the keyword, so the event expression must be set
        // first.
        last = GetNextFilteredChild(anchor);
        if (last == null)
          return retVal;
        if (last.type == ElementType.OBJECT_CREATION_EXPRESSION
            || last.type == ElementType.LOGICAL_XOR_EXPRESSION
            || last.type == ElementType.UNARY_NEGATION_EXPRESSION
            || last.type == ElementType.INDEX_EXPRESSION
            || last.type == ElementType.CONCATENATION_EXPRESSION
            || last.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
            || last.type == ElementType.IS_EXPRESSION
            || last.type == ElementType.INTEGER_DIVISION_EXPRESSION
            || last.type == ElementType.PARENTHESIZED_EXPRESSION
            || last.type == ElementType.MODULUS_EXPRESSION
            || last.type == ElementType.LOGICAL_OR_EXPRESSION
            || last.type == ElementType.IS_NOT_EXPRESSION
            || last.type == ElementType.ADDRESS_OF_EXPRESSION
            || last.type == ElementType.RELATIONAL_EXPRESSION
            || last.type == ElementType.MULTIPLICATIVE_EXPRESSION
            || last.type == ElementType.EXPONENTIATION_EXPRESSION
            || last.type == ElementType.LOGICAL_NOT_EXPRESSION
            || last.type == ElementType.REFERENCE_EXPRESSION
            || last.type == ElementType.TYPE_OF_IS_EXPRESSION
            || last.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
            || last.type == ElementType.CAST_EXPRESSION
            || last.type == ElementType.LOGICAL_AND_EXPRESSION
            || last.type == ElementType.GET_TYPE_EXPRESSION
            || last.type == ElementType.SHIFT_EXPRESSION
            || last.type == ElementType.INSTANCE_EXPRESSION
            || last.type == ElementType.ARRAY_CREATION_EXPRESSION
            || last.type == ElementType.LITERAL_EXPRESSION
            || last.type == ElementType.ADDITIVE_EXPRESSION
            || last.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
            || last.type == ElementType.LIKE_EXPRESSION
            )
          anchor = last;
        else
          return retVal;
        last = GetNextFilteredChild(anchor);
        if (last == null)
          return retVal;
        // The comma after the event expression is required, as in SetHandlerExpression.
        if (last.type == TokenType.COMMA)
          anchor = last;
        else
          return retVal;
        last = GetNextFilteredChild(anchor);
        if (last == null)
        {
          if (param == null)
            return null;
          // Appends after the comma when the handler slot is empty.
          retVal =
            (last = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param)) as IExpressionNode;
        }
        else
        {
          if (last.type == ElementType.OBJECT_CREATION_EXPRESSION
              || last.type == ElementType.LOGICAL_XOR_EXPRESSION
              || last.type == ElementType.UNARY_NEGATION_EXPRESSION
              || last.type == ElementType.INDEX_EXPRESSION
              || last.type == ElementType.CONCATENATION_EXPRESSION
              || last.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
              || last.type == ElementType.IS_EXPRESSION
              || last.type == ElementType.INTEGER_DIVISION_EXPRESSION
              || last.type == ElementType.PARENTHESIZED_EXPRESSION
              || last.type == ElementType.MODULUS_EXPRESSION
              || last.type == ElementType.LOGICAL_OR_EXPRESSION
              || last.type == ElementType.IS_NOT_EXPRESSION
              || last.type == ElementType.ADDRESS_OF_EXPRESSION
              || last.type == ElementType.RELATIONAL_EXPRESSION
              || last.type == ElementType.MULTIPLICATIVE_EXPRESSION
              || last.type == ElementType.EXPONENTIATION_EXPRESSION
              || last.type == ElementType.LOGICAL_NOT_EXPRESSION
              || last.type == ElementType.REFERENCE_EXPRESSION
              || last.type == ElementType.TYPE_OF_IS_EXPRESSION
              || last.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
              || last.type == ElementType.CAST_EXPRESSION
              || last.type == ElementType.LOGICAL_AND_EXPRESSION
              || last.type == ElementType.GET_TYPE_EXPRESSION
              || last.type == ElementType.SHIFT_EXPRESSION
              || last.type == ElementType.INSTANCE_EXPRESSION
              || last.type == ElementType.ARRAY_CREATION_EXPRESSION
              || last.type == ElementType.LITERAL_EXPRESSION
              || last.type == ElementType.ADDITIVE_EXPRESSION
              || last.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
              || last.type == ElementType.LIKE_EXPRESSION
              )
          {
            // Replaces or deletes an existing handler; a delete returns null and leaves the comma.
            if (param != null)
              retVal = (last = anchor = (TreeElement) ModificationUtil.ReplaceChild(last, param)) as IExpressionNode;
            else
            {
              anchor = GetNextFilteredChild(last);
              ModificationUtil.DeleteChild(last);
            }
          }
          else
          {
            // fix tree
            if (param == null)
              return null;
            // Otherwise param is inserted before the non-expression child after the comma.
            retVal = (last = (TreeElement) ModificationUtil.AddChildBefore(last, param)) as IExpressionNode;
            anchor = last;
          }
        }
        return retVal;
      }
    }

    /// <summary>
    /// Creates a node typed REMOVE_HANDLER_STATEMENT with no children. Until a keyword child is
    /// first, every setter returns null without editing.
    /// </summary>
    internal RemoveHandlerStatementStub()
      : base(ElementType.REMOVE_HANDLER_STATEMENT)
    {
    }

    /// <summary>
    /// Gives child its role by walking the filtered children in the expected order. It returns 0
    /// once the order breaks before the walk reaches child. For example, with children keyword,
    /// REFERENCE_EXPRESSION, comma, ADDRESS_OF_EXPRESSION, the address-of child is matched after
    /// three steps and gets HANDLER_EXPR.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      // Commas and RemoveHandler keywords get their roles from token type alone, before the parent
      // and position checks. So a comma anywhere gets VB_COMMA, even when the event expression
      // before it is missing.
      if (child.type == TokenType.COMMA)
        return VB_COMMA;
      else if (child.type == TokenType.REMOVEHANDLER_KEYWORD)
        return VB_KEYWORD;
      // For other children the walk starts at the first filtered child, and a node with none gives
      // 0.
      TreeElement last = GetNextFilteredChild(null);
      if (last == null)
        return 0;
      // A child of another parent can't match a position here, so it gets 0 right away.
      if (child.parent != this)
        return 0;
      if (last.type == TokenType.REMOVEHANDLER_KEYWORD)
      {
        // At each stage the role is returned when the walk has reached child. Otherwise the walk
        // steps to the next filtered child, and 0 comes back if none is left.
        if (last == child)
          return VB_KEYWORD;
        else if((last = GetNextFilteredChild(last)) == null)
          return 0;
      }
      else return 0;
      // The second position must be one of these expression types to be the event expression. A
      // non-expression there stops the walk with 0.
      if (last.type == ElementType.OBJECT_CREATION_EXPRESSION
          || last.type == ElementType.LOGICAL_XOR_EXPRESSION
          || last.type == ElementType.UNARY_NEGATION_EXPRESSION
          || last.type == ElementType.INDEX_EXPRESSION
          || last.type == ElementType.CONCATENATION_EXPRESSION
          || last.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
          || last.type == ElementType.IS_EXPRESSION
          || last.type == ElementType.INTEGER_DIVISION_EXPRESSION
          || last.type == ElementType.PARENTHESIZED_EXPRESSION
          || last.type == ElementType.MODULUS_EXPRESSION
          || last.type == ElementType.LOGICAL_OR_EXPRESSION
          || last.type == ElementType.IS_NOT_EXPRESSION
          || last.type == ElementType.ADDRESS_OF_EXPRESSION
          || last.type == ElementType.RELATIONAL_EXPRESSION
          || last.type == ElementType.MULTIPLICATIVE_EXPRESSION
          || last.type == ElementType.EXPONENTIATION_EXPRESSION
          || last.type == ElementType.LOGICAL_NOT_EXPRESSION
          || last.type == ElementType.REFERENCE_EXPRESSION
          || last.type == ElementType.TYPE_OF_IS_EXPRESSION
          || last.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
          || last.type == ElementType.CAST_EXPRESSION
          || last.type == ElementType.LOGICAL_AND_EXPRESSION
          || last.type == ElementType.GET_TYPE_EXPRESSION
          || last.type == ElementType.SHIFT_EXPRESSION
          || last.type == ElementType.INSTANCE_EXPRESSION
          || last.type == ElementType.ARRAY_CREATION_EXPRESSION
          || last.type == ElementType.LITERAL_EXPRESSION
          || last.type == ElementType.ADDITIVE_EXPRESSION
          || last.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
          || last.type == ElementType.LIKE_EXPRESSION
        )
      {
        if (last == child)
          return EVENT_EXPR;
        else if ((last = GetNextFilteredChild(last)) == null)
          return 0;
      }
      else return 0;
      // The third position must be a comma.
      if (last.type == TokenType.COMMA)
      {
        if (last == child)
          return VB_COMMA;
        else if ((last = GetNextFilteredChild(last)) == null)
          return 0;
      }
      else return 0;

      // The fourth position is the handler expression, using the same list as the setters.
      if (last.type == ElementType.OBJECT_CREATION_EXPRESSION
          || last.type == ElementType.LOGICAL_XOR_EXPRESSION
          || last.type == ElementType.UNARY_NEGATION_EXPRESSION
          || last.type == ElementType.INDEX_EXPRESSION
          || last.type == ElementType.CONCATENATION_EXPRESSION
          || last.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
          || last.type == ElementType.IS_EXPRESSION
          || last.type == ElementType.INTEGER_DIVISION_EXPRESSION
          || last.type == ElementType.PARENTHESIZED_EXPRESSION
          || last.type == ElementType.MODULUS_EXPRESSION
          || last.type == ElementType.LOGICAL_OR_EXPRESSION
          || last.type == ElementType.IS_NOT_EXPRESSION
          || last.type == ElementType.ADDRESS_OF_EXPRESSION
          || last.type == ElementType.RELATIONAL_EXPRESSION
          || last.type == ElementType.MULTIPLICATIVE_EXPRESSION
          || last.type == ElementType.EXPONENTIATION_EXPRESSION
          || last.type == ElementType.LOGICAL_NOT_EXPRESSION
          || last.type == ElementType.REFERENCE_EXPRESSION
          || last.type == ElementType.TYPE_OF_IS_EXPRESSION
          || last.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
          || last.type == ElementType.CAST_EXPRESSION
          || last.type == ElementType.LOGICAL_AND_EXPRESSION
          || last.type == ElementType.GET_TYPE_EXPRESSION
          || last.type == ElementType.SHIFT_EXPRESSION
          || last.type == ElementType.INSTANCE_EXPRESSION
          || last.type == ElementType.ARRAY_CREATION_EXPRESSION
          || last.type == ElementType.LITERAL_EXPRESSION
          || last.type == ElementType.ADDITIVE_EXPRESSION
          || last.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
          || last.type == ElementType.LIKE_EXPRESSION
        )
      {
        if (last == child)
          return HANDLER_EXPR;
        else if ((last = GetNextFilteredChild(last)) == null)
          return 0;
      }
      else return 0;

      // Children after the handler position get no role.
      return 0;
    }

    /// <summary>
    /// Dispatches to the visitor's RemoveHandler statement method; the TreeNodeVisitor overload
    /// below goes to the node variant.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitRemoveHandlerStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitRemoveHandlerStatementNode(this);
    }
    /// <summary>
    /// Returns a fixed name for the node kind, not the statement's source text.
    /// </summary>
    public override string ToString()
    {
      return "IRemoveHandlerStatement";
    }
    #region IRemoveHandlerStatementNode apis

    /// <summary>
    /// GetChildRole gives VB_COMMA by token type alone, so a comma qualifies for this role whatever
    /// comes before it.
    /// </summary>
    public ITokenNode Comma
    {
      get { return (ITokenNode) FindChildByRole(VB_COMMA); }
    }

    #endregion
  }
}
