/*
 * Defines two Visual Basic syntax tree node classes: a While/Until loop condition clause and an
 * empty argument. WhileUntilConditionStub sorts its children into a keyword role and an expression
 * role, and its getters fetch children by those roles. Its two setters walk the children by
 * position instead: they find the opening keyword, then append, replace or delete the expression
 * after it while holding a write lock. The role set built in the static constructor and the type
 * test repeated in both setters list the same thirty expression types. EmptyArgumentStub defines
 * no child roles; it only dispatches to a tree visitor and names itself.
 */
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Composite node of type WHILE_UNTIL_CONDITION that expects a While or Until keyword token
  /// followed by one expression. The three getters use the role numbers from GetChildRole, while
  /// the two setters inspect child types directly.
  /// </summary>
  internal class WhileUntilConditionStub: VBCompositeElement, IWhileUntilConditionNode, JetBrains.MelbeTra.VB.Psi.IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, IWhileUntilCondition, JetBrains.MelbeTra.VB.Psi.IVBElement, JetBrains.MelbeTra.Psi.IElement
  {
    /// <summary>
    /// Role number that GetChildRole gives to a While or Until keyword token. The methods below use
    /// the literal 20 rather than this constant, so editing the constant alone changes no
    /// behaviour.
    /// </summary>
    public const short VB_KEYWORD = 20;
    
    /// <summary>
    /// Role number for the expression child. As with VB_KEYWORD, the code below uses the literal
    /// 103, so this constant and those literals must be kept equal by hand.
    /// </summary>
    public const short EXPRESSION = 103;
    
    /// <summary>
    /// Set of the thirty expression node types that count as the expression child. The static
    /// constructor fills it once, and GetChildRole reads it through its type indexer.
    /// </summary>
    private static readonly JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeTypeSet CHILD_ROLE_0;
    
    /// <summary>
    /// Passes WHILE_UNTIL_CONDITION to the base constructor so the node is created with that
    /// element type. The constructor is internal, so only this assembly can build these nodes.
    /// </summary>
    internal WhileUntilConditionStub() : 
      base(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.WHILE_UNTIL_CONDITION)
    {
    }
    
    /// <summary>
    /// Element-level visitor dispatch that hands this node to the visitor as an
    /// IWhileUntilCondition.
    /// </summary>
    public override void Accept(JetBrains.MelbeTra.VB.Psi.ElementVisitor visitor)
    {
      visitor.VisitWhileUntilCondition(this);
    }
    
    /// <summary>
    /// Tree-level visitor dispatch, the node-interface counterpart of the element overload above.
    /// </summary>
    public override void Accept(JetBrains.MelbeTra.VB.Psi.TreeNodeVisitor visitor)
    {
      visitor.VisitWhileUntilConditionNode(this);
    }
    
    /// <summary>
    /// Maps a child to a role by checking its type in order: Until keyword, then While keyword,
    /// both giving 20, then membership in CHILD_ROLE_0 giving 103. Any other child, such as an
    /// unlisted token, gets 0. For example, a LITERAL_EXPRESSION child gets 103 and a While token
    /// gets 20.
    /// </summary>
    public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child)
    {
      if ((child.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.UNTIL_KEYWORD))
      {
        return 20;
      }
      if ((child.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.WHILE_KEYWORD))
      {
        return 20;
      }
      // One set lookup stands in for thirty comparisons. A type missing from the set falls through
      // to role 0, and the Expression getters will not find it.
      if (CHILD_ROLE_0[child.type]) return 103;
      // Role 0 marks children that none of the getters ever requests.
      return 0;
    }
    
    /// <summary>
    /// Returns the child holding role 103, cast to IExpression. If the lookup finds nothing and
    /// returns null, the cast also yields null.
    /// </summary>
    public JetBrains.MelbeTra.VB.Psi.IExpression Expression
    {
      get
      {
        return ((JetBrains.MelbeTra.VB.Psi.IExpression)(FindChildByRole(103)));
      }
    }
    
    /// <summary>
    /// Same role-103 lookup as Expression, but typed as the tree-node interface. Both getters
    /// return the same child.
    /// </summary>
    public JetBrains.MelbeTra.VB.Psi.IExpressionNode ExpressionNode
    {
      get
      {
        return ((JetBrains.MelbeTra.VB.Psi.IExpressionNode)(FindChildByRole(103)));
      }
    }
    
    /// <summary>
    /// Returns whichever keyword token holds role 20, While or Until alike, since GetChildRole
    /// gives both the same role.
    /// </summary>
    public JetBrains.MelbeTra.Psi.ITokenNode Keyword
    {
      get
      {
        return ((JetBrains.MelbeTra.Psi.ITokenNode)(FindChildByRole(20)));
      }
    }
    
    /// <summary>
    /// Sets, replaces or removes the expression that follows the keyword, and returns the
    /// expression now in the tree or null. If the first filtered child is not a While or Until
    /// keyword, nothing changes and the result is null. After the keyword there are three cases. If
    /// no child follows, param is appended after the keyword. If an expression follows, param
    /// replaces it, or the expression is deleted when param is null. If any other child follows,
    /// param is inserted before it. A null param never adds anything.
    /// </summary>
    public virtual JetBrains.MelbeTra.VB.Psi.IExpression SetExpression(JetBrains.MelbeTra.VB.Psi.IExpression param)
    {
    // anchor0 is the position already passed, anchor1 is the child under inspection, and anchor2
    // is the node to return.
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor0;
	JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor1;
	JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor2;
    // The cookie stays held across every read and edit of the child list. The using block releases
    // it on each return path, including the early returns inside the branches.
    using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
    {
      // With a null anchor, the next lookup yields the first filtered child.
      anchor0 = null;
      anchor1 = GetNextFilteredChild(anchor0);
      // anchor2 stays null unless a node is added or replaced, so every path that only inspects or
      // deletes returns null.
      anchor2 = null;
      anchor1 = GetNextFilteredChild(anchor0);
      // Branches on which keyword opens the clause. Both branches run the same steps with only the
      // keyword type swapped.
      if ((anchor1.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.WHILE_KEYWORD))
      {
        // anchor0 is still null here, so this fetches the first child again, which is the keyword
        // just tested.
        anchor1 = GetNextFilteredChild(anchor0);
        if ((anchor1 == null))
          return ((JetBrains.MelbeTra.VB.Psi.IExpression)(anchor2));
        if ((anchor1.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.WHILE_KEYWORD))
        {
          // Making the keyword the anchor means the next lookup yields the child directly after
          // it.
          anchor0 = anchor1;
        }
        else
        {
          return ((JetBrains.MelbeTra.VB.Psi.IExpression)(anchor2));
        }
        anchor1 = GetNextFilteredChild(anchor0);
        // Nothing follows the keyword, so the clause has no expression yet.
        if ((anchor1 == null))
        {
          // Removing an expression that is not there changes nothing and returns null.
          if ((param == null))
            return null;
          // Appends param right after the keyword inside this node. The method returns the node
          // that AddChildAfter reports, since that is what now sits in the tree.
          anchor2 = anchor0 = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, anchor0, (JetBrains.MelbeTra.Psi.ITreeNode)param)));
        }
      else
      if (((object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.OBJECT_CREATION_EXPRESSION) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_XOR_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.UNARY_NEGATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INDEX_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.CONCATENATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.DICTIONARY_ACCESS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.IS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INTEGER_DIVISION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.PARENTHESIZED_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_OR_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.IS_NOT_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ADDRESS_OF_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.RELATIONAL_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.MULTIPLICATIVE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.EXPONENTIATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_NOT_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.REFERENCE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.TYPE_OF_IS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.CAST_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_AND_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.GET_TYPE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.SHIFT_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INSTANCE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ARRAY_CREATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LITERAL_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ADDITIVE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.NAMESPACE_PREFIX_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LIKE_EXPRESSION)))))
        {
          // The type test above checks the same thirty types as CHILD_ROLE_0, so this branch runs
          // exactly when the child has role 103. Adding a type to one list but not the other would
          // make the getters and this setter disagree on what the expression is.
          if ((param != null))
          {
            // Swaps the existing expression for param in place, and the method returns the node
            // ReplaceChild reports.
            anchor2 = anchor0 = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(anchor1, (JetBrains.MelbeTra.Psi.ITreeNode)param)));
          }
          else
          {
            // The successor is read before DeleteChild detaches the expression. anchor2 stays
            // null, so a deletion returns null.
            anchor0 = GetNextFilteredChild(anchor1);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(anchor1);
          }
        }
        else
        {
          // The child after the keyword is not one of the expression types, for example a stray
          // token. With a null param there is nothing to remove.
          if ((param == null))
            return null;
          // Inserting before that child puts param directly after the keyword, keeping the
          // keyword-then-expression order.
          anchor2 = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(anchor1, (JetBrains.MelbeTra.Psi.ITreeNode)param)));
          anchor0 = anchor1;
        }
        // Returns the added or replacing node, or null after a deletion.
        return ((JetBrains.MelbeTra.VB.Psi.IExpression)(anchor2));
      }
      else
      {
        // Until branch: the same steps as the While branch, anchored on the Until keyword.
        if ((anchor1.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.UNTIL_KEYWORD))
        {
          // anchor0 is still null, so this fetches the Until keyword again.
          anchor1 = GetNextFilteredChild(anchor0);
          if ((anchor1 == null))
            return ((JetBrains.MelbeTra.VB.Psi.IExpression)(anchor2));
          if ((anchor1.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.UNTIL_KEYWORD))
          {
            // Anchoring on Until makes the next lookup yield the child after it.
            anchor0 = anchor1;
          }
          else
          {
            return ((JetBrains.MelbeTra.VB.Psi.IExpression)(anchor2));
          }
          anchor1 = GetNextFilteredChild(anchor0);
          if ((anchor1 == null))
          {
            if ((param == null))
              return null;
            // Appends param after the Until keyword when nothing follows it.
            anchor2 = anchor0 = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, anchor0, (JetBrains.MelbeTra.Psi.ITreeNode)param)));
          }
        else
        if (((object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.OBJECT_CREATION_EXPRESSION) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_XOR_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.UNARY_NEGATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INDEX_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.CONCATENATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.DICTIONARY_ACCESS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.IS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INTEGER_DIVISION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.PARENTHESIZED_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_OR_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.IS_NOT_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ADDRESS_OF_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.RELATIONAL_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.MULTIPLICATIVE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.EXPONENTIATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_NOT_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.REFERENCE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.TYPE_OF_IS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.CAST_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_AND_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.GET_TYPE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.SHIFT_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INSTANCE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ARRAY_CREATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LITERAL_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ADDITIVE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.NAMESPACE_PREFIX_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LIKE_EXPRESSION)))))
          {
            // Same thirty-type test as in the While branch and in CHILD_ROLE_0.
            if ((param != null))
            {
              anchor2 = anchor0 = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(anchor1, (JetBrains.MelbeTra.Psi.ITreeNode)param)));
            }
            else
            {
              // The successor is read before the expression is detached, and the method then
              // returns null.
              anchor0 = GetNextFilteredChild(anchor1);
              JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(anchor1);
            }
          }
          else
          {
            if ((param == null))
              return null;
            // Inserts param before the non-expression child so it directly follows Until.
            anchor2 = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(anchor1, (JetBrains.MelbeTra.Psi.ITreeNode)param)));
            anchor0 = anchor1;
          }
          return ((JetBrains.MelbeTra.VB.Psi.IExpression)(anchor2));
        }
        // The first child is neither keyword, so the tree is left untouched.
        return null;
      }
    }
    }
    
    /// <summary>
    /// Same algorithm as SetExpression, for callers holding the tree-node interface. Here param
    /// goes to ModifyUtil without the ITreeNode cast used in SetExpression, and the result is cast
    /// to IExpressionNode. Any change to the case logic has to be made in both setters.
    /// </summary>
    public virtual JetBrains.MelbeTra.VB.Psi.IExpressionNode SetExpressionNode(JetBrains.MelbeTra.VB.Psi.IExpressionNode param)
    {
    JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor0;
	JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor1;
	JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor2;
    // Holds the write lock for the whole walk and edit, as in SetExpression.
    using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
    {
      anchor0 = null;
      anchor1 = GetNextFilteredChild(anchor0);
      anchor2 = null;
      anchor1 = GetNextFilteredChild(anchor0);
      // While branch. As in SetExpression, the following lookup re-reads the first child because
      // anchor0 is still null.
      if ((anchor1.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.WHILE_KEYWORD))
      {
        anchor1 = GetNextFilteredChild(anchor0);
        if ((anchor1 == null))
          return ((JetBrains.MelbeTra.VB.Psi.IExpressionNode)(anchor2));
        if ((anchor1.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.WHILE_KEYWORD))
        {
          anchor0 = anchor1;
        }
        else
        {
          return ((JetBrains.MelbeTra.VB.Psi.IExpressionNode)(anchor2));
        }
        anchor1 = GetNextFilteredChild(anchor0);
        // No child after the keyword: append param, or return null when it is null.
        if ((anchor1 == null))
        {
          if ((param == null))
            return null;
          anchor2 = anchor0 = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, anchor0, param)));
        }
      else
      if (((object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.OBJECT_CREATION_EXPRESSION) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_XOR_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.UNARY_NEGATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INDEX_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.CONCATENATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.DICTIONARY_ACCESS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.IS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INTEGER_DIVISION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.PARENTHESIZED_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_OR_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.IS_NOT_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ADDRESS_OF_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.RELATIONAL_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.MULTIPLICATIVE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.EXPONENTIATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_NOT_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.REFERENCE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.TYPE_OF_IS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.CAST_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_AND_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.GET_TYPE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.SHIFT_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INSTANCE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ARRAY_CREATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LITERAL_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ADDITIVE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.NAMESPACE_PREFIX_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LIKE_EXPRESSION)))))
        {
          // Replace the role-103 expression with param, or delete it when param is null.
          if ((param != null))
          {
            anchor2 = anchor0 = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(anchor1, param)));
          }
          else
          {
            // The successor is read before deletion, and anchor2 stays null.
            anchor0 = GetNextFilteredChild(anchor1);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(anchor1);
          }
        }
        else
        {
          if ((param == null))
            return null;
          // Insert before the non-expression child so param follows the keyword.
          anchor2 = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(anchor1, param)));
          anchor0 = anchor1;
        }
        return ((JetBrains.MelbeTra.VB.Psi.IExpressionNode)(anchor2));
      }
      else
      {
        // Until branch, the mirror of the While branch above.
        if ((anchor1.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.UNTIL_KEYWORD))
        {
          anchor1 = GetNextFilteredChild(anchor0);
          if ((anchor1 == null))
            return ((JetBrains.MelbeTra.VB.Psi.IExpressionNode)(anchor2));
          if ((anchor1.type == JetBrains.MelbeTra.VB.Psi.Impl.Tree.TokenType.UNTIL_KEYWORD))
          {
            anchor0 = anchor1;
          }
          else
          {
            return ((JetBrains.MelbeTra.VB.Psi.IExpressionNode)(anchor2));
          }
          anchor1 = GetNextFilteredChild(anchor0);
          if ((anchor1 == null))
          {
            if ((param == null))
              return null;
            // Appends param after Until when it is the last child.
            anchor2 = anchor0 = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, anchor0, param)));
          }
        else
        if (((object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.OBJECT_CREATION_EXPRESSION) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_XOR_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.UNARY_NEGATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INDEX_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.CONCATENATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.DICTIONARY_ACCESS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.IS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INTEGER_DIVISION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.PARENTHESIZED_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_OR_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.IS_NOT_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ADDRESS_OF_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.RELATIONAL_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.MULTIPLICATIVE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.EXPONENTIATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_NOT_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.REFERENCE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.TYPE_OF_IS_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.BUILT_IN_TYPE_NAME_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.CAST_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_AND_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.GET_TYPE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.SHIFT_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INSTANCE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ARRAY_CREATION_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LITERAL_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ADDITIVE_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.NAMESPACE_PREFIX_EXPRESSION)) || (object.Equals(anchor1.type, JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LIKE_EXPRESSION)))))
          {
            if ((param != null))
            {
              anchor2 = anchor0 = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(anchor1, param)));
            }
            else
            {
              // Deletes the existing expression after reading its successor, and the method
              // returns null.
              anchor0 = GetNextFilteredChild(anchor1);
              JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(anchor1);
            }
          }
          else
          {
            if ((param == null))
              return null;
            // Places param between Until and the following non-expression child.
            anchor2 = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)(JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(anchor1, param)));
            anchor0 = anchor1;
          }
          return ((JetBrains.MelbeTra.VB.Psi.IExpressionNode)(anchor2));
        }
        // Neither keyword comes first, so nothing is edited.
        return null;
      }
    }
    }
    
    /// <summary>
    /// Returns the same fixed interface name for every instance, whatever its children, so this
    /// text does not show the condition's content.
    /// </summary>
    public override string ToString()
    {
      return "IWhileUntilCondition";
    }
    
    /// <summary>
    /// Fills CHILD_ROLE_0 once, before any instance is created or GetChildRole reads it.
    /// </summary>
    static WhileUntilConditionStub()
    {
      // The thirty expression types, in alphabetical order. The index comments only number the
      // entries. This list must name the same types as the comparisons in both setters.
      JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeType[] types = new JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeType[] {
          /* 0 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ADDITIVE_EXPRESSION, 
          /* 1 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ADDRESS_OF_EXPRESSION, 
          /* 2 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.ARRAY_CREATION_EXPRESSION, 
          /* 3 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, 
          /* 4 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.CAST_EXPRESSION, 
          /* 5 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.CONCATENATION_EXPRESSION, 
          /* 6 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.DICTIONARY_ACCESS_EXPRESSION, 
          /* 7 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.EXPONENTIATION_EXPRESSION, 
          /* 8 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.GET_TYPE_EXPRESSION, 
          /* 9 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INDEX_EXPRESSION, 
          /* 10 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INSTANCE_EXPRESSION, 
          /* 11 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.INTEGER_DIVISION_EXPRESSION, 
          /* 12 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.IS_EXPRESSION, 
          /* 13 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.IS_NOT_EXPRESSION, 
          /* 14 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LIKE_EXPRESSION, 
          /* 15 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LITERAL_EXPRESSION, 
          /* 16 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_AND_EXPRESSION, 
          /* 17 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_NOT_EXPRESSION, 
          /* 18 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_OR_EXPRESSION, 
          /* 19 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.LOGICAL_XOR_EXPRESSION, 
          /* 20 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION, 
          /* 21 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.MULTIPLICATIVE_EXPRESSION, 
          /* 22 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.NAMESPACE_PREFIX_EXPRESSION, 
          /* 23 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.OBJECT_CREATION_EXPRESSION, 
          /* 24 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.PARENTHESIZED_EXPRESSION, 
          /* 25 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.REFERENCE_EXPRESSION, 
          /* 26 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.RELATIONAL_EXPRESSION, 
          /* 27 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.SHIFT_EXPRESSION, 
          /* 28 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.TYPE_OF_IS_EXPRESSION, 
          /* 29 */ JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.UNARY_NEGATION_EXPRESSION};
      // Wraps the array in a NodeTypeSet, whose indexer GetChildRole uses for the membership test.
      CHILD_ROLE_0 = new JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree.NodeTypeSet(types);
    }
  }
  
  /// <summary>
  /// Node of type EMPTY_ARGUMENT that implements the argument node interfaces. It defines no child
  /// roles, getters or setters; it only overrides tree-visitor dispatch and ToString.
  /// </summary>
  internal class EmptyArgumentStub: VBCompositeElement, IEmptyArgumentNode, IArgumentNode, JetBrains.MelbeTra.VB.Psi.IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
  {
    /// <summary>
    /// Passes EMPTY_ARGUMENT to the base constructor. As with the condition node, the constructor
    /// is internal.
    /// </summary>
    internal EmptyArgumentStub() : 
      base(JetBrains.MelbeTra.VB.Psi.Impl.Tree.ElementType.EMPTY_ARGUMENT)
    {
    }
    
    /// <summary>
    /// Only the tree-node visitor overload is overridden here. Unlike WhileUntilConditionStub, the
    /// element visitor overload is left to the base class.
    /// </summary>
    public override void Accept(JetBrains.MelbeTra.VB.Psi.TreeNodeVisitor visitor)
    {
      visitor.VisitEmptyArgumentNode(this);
    }
    
    /// <summary>
    /// Returns the same fixed interface name for every empty argument.
    /// </summary>
    public override string ToString()
    {
      return "IEmptyArgument";
    }
  }
}
