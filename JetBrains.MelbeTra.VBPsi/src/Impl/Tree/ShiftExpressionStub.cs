/*
 * Models a VB shift expression node in the syntax tree, whose children are a left operand, a << or
 * >> token and a right operand, in that order. GetChildRole classifies a child by walking the
 * filtered children in that order, and the LeftExpr, OpSign and RightExpr properties fetch
 * children by the role numbers it hands out. The four setters repeat the same walk to find the
 * slot to edit, then replace, delete or insert a child through ModificationUtil inside a
 * write-lock cookie. An operand slot counts as filled only when its child has one of thirty
 * expression element types, and the same thirty-type list is tested at every step.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI;
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Shell;

  /// <summary>
  /// Implements both the tree-node and the expression interface, so each accessor and setter comes
  /// as an ...Expr and ...ExprNode pair that differ only in the type they accept and return.
  /// </summary>
  internal class ShiftExpressionStub : VBBinaryExpressionBase, IShiftExpressionNode, IShiftExpression
  {
    /// <summary>
    /// Role number that GetChildRole returns for the left operand; LeftExpr and LeftExprNode look
    /// children up by it.
    /// </summary>
    public const short VB_OP1 = 23;
    /// <summary>
    /// Role number for the operator. GetChildRole returns it for any child of type &lt;&lt; or
    /// &gt;&gt;, before it checks the child's position.
    /// </summary>
    public const short VB_OP_SIGN = 24;
    /// <summary>
    /// Role number for the right operand: the expression found after the operator token that
    /// follows the left operand.
    /// </summary>
    public const short VB_OP2 = 25;

    /// <summary>
    /// The element type passed to the base is SHIFT_EXPRESSION, which also appears in the operand
    /// list below, so a shift expression can itself be an operand of another one.
    /// </summary>
    internal ShiftExpressionStub() : base(ElementType.SHIFT_EXPRESSION)
    {
    }

    /// <summary>
    /// Puts param in the left operand slot and returns the node now in the tree there, or null. The
    /// first filtered child decides the case: there is none, it is an operand, or it is something
    /// else. Passing null removes an existing left operand and otherwise changes nothing; in both
    /// null cases the method returns null.
    /// </summary>
    public virtual IExpression SetLeftExpr(IExpression param)
    {
      // All edits run inside the cookie, and the using block disposes it when the method returns,
      // even if an edit throws.
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        var anchorTreeNode = (TreeElement)null;
        // A null anchor asks for the first child that passes the filter, which is where the left
        // operand must sit.
        var firstChild = GetNextFilteredChild(anchorTreeNode);
        var result = (TreeElement) null;
        firstChild = GetNextFilteredChild(anchorTreeNode);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          // The anchor is still null because no child exists. The caller gets the node
          // ModificationUtil returns, not param itself.
          anchorTreeNode = result = (TreeElement) ModificationUtil.AddChildAfter(this, anchorTreeNode, (ITreeNode) param);
        }
        else if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
        {
          // The first child is already an operand, so it is replaced in place and the nodes after
          // it stay where they are.
          if (param != null)
            anchorTreeNode = result = (TreeElement) ModificationUtil.ReplaceChild(firstChild, (ITreeNode) param);
          else
          {
            // The next sibling is read before the delete, while firstChild is still in the tree.
            // result stays null, so the method returns null.
            anchorTreeNode = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          // The first child is not an operand, for example the operator token of a node whose left
          // side is missing. With null there is nothing to remove, so the method returns at once.
          if (param == null)
            return null;
          // The new operand goes in front of the existing first child. For children [<<, b] this
          // gives [param, <<, b].
          result = (TreeElement) ModificationUtil.AddChildBefore(firstChild, (ITreeNode) param);
          anchorTreeNode = firstChild;
        }
        return (IExpression) result;
      }
    }

    /// <summary>
    /// Runs the same steps as SetLeftExpr for IExpressionNode callers, with the same null returns.
    /// The node goes to ModificationUtil without the ITreeNode cast.
    /// </summary>
    public virtual IExpressionNode SetLeftExprNode(IExpressionNode param)
    {
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        var anchorTreeNode = (TreeElement)null;
        var firstChild = GetNextFilteredChild(anchorTreeNode);
        var result = (TreeElement) null;
        firstChild = GetNextFilteredChild(anchorTreeNode);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          // No children at all: param becomes the node's content, inserted after the still-null
          // anchor.
          anchorTreeNode = result = (TreeElement) ModificationUtil.AddChildAfter(this, anchorTreeNode, param);
        }
        else if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
        {
          if (param != null)
            anchorTreeNode = result = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
          else
          {
            // The next sibling is read before the old left operand is deleted; the method returns
            // null afterwards.
            anchorTreeNode = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          if (param == null)
            return null;
          // A non-operand leads the node, so param is inserted ahead of it to take the first
          // position.
          result = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
          anchorTreeNode = firstChild;
        }
        return (IExpressionNode) result;
      }
    }

    /// <summary>
    /// Walks to the left operand, then to the operator token, then edits the right operand slot the
    /// way SetLeftExpr edits the left one. It never creates a missing left operand or token: if the
    /// first child is not an operand, or the child after it is not &lt;&lt; or &gt;&gt;, it returns
    /// null and changes nothing. Example: for children [a, &lt;&lt;, b], the anchor moves onto a,
    /// then onto &lt;&lt;, and ReplaceChild swaps b for param.
    /// </summary>
    public virtual IExpression SetRightExpr(IExpression param)
    {
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        var anchorTreeNode = (TreeElement) null;
        var firstChild = GetNextFilteredChild(anchorTreeNode);
        var result = (TreeElement) null;
        firstChild = GetNextFilteredChild(anchorTreeNode);
        // No children: with no left operand there is no place for a right one, so nothing is added
        // and null is returned.
        if (firstChild == null)
          return (IExpression) result;
        // The first child must be one of the thirty operand types; the anchor moves onto it so the
        // next read looks past it.
        if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
          anchorTreeNode = firstChild;
        else
          return (IExpression) result;
        // This reads the child after the left operand. A node holding only a left operand
        // returns null here.
        firstChild = GetNextFilteredChild(anchorTreeNode);
        if (firstChild == null)
          return (IExpression) result;
        // Either shift token is accepted as the operator. Each branch ends with the anchor on the
        // token, so the read after the branches reaches the right operand.
        if (firstChild.type == TokenType.LTLT)
        {
          // The anchor is still the left operand, so this read returns the same << token as the
          // one above and the test below passes.
          firstChild = GetNextFilteredChild(anchorTreeNode);
          if (firstChild == null)
            return (IExpression) result;
          if (firstChild.type == TokenType.LTLT)
            anchorTreeNode = firstChild;
          else
            return (IExpression) result;
        }
        else if (firstChild.type == TokenType.GTGT)
        {
          // The same re-read for >>: the anchor has not moved yet, so the token is found again and
          // becomes the anchor.
          firstChild = GetNextFilteredChild(anchorTreeNode);
          if (firstChild == null)
            return (IExpression) result;
          if (firstChild.type == TokenType.GTGT)
            anchorTreeNode = firstChild;
          else
            return (IExpression) result;
        }
        else
          return null;
        // The child after the operator token is the right operand slot.
        firstChild = GetNextFilteredChild(anchorTreeNode);
        // The token is the last child. A non-null param is appended after it; null has nothing to
        // remove.
        if (firstChild == null)
        {
          if (param == null)
            return null;
          // The anchor is now the operator token, so param lands right after it. For [a, >>] this
          // gives [a, >>, param].
          anchorTreeNode = result = (TreeElement) ModificationUtil.AddChildAfter(this, anchorTreeNode, (ITreeNode) param);
        }
        else if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
        {
          // An operand already follows the token, so it is replaced, or deleted when param is
          // null.
          if (param != null)
            anchorTreeNode = result = (TreeElement) ModificationUtil.ReplaceChild(firstChild, (ITreeNode) param);
          else
          {
            // Whatever followed the old right operand is read before the delete. result stays
            // null, so the method returns null.
            anchorTreeNode = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          // Something other than an operand follows the token, so param is inserted before it and
          // ends up directly after the operator.
          if (param == null)
            return null;
          result = (TreeElement) ModificationUtil.AddChildBefore(firstChild, (ITreeNode) param);
          anchorTreeNode = firstChild;
        }
        return (IExpression) result;
      }
    }

    /// <summary>
    /// Node-typed version of SetRightExpr, with the same walk, the same edits and the same null
    /// returns.
    /// </summary>
    public virtual IExpressionNode SetRightExprNode(IExpressionNode param)
    {
      using (WriteLockCookie.Create(this.IsPhysical()))
      {
        var anchorTreeNode = (TreeElement) null;
        var firstChild = GetNextFilteredChild(anchorTreeNode);
        var result = (TreeElement) null;
        firstChild = GetNextFilteredChild(anchorTreeNode);
        // An empty node has no left operand to anchor on, so nothing changes.
        if (firstChild == null)
          return (IExpressionNode) result;
        if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
          anchorTreeNode = firstChild;
        else
          return (IExpressionNode) result;
        // Moves past the left operand to the place where the operator token must be.
        firstChild = GetNextFilteredChild(anchorTreeNode);
        if (firstChild == null)
          return (IExpressionNode) result;
        if (firstChild.type == TokenType.LTLT)
        {
          // The anchor still points at the left operand, so the same << token comes back and
          // becomes the new anchor.
          firstChild = GetNextFilteredChild(anchorTreeNode);
          if (firstChild == null)
            return (IExpressionNode) result;
          if (firstChild.type == TokenType.LTLT)
            anchorTreeNode = firstChild;
          else
            return (IExpressionNode) result;
        }
        else if (firstChild.type == TokenType.GTGT)
        {
          // As above for >>: the read from the unchanged anchor returns the same token.
          firstChild = GetNextFilteredChild(anchorTreeNode);
          if (firstChild == null)
            return (IExpressionNode) result;
          if (firstChild.type == TokenType.GTGT)
            anchorTreeNode = firstChild;
          else
            return (IExpressionNode) result;
        }
        else
          return null;
        // The slot after the operator holds the right operand, if there is one.
        firstChild = GetNextFilteredChild(anchorTreeNode);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          anchorTreeNode = result = (TreeElement) ModificationUtil.AddChildAfter(this, anchorTreeNode, param);
        }
        else if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
        {
          if (param != null)
            anchorTreeNode = result = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
          else
          {
            // The following sibling is taken before the deletion, and the method returns null.
            anchorTreeNode = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          if (param == null)
            return null;
          // param is placed ahead of the non-operand child, right after the operator token.
          result = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
          anchorTreeNode = firstChild;
        }
        return (IExpressionNode) result;
      }
    }

    /// <summary>
    /// Returns the interface name, not the source text of the expression.
    /// </summary>
    public override string ToString()
    {
      return "IShiftExpression";
    }

    /// <summary>
    /// Dispatches to the element visitor with this node as an IShiftExpression.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitShiftExpression(this);
    }

    /// <summary>
    /// Dispatches to the tree-node visitor, which gets the node-level view of the same object.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitShiftExpressionNode(this);
    }

    /// <summary>
    /// Maps a child to VB_OP1, VB_OP_SIGN or VB_OP2, or to 0 when it holds none of these. Tokens
    /// are classified by type alone; other children are found by walking an operand, a &lt;&lt; or
    /// &gt;&gt; token, then an operand. Example: for [a, &gt;&gt;, b], a gives 23, &gt;&gt; gives
    /// 24 and b gives 25; for [a, b], the walk stops at b because it is not a token, so b gets 0.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      // A << or >> token counts as the operator whatever its position or parent, because this
      // check runs before the walk and before the parent test.
      if (child.type == TokenType.LTLT)
      {
        return VB_OP_SIGN;
      }
      else if (child.type == TokenType.GTGT)
      {
        return VB_OP_SIGN;
      }
      else
      {
        TreeElement firstChild = GetNextFilteredChild(null);
        // An empty node has no child that can hold a role.
        if (firstChild == null)
        {
          return 0;
        }
        else if (child.parent != this)
        {
          // A child of some other node gets no role from this node.
          return 0;
        }
        else if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
          if (firstChild == child)
          {
            // The child is the first filtered child and an operand, so it is the left operand.
            return VB_OP1;
          }
          else
          {
            // Steps past the left operand to the place where the operator should be.
            firstChild = GetNextFilteredChild(firstChild);
            if (firstChild == null)
            {
              return 0;
            }
          }
        else
        {
          // The first child is not an operand, so the operand, token, operand layout does not hold
          // and no child gets a role from the walk.
          return 0;
        }
        // The child after the left operand must be a shift token. A token child has already
        // returned at the top, so at this point the walk only steps past the token.
        if (firstChild.type == TokenType.LTLT)
        {
          if (firstChild.type == TokenType.LTLT)
            if (firstChild == child)
            {
              return VB_OP_SIGN;
            }
            else
            {
              // Steps past the << token to the place where the right operand should be.
              firstChild = GetNextFilteredChild(firstChild);
              if (firstChild == null)
              {
                // The token is the last child, so there is no right operand and the child has no
                // role.
                return 0;
              }
            }
          else
          {
            return 0;
          }
        }
        else if (firstChild.type == TokenType.GTGT)
        {
          if (firstChild.type == TokenType.GTGT)
            if (firstChild == child)
            {
              return VB_OP_SIGN;
            }
            else
            {
              // Steps past the >> token to the right operand position.
              firstChild = GetNextFilteredChild(firstChild);
              if (firstChild == null)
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
          // Anything other than a shift token after the left operand breaks the layout, so the
          // role is 0.
          return 0;
        }
        // The third position must be an operand. If it is the child, the child is the right
        // operand.
        if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
          if (firstChild == child)
          {
            return VB_OP2;
          }
          else
          {
            // The child lies beyond the right operand, so the walk ends here and control falls
            // through to the final return of 0.
            firstChild = GetNextFilteredChild(firstChild);
            if (firstChild == null)
            {
              return 0;
            }
          }
        else
        {
          return 0;
        }
      }
      // Children after the right operand, and any other child not matched above, end up here with
      // role 0.
      return 0;
    }

    #region ShiftExpression Members

    /// <summary>
    /// Read-only. Changes go through SetLeftExpr. The cast through object turns the base's return
    /// value into the interface with a runtime check.
    /// </summary>
    public IExpression LeftExpr
    {
      get { return (IExpression) (object) FindChildByRole(VB_OP1); }
    }

    /// <summary>
    /// Same child as LeftExpr, seen as an IExpressionNode.
    /// </summary>
    public IExpressionNode LeftExprNode
    {
      get { return (IExpressionNode) (object) FindChildByRole(VB_OP1); }
    }

    /// <summary>
    /// The &lt;&lt; or &gt;&gt; token. Its type tells which shift the expression performs.
    /// </summary>
    public ITokenNode OpSign
    {
      get { return (ITokenNode) (object) FindChildByRole(VB_OP_SIGN); }
    }

    /// <summary>
    /// Only an operand that follows a shift token, which in turn follows the left operand, gets
    /// VB_OP2, so this depends on the whole layout being intact.
    /// </summary>
    public IExpression RightExpr
    {
      get { return (IExpression) (object) FindChildByRole(VB_OP2); }
    }

    /// <summary>
    /// Same child as RightExpr, seen as an IExpressionNode.
    /// </summary>
    public IExpressionNode RightExprNode
    {
      get { return (IExpressionNode) (object) FindChildByRole(VB_OP2); }
    }

    #endregion
  }
}
