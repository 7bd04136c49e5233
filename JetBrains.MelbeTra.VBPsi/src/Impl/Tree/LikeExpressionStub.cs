/*
 * Models a Like expression as a tree node whose children must appear in a fixed order: a left
 * operand expression, the Like keyword token, and a right operand expression. GetChildRole walks
 * the filtered children in that order and gives each one a numeric role (23 left, 24 keyword, 25
 * right), and the property getters find their child again by asking FindChildByRole for the same
 * number. The setters walk the same sequence under a write lock and then replace, delete or insert
 * an operand through ModificationUtil, so the child order the role logic expects is kept. The role
 * numbers and the list of accepted operand types must stay the same in every method, or the
 * getters will stop finding what the setters wrote.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Shell;
  #pragma warning disable 612, 618
  /// <summary>
  /// Node for a Like expression, built with element type LIKE_EXPRESSION and exposed through both
  /// the element interface and the node interface. Compiler warnings 612 and 618, raised for use of
  /// obsolete members, are switched off before this class.
  /// </summary>
  internal class LikeExpressionStub : VBBinaryExpressionBase, ILikeExpressionNode, ILikeExpression
  {
    /// <summary>
    /// Role number of the left operand. GetChildRole and the accessors use the literals 23, 24 and
    /// 25 rather than these constants, so changing a constant here alone changes no behaviour.
    /// </summary>
    public const short VB_OP1 = 23;
    /// <summary>
    /// Role number of the Like keyword token between the two operands.
    /// </summary>
    public const short VB_OP_SIGN = 24;
    /// <summary>
    /// Role number of the right operand that follows the keyword.
    /// </summary>
    public const short VB_OP2 = 25;
    
    /// <summary>
    /// Internal, so only code in this assembly creates the node; the base class receives the
    /// element type that identifies this node kind.
    /// </summary>
    internal LikeExpressionStub() : 
            base(ElementType.LIKE_EXPRESSION)
    {
    }
    
    /// <summary>
    /// Double dispatch for element-level visitors: the visitor's Like-specific method is called
    /// with this node, so visitors need no type tests.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitLikeExpression(this);
    }
    
    /// <summary>
    /// Same double dispatch for node-level visitors, which see the node interface instead of the
    /// element interface.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitLikeExpressionNode(this);
    }
    
    /// <summary>
    /// Finds a child's role by walking the filtered children in the expected order: operand,
    /// keyword, operand. For example, with children [reference a, Like, literal "x*"], a gets 23,
    /// the keyword gets 24 and the literal gets 25. A child that is not at one of those positions
    /// gets 0, as do all operand children once the order breaks. A missing left operand is one such
    /// break; a wrong type in the first or second slot is another.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      // Checked before the parent and order tests, so a Like keyword token always gets role 24,
      // even when it is out of place.
      if ((child.type == TokenType.LIKE_KEYWORD))
      {
        return 24;
      }
      // Passing null asks for the first filtered child. A node with no such children gives every
      // non-keyword child role 0.
      TreeElement first = this.GetNextFilteredChild(null);
      if ((first == null))
      {
        return 0;
      }
      // A child that belongs to another parent has no role here, even if its type matches an
      // operand type.
      if ((child.parent != this))
      {
        return 0;
      }
      // The 30 element types accepted as an operand. A nested LIKE_EXPRESSION is among them, so
      // one Like expression can be the operand of another. If a new expression type is added, it
      // must go into every copy of this list in the class, in GetChildRole and in all four
      // setters, or the getters and setters will disagree about which children are operands.
      if (((first.type == ElementType.ADDITIVE_EXPRESSION) 
                  || ((first.type == ElementType.ADDRESS_OF_EXPRESSION) 
                  || ((first.type == ElementType.ARRAY_CREATION_EXPRESSION) 
                  || ((first.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
                  || ((first.type == ElementType.CAST_EXPRESSION) 
                  || ((first.type == ElementType.CONCATENATION_EXPRESSION) 
                  || ((first.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
                  || ((first.type == ElementType.EXPONENTIATION_EXPRESSION) 
                  || ((first.type == ElementType.GET_TYPE_EXPRESSION) 
                  || ((first.type == ElementType.INDEX_EXPRESSION) 
                  || ((first.type == ElementType.INSTANCE_EXPRESSION) 
                  || ((first.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
                  || ((first.type == ElementType.IS_EXPRESSION) 
                  || ((first.type == ElementType.IS_NOT_EXPRESSION) 
                  || ((first.type == ElementType.LIKE_EXPRESSION) 
                  || ((first.type == ElementType.LITERAL_EXPRESSION) 
                  || ((first.type == ElementType.LOGICAL_AND_EXPRESSION) 
                  || ((first.type == ElementType.LOGICAL_NOT_EXPRESSION) 
                  || ((first.type == ElementType.LOGICAL_OR_EXPRESSION) 
                  || ((first.type == ElementType.LOGICAL_XOR_EXPRESSION) 
                  || ((first.type == ElementType.MODULUS_EXPRESSION) 
                  || ((first.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
                  || ((first.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
                  || ((first.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                  || ((first.type == ElementType.PARENTHESIZED_EXPRESSION) 
                  || ((first.type == ElementType.REFERENCE_EXPRESSION) 
                  || ((first.type == ElementType.RELATIONAL_EXPRESSION) 
                  || ((first.type == ElementType.SHIFT_EXPRESSION) 
                  || ((first.type == ElementType.TYPE_OF_IS_EXPRESSION) 
                  || (first.type == ElementType.UNARY_NEGATION_EXPRESSION)))))))))))))))))))))))))))))))
      {
        // The first filtered child is an operand, so it is the left operand when it is the child
        // being asked about.
        if ((first == child))
        {
          return 23;
        }
        // Moves to the second filtered child. If none exists, the node holds only a left operand
        // and the child cannot have another role.
        first = this.GetNextFilteredChild(first);
        if ((first == null))
        {
          return 0;
        }
      }
      else
      {
        // The first child is not an operand, for example when the left operand is missing and the
        // keyword comes first. The order is broken, so the child gets 0.
        return 0;
      }
      // The second slot must hold the Like keyword. Anything else there means the right operand
      // cannot be identified.
      if ((first.type == TokenType.LIKE_KEYWORD))
      {
        if ((first == child))
        {
          return 24;
        }
        first = this.GetNextFilteredChild(first);
        if ((first == null))
        {
          return 0;
        }
      }
      else
      {
        return 0;
      }
      // The third slot must be an operand. It is checked against the same type list as the left
      // slot.
      if (((first.type == ElementType.ADDITIVE_EXPRESSION) 
                  || ((first.type == ElementType.ADDRESS_OF_EXPRESSION) 
                  || ((first.type == ElementType.ARRAY_CREATION_EXPRESSION) 
                  || ((first.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
                  || ((first.type == ElementType.CAST_EXPRESSION) 
                  || ((first.type == ElementType.CONCATENATION_EXPRESSION) 
                  || ((first.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
                  || ((first.type == ElementType.EXPONENTIATION_EXPRESSION) 
                  || ((first.type == ElementType.GET_TYPE_EXPRESSION) 
                  || ((first.type == ElementType.INDEX_EXPRESSION) 
                  || ((first.type == ElementType.INSTANCE_EXPRESSION) 
                  || ((first.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
                  || ((first.type == ElementType.IS_EXPRESSION) 
                  || ((first.type == ElementType.IS_NOT_EXPRESSION) 
                  || ((first.type == ElementType.LIKE_EXPRESSION) 
                  || ((first.type == ElementType.LITERAL_EXPRESSION) 
                  || ((first.type == ElementType.LOGICAL_AND_EXPRESSION) 
                  || ((first.type == ElementType.LOGICAL_NOT_EXPRESSION) 
                  || ((first.type == ElementType.LOGICAL_OR_EXPRESSION) 
                  || ((first.type == ElementType.LOGICAL_XOR_EXPRESSION) 
                  || ((first.type == ElementType.MODULUS_EXPRESSION) 
                  || ((first.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
                  || ((first.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
                  || ((first.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                  || ((first.type == ElementType.PARENTHESIZED_EXPRESSION) 
                  || ((first.type == ElementType.REFERENCE_EXPRESSION) 
                  || ((first.type == ElementType.RELATIONAL_EXPRESSION) 
                  || ((first.type == ElementType.SHIFT_EXPRESSION) 
                  || ((first.type == ElementType.TYPE_OF_IS_EXPRESSION) 
                  || (first.type == ElementType.UNARY_NEGATION_EXPRESSION)))))))))))))))))))))))))))))))
      {
        if ((first == child))
        {
          // The child sits after the left operand and the keyword and is an operand, so it is the
          // right operand.
          return 25;
        }
        // Steps past the right operand. Children after it, or an asking child that was never
        // matched, end up with 0 below.
        first = this.GetNextFilteredChild(first);
        if ((first == null))
        {
          return 0;
        }
      }
      else
      {
        return 0;
      }
      // The asking child was not among the three expected positions, for example an extra child
      // after the right operand.
      return 0;
    }
    
    /// <summary>
    /// Finds the child that GetChildRole marks 23. A reference cast keeps a null result null, so
    /// callers must handle a missing left operand.
    /// </summary>
    public IExpression LeftExpr
    {
      get
      {
        return ((IExpression)(this.FindChildByRole(23)));
      }
    }
    
    /// <summary>
    /// The same left operand child as LeftExpr, cast to the node interface instead of the element
    /// interface.
    /// </summary>
    public IExpressionNode LeftExprNode
    {
      get
      {
        return ((IExpressionNode)(this.FindChildByRole(23)));
      }
    }
    
    /// <summary>
    /// The keyword child with role 24, returned as a token node.
    /// </summary>
    public ITokenNode OpSign
    {
      get
      {
        return ((ITokenNode)(this.FindChildByRole(24)));
      }
    }
    
    /// <summary>
    /// Finds the child with role 25. It exists only when a left operand and the keyword come before
    /// it, because GetChildRole gives 25 only at that position.
    /// </summary>
    public IExpression RightExpr
    {
      get
      {
        return ((IExpression)(this.FindChildByRole(25)));
      }
    }
    
    /// <summary>
    /// The same right operand child as RightExpr, cast to the node interface.
    /// </summary>
    public IExpressionNode RightExprNode
    {
      get
      {
        return ((IExpressionNode)(this.FindChildByRole(25)));
      }
    }
    
    /// <summary>
    /// Sets, replaces or removes the left operand by looking at the first filtered child. If there
    /// is none, param is added, or null is returned when param is null. If the first child is an
    /// operand, it is replaced by param, or deleted when param is null, in which case the method
    /// returns null. Otherwise, for example when the node starts with the keyword, param is
    /// inserted before that child. The method returns what ModificationUtil hands back, so callers
    /// should keep using the return value rather than param.
    /// </summary>
    public virtual IExpression SetLeftExpr(IExpression param)
    {
      // The cookie is created before the try block and disposed in finally. The write lock is
      // therefore released on every early return and on any exception from ModificationUtil.
      WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical());
      try
      {
        // Starting from null makes GetNextFilteredChild return the very first filtered child.
        TreeElement first = null;
        TreeElement firstOld = this.GetNextFilteredChild(first);
        TreeElement resultNode = null;
        firstOld = this.GetNextFilteredChild(first);
        if ((firstOld == null))
        {
          if ((param == null))
          {
            return null;
          }
          // The node has no filtered children, so param is added with the still-null anchor and
          // becomes the only operand.
          resultNode = first = ((TreeElement)(ModificationUtil.AddChildAfter(this, first, ((ITreeNode)(param)))));
        }
        else
        {
          // The same operand type set as in GetChildRole, listed in another order. An existing
          // operand here is treated as the current left operand.
          if (((firstOld.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_XOR_EXPRESSION) 
                      || ((firstOld.type == ElementType.UNARY_NEGATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.INDEX_EXPRESSION) 
                      || ((firstOld.type == ElementType.CONCATENATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
                      || ((firstOld.type == ElementType.IS_EXPRESSION) 
                      || ((firstOld.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
                      || ((firstOld.type == ElementType.PARENTHESIZED_EXPRESSION) 
                      || ((firstOld.type == ElementType.MODULUS_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_OR_EXPRESSION) 
                      || ((firstOld.type == ElementType.IS_NOT_EXPRESSION) 
                      || ((firstOld.type == ElementType.ADDRESS_OF_EXPRESSION) 
                      || ((firstOld.type == ElementType.RELATIONAL_EXPRESSION) 
                      || ((firstOld.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
                      || ((firstOld.type == ElementType.EXPONENTIATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_NOT_EXPRESSION) 
                      || ((firstOld.type == ElementType.REFERENCE_EXPRESSION) 
                      || ((firstOld.type == ElementType.TYPE_OF_IS_EXPRESSION) 
                      || ((firstOld.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
                      || ((firstOld.type == ElementType.CAST_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_AND_EXPRESSION) 
                      || ((firstOld.type == ElementType.GET_TYPE_EXPRESSION) 
                      || ((firstOld.type == ElementType.SHIFT_EXPRESSION) 
                      || ((firstOld.type == ElementType.INSTANCE_EXPRESSION) 
                      || ((firstOld.type == ElementType.ARRAY_CREATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.LITERAL_EXPRESSION) 
                      || ((firstOld.type == ElementType.ADDITIVE_EXPRESSION) 
                      || ((firstOld.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
                      || (firstOld.type == ElementType.LIKE_EXPRESSION)))))))))))))))))))))))))))))))
          {
            if ((param != null))
            {
              // Replaces the old left operand in place, so the keyword and right operand keep
              // their positions.
              resultNode = first = ((TreeElement)(ModificationUtil.ReplaceChild(firstOld, ((ITreeNode)(param)))));
            }
            else
            {
              // A null param removes the left operand. resultNode stays null, so null is returned
              // even though the tree changed.
              first = this.GetNextFilteredChild(firstOld);
              ModificationUtil.DeleteChild(firstOld);
            }
          }
          else
          {
            if ((param == null))
            {
              return null;
            }
            // The first child is not an operand, so the node has no left operand yet. Inserting
            // before that child, such as the keyword, restores the operand-keyword-operand order.
            resultNode = ((TreeElement)(ModificationUtil.AddChildBefore(firstOld, ((ITreeNode)(param)))));
            first = firstOld;
          }
        }
        // Null when the operand was deleted or when nothing was added.
        IExpression result = ((IExpression)(resultNode));
        return result;
      }
      finally
      {
        cookie.Dispose();
      }
    }
    
    /// <summary>
    /// Follows exactly the same three cases as SetLeftExpr, taking and returning the node
    /// interface, so the parameter needs no ITreeNode cast. Changes to one of these two methods
    /// need the same change in the other.
    /// </summary>
    public virtual IExpressionNode SetLeftExprNode(IExpressionNode param)
    {
      // Lock handling is the same as in SetLeftExpr, and the finally block releases the lock on
      // every path.
      WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical());
      try
      {
        TreeElement first = null;
        TreeElement firstOld = this.GetNextFilteredChild(first);
        TreeElement resultNode = null;
        firstOld = this.GetNextFilteredChild(first);
        if ((firstOld == null))
        {
          if ((param == null))
          {
            return null;
          }
          // No filtered children yet, so param becomes the first child.
          resultNode = first = ((TreeElement)(ModificationUtil.AddChildAfter(this, first, param)));
        }
        else
        {
          if (((firstOld.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_XOR_EXPRESSION) 
                      || ((firstOld.type == ElementType.UNARY_NEGATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.INDEX_EXPRESSION) 
                      || ((firstOld.type == ElementType.CONCATENATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
                      || ((firstOld.type == ElementType.IS_EXPRESSION) 
                      || ((firstOld.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
                      || ((firstOld.type == ElementType.PARENTHESIZED_EXPRESSION) 
                      || ((firstOld.type == ElementType.MODULUS_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_OR_EXPRESSION) 
                      || ((firstOld.type == ElementType.IS_NOT_EXPRESSION) 
                      || ((firstOld.type == ElementType.ADDRESS_OF_EXPRESSION) 
                      || ((firstOld.type == ElementType.RELATIONAL_EXPRESSION) 
                      || ((firstOld.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
                      || ((firstOld.type == ElementType.EXPONENTIATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_NOT_EXPRESSION) 
                      || ((firstOld.type == ElementType.REFERENCE_EXPRESSION) 
                      || ((firstOld.type == ElementType.TYPE_OF_IS_EXPRESSION) 
                      || ((firstOld.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
                      || ((firstOld.type == ElementType.CAST_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_AND_EXPRESSION) 
                      || ((firstOld.type == ElementType.GET_TYPE_EXPRESSION) 
                      || ((firstOld.type == ElementType.SHIFT_EXPRESSION) 
                      || ((firstOld.type == ElementType.INSTANCE_EXPRESSION) 
                      || ((firstOld.type == ElementType.ARRAY_CREATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.LITERAL_EXPRESSION) 
                      || ((firstOld.type == ElementType.ADDITIVE_EXPRESSION) 
                      || ((firstOld.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
                      || (firstOld.type == ElementType.LIKE_EXPRESSION)))))))))))))))))))))))))))))))
          {
            if ((param != null))
            {
              // An existing left operand is replaced in place.
              resultNode = first = ((TreeElement)(ModificationUtil.ReplaceChild(firstOld, param)));
            }
            else
            {
              first = this.GetNextFilteredChild(firstOld);
              // A null param deletes the left operand, and the method returns null.
              ModificationUtil.DeleteChild(firstOld);
            }
          }
          else
          {
            if ((param == null))
            {
              return null;
            }
            // The left slot is empty but other children exist, so param goes in front of the first
            // one.
            resultNode = ((TreeElement)(ModificationUtil.AddChildBefore(firstOld, param)));
            first = firstOld;
          }
        }
        IExpressionNode result = ((IExpressionNode)(resultNode));
        return result;
      }
      finally
      {
        cookie.Dispose();
      }
    }
    
    /// <summary>
    /// Walks past the left operand and the keyword before touching anything. If either is missing
    /// or of the wrong type, the method returns null and leaves the tree unchanged, so a right
    /// operand can be set only once the first two slots are valid. Example: [a, Like] with param p
    /// gives [a, Like, p]; [a, Like, b] with null deletes b.
    /// </summary>
    public virtual IExpression SetRightExpr(IExpression param)
    {
      WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical());
      try
      {
        TreeElement first = null;
        TreeElement firstOld = this.GetNextFilteredChild(first);
        TreeElement resultNode = null;
        firstOld = this.GetNextFilteredChild(first);
        if ((firstOld == null))
        {
          // The node has no children, so there is no left operand to anchor on and nothing is
          // written.
          return null;
        }
        if (((firstOld.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                    || ((firstOld.type == ElementType.LOGICAL_XOR_EXPRESSION) 
                    || ((firstOld.type == ElementType.UNARY_NEGATION_EXPRESSION) 
                    || ((firstOld.type == ElementType.INDEX_EXPRESSION) 
                    || ((firstOld.type == ElementType.CONCATENATION_EXPRESSION) 
                    || ((firstOld.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
                    || ((firstOld.type == ElementType.IS_EXPRESSION) 
                    || ((firstOld.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
                    || ((firstOld.type == ElementType.PARENTHESIZED_EXPRESSION) 
                    || ((firstOld.type == ElementType.MODULUS_EXPRESSION) 
                    || ((firstOld.type == ElementType.LOGICAL_OR_EXPRESSION) 
                    || ((firstOld.type == ElementType.IS_NOT_EXPRESSION) 
                    || ((firstOld.type == ElementType.ADDRESS_OF_EXPRESSION) 
                    || ((firstOld.type == ElementType.RELATIONAL_EXPRESSION) 
                    || ((firstOld.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
                    || ((firstOld.type == ElementType.EXPONENTIATION_EXPRESSION) 
                    || ((firstOld.type == ElementType.LOGICAL_NOT_EXPRESSION) 
                    || ((firstOld.type == ElementType.REFERENCE_EXPRESSION) 
                    || ((firstOld.type == ElementType.TYPE_OF_IS_EXPRESSION) 
                    || ((firstOld.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
                    || ((firstOld.type == ElementType.CAST_EXPRESSION) 
                    || ((firstOld.type == ElementType.LOGICAL_AND_EXPRESSION) 
                    || ((firstOld.type == ElementType.GET_TYPE_EXPRESSION) 
                    || ((firstOld.type == ElementType.SHIFT_EXPRESSION) 
                    || ((firstOld.type == ElementType.INSTANCE_EXPRESSION) 
                    || ((firstOld.type == ElementType.ARRAY_CREATION_EXPRESSION) 
                    || ((firstOld.type == ElementType.LITERAL_EXPRESSION) 
                    || ((firstOld.type == ElementType.ADDITIVE_EXPRESSION) 
                    || ((firstOld.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
                    || (firstOld.type == ElementType.LIKE_EXPRESSION)))))))))))))))))))))))))))))))
        {
          // The left operand is present; it becomes the current position for the next step.
          first = firstOld;
        }
        else
        {
          // The first child is not an operand. resultNode is still null here, so null is returned
          // with no change.
          return ((IExpression)(resultNode));
        }
        firstOld = this.GetNextFilteredChild(first);
        if ((firstOld == null))
        {
          // Only a left operand exists. Without the keyword there is no valid place for a right
          // operand.
          return ((IExpression)(resultNode));
        }
        // The second slot must be the Like keyword, the same check GetChildRole makes.
        if ((firstOld.type == TokenType.LIKE_KEYWORD))
        {
          first = firstOld;
        }
        else
        {
          // The second child is something other than the keyword, so the method stops without
          // modifying the node.
          return ((IExpression)(resultNode));
        }
        // Looks at the slot after the keyword, where the right operand belongs.
        firstOld = this.GetNextFilteredChild(first);
        if ((firstOld == null))
        {
          if ((param == null))
          {
            return null;
          }
          // Nothing follows the keyword, so param is added after it, which completes the
          // three-part order. A null param here leaves the tree unchanged and returns null.
          resultNode = first = ((TreeElement)(ModificationUtil.AddChildAfter(this, first, ((ITreeNode)(param)))));
        }
        else
        {
          if (((firstOld.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_XOR_EXPRESSION) 
                      || ((firstOld.type == ElementType.UNARY_NEGATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.INDEX_EXPRESSION) 
                      || ((firstOld.type == ElementType.CONCATENATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
                      || ((firstOld.type == ElementType.IS_EXPRESSION) 
                      || ((firstOld.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
                      || ((firstOld.type == ElementType.PARENTHESIZED_EXPRESSION) 
                      || ((firstOld.type == ElementType.MODULUS_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_OR_EXPRESSION) 
                      || ((firstOld.type == ElementType.IS_NOT_EXPRESSION) 
                      || ((firstOld.type == ElementType.ADDRESS_OF_EXPRESSION) 
                      || ((firstOld.type == ElementType.RELATIONAL_EXPRESSION) 
                      || ((firstOld.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
                      || ((firstOld.type == ElementType.EXPONENTIATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_NOT_EXPRESSION) 
                      || ((firstOld.type == ElementType.REFERENCE_EXPRESSION) 
                      || ((firstOld.type == ElementType.TYPE_OF_IS_EXPRESSION) 
                      || ((firstOld.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
                      || ((firstOld.type == ElementType.CAST_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_AND_EXPRESSION) 
                      || ((firstOld.type == ElementType.GET_TYPE_EXPRESSION) 
                      || ((firstOld.type == ElementType.SHIFT_EXPRESSION) 
                      || ((firstOld.type == ElementType.INSTANCE_EXPRESSION) 
                      || ((firstOld.type == ElementType.ARRAY_CREATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.LITERAL_EXPRESSION) 
                      || ((firstOld.type == ElementType.ADDITIVE_EXPRESSION) 
                      || ((firstOld.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
                      || (firstOld.type == ElementType.LIKE_EXPRESSION)))))))))))))))))))))))))))))))
          {
            // An existing right operand is replaced in place, keeping any children that follow it
            // where they are.
            if ((param != null))
            {
              resultNode = first = ((TreeElement)(ModificationUtil.ReplaceChild(firstOld, ((ITreeNode)(param)))));
            }
            else
            {
              // A null param removes the right operand. The return value is null because
              // resultNode was never set.
              first = this.GetNextFilteredChild(firstOld);
              ModificationUtil.DeleteChild(firstOld);
            }
          }
          else
          {
            if ((param == null))
            {
              return null;
            }
            // The child after the keyword is not an operand, so param is inserted before it. That
            // puts the new operand directly after the keyword, where GetChildRole will give it
            // role 25.
            resultNode = ((TreeElement)(ModificationUtil.AddChildBefore(firstOld, ((ITreeNode)(param)))));
            first = firstOld;
          }
        }
        // Null whenever the right operand was removed or not written.
        IExpression result = ((IExpression)(resultNode));
        return result;
      }
      finally
      {
        cookie.Dispose();
      }
    }
    
    /// <summary>
    /// Follows the same walk and rules as SetRightExpr for the node interface: left operand and
    /// keyword must already be in place, or null is returned with the tree unchanged.
    /// </summary>
    public virtual IExpressionNode SetRightExprNode(IExpressionNode param)
    {
      // The write lock is taken for the whole walk and modification and released in finally.
      WriteLockCookie cookie = WriteLockCookie.Create(this.IsPhysical());
      try
      {
        TreeElement first = null;
        TreeElement firstOld = this.GetNextFilteredChild(first);
        TreeElement resultNode = null;
        firstOld = this.GetNextFilteredChild(first);
        if ((firstOld == null))
        {
          // An empty node returns the still-null resultNode, which has the same effect as
          // returning null directly.
          return ((IExpressionNode)(resultNode));
        }
        // The left operand check is the same as in the other setters.
        if (((firstOld.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                    || ((firstOld.type == ElementType.LOGICAL_XOR_EXPRESSION) 
                    || ((firstOld.type == ElementType.UNARY_NEGATION_EXPRESSION) 
                    || ((firstOld.type == ElementType.INDEX_EXPRESSION) 
                    || ((firstOld.type == ElementType.CONCATENATION_EXPRESSION) 
                    || ((firstOld.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
                    || ((firstOld.type == ElementType.IS_EXPRESSION) 
                    || ((firstOld.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
                    || ((firstOld.type == ElementType.PARENTHESIZED_EXPRESSION) 
                    || ((firstOld.type == ElementType.MODULUS_EXPRESSION) 
                    || ((firstOld.type == ElementType.LOGICAL_OR_EXPRESSION) 
                    || ((firstOld.type == ElementType.IS_NOT_EXPRESSION) 
                    || ((firstOld.type == ElementType.ADDRESS_OF_EXPRESSION) 
                    || ((firstOld.type == ElementType.RELATIONAL_EXPRESSION) 
                    || ((firstOld.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
                    || ((firstOld.type == ElementType.EXPONENTIATION_EXPRESSION) 
                    || ((firstOld.type == ElementType.LOGICAL_NOT_EXPRESSION) 
                    || ((firstOld.type == ElementType.REFERENCE_EXPRESSION) 
                    || ((firstOld.type == ElementType.TYPE_OF_IS_EXPRESSION) 
                    || ((firstOld.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
                    || ((firstOld.type == ElementType.CAST_EXPRESSION) 
                    || ((firstOld.type == ElementType.LOGICAL_AND_EXPRESSION) 
                    || ((firstOld.type == ElementType.GET_TYPE_EXPRESSION) 
                    || ((firstOld.type == ElementType.SHIFT_EXPRESSION) 
                    || ((firstOld.type == ElementType.INSTANCE_EXPRESSION) 
                    || ((firstOld.type == ElementType.ARRAY_CREATION_EXPRESSION) 
                    || ((firstOld.type == ElementType.LITERAL_EXPRESSION) 
                    || ((firstOld.type == ElementType.ADDITIVE_EXPRESSION) 
                    || ((firstOld.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
                    || (firstOld.type == ElementType.LIKE_EXPRESSION)))))))))))))))))))))))))))))))
        {
          first = firstOld;
        }
        else
        {
          // The first child is not an operand, so nothing is changed.
          return ((IExpressionNode)(resultNode));
        }
        firstOld = this.GetNextFilteredChild(first);
        if ((firstOld == null))
        {
          return ((IExpressionNode)(resultNode));
        }
        // The keyword must follow the left operand before a right operand can be placed.
        if ((firstOld.type == TokenType.LIKE_KEYWORD))
        {
          first = firstOld;
        }
        else
        {
          return ((IExpressionNode)(resultNode));
        }
        firstOld = this.GetNextFilteredChild(first);
        if ((firstOld == null))
        {
          if ((param == null))
          {
            return null;
          }
          // Appends param after the keyword when no child follows it.
          resultNode = first = ((TreeElement)(ModificationUtil.AddChildAfter(this, first, param)));
        }
        else
        {
          if (((firstOld.type == ElementType.OBJECT_CREATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_XOR_EXPRESSION) 
                      || ((firstOld.type == ElementType.UNARY_NEGATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.INDEX_EXPRESSION) 
                      || ((firstOld.type == ElementType.CONCATENATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.DICTIONARY_ACCESS_EXPRESSION) 
                      || ((firstOld.type == ElementType.IS_EXPRESSION) 
                      || ((firstOld.type == ElementType.INTEGER_DIVISION_EXPRESSION) 
                      || ((firstOld.type == ElementType.PARENTHESIZED_EXPRESSION) 
                      || ((firstOld.type == ElementType.MODULUS_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_OR_EXPRESSION) 
                      || ((firstOld.type == ElementType.IS_NOT_EXPRESSION) 
                      || ((firstOld.type == ElementType.ADDRESS_OF_EXPRESSION) 
                      || ((firstOld.type == ElementType.RELATIONAL_EXPRESSION) 
                      || ((firstOld.type == ElementType.MULTIPLICATIVE_EXPRESSION) 
                      || ((firstOld.type == ElementType.EXPONENTIATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_NOT_EXPRESSION) 
                      || ((firstOld.type == ElementType.REFERENCE_EXPRESSION) 
                      || ((firstOld.type == ElementType.TYPE_OF_IS_EXPRESSION) 
                      || ((firstOld.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) 
                      || ((firstOld.type == ElementType.CAST_EXPRESSION) 
                      || ((firstOld.type == ElementType.LOGICAL_AND_EXPRESSION) 
                      || ((firstOld.type == ElementType.GET_TYPE_EXPRESSION) 
                      || ((firstOld.type == ElementType.SHIFT_EXPRESSION) 
                      || ((firstOld.type == ElementType.INSTANCE_EXPRESSION) 
                      || ((firstOld.type == ElementType.ARRAY_CREATION_EXPRESSION) 
                      || ((firstOld.type == ElementType.LITERAL_EXPRESSION) 
                      || ((firstOld.type == ElementType.ADDITIVE_EXPRESSION) 
                      || ((firstOld.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) 
                      || (firstOld.type == ElementType.LIKE_EXPRESSION)))))))))))))))))))))))))))))))
          {
            if ((param != null))
            {
              // Replaces the current right operand.
              resultNode = first = ((TreeElement)(ModificationUtil.ReplaceChild(firstOld, param)));
            }
            else
            {
              // Deletes the current right operand when param is null.
              first = this.GetNextFilteredChild(firstOld);
              ModificationUtil.DeleteChild(firstOld);
            }
          }
          else
          {
            if ((param == null))
            {
              return null;
            }
            // Inserts param directly after the keyword, ahead of the non-operand child found
            // there.
            resultNode = ((TreeElement)(ModificationUtil.AddChildBefore(firstOld, param)));
            first = firstOld;
          }
        }
        IExpressionNode result = ((IExpressionNode)(resultNode));
        return result;
      }
      finally
      {
        cookie.Dispose();
      }
    }
    
    /// <summary>
    /// Returns a fixed label with the interface name, not the expression's source text, so it tells
    /// nodes apart only by kind.
    /// </summary>
    public override string ToString()
    {
      return "ILikeExpression";
    }
  }
}
