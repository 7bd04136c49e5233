/*
 * Represents a shift expression such as a << b or a >> b as a tree node. Its filtered children are
 * expected in the order left operand, shift token, right operand. GetChildRole works out each
 * child's role by walking the filtered children from the start and matching that layout, and the
 * LeftOperand, OperationSign and RightOperand properties look children up by role. SetLeftOperand
 * and SetRightOperand walk the same layout under a write lock to replace, delete or insert an
 * operand. Both Accept overloads hand the node to the visitor's shift-specific method.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  /// <summary>
  /// Stub node for IShiftExpression
  /// </summary>
  internal class ShiftExpressionStub : BinaryExpressionBase, IShiftExpressionNode, IShiftExpression {
    /// <summary>
    /// Fixes the node's element type to SHIFT_EXPR. That type is also accepted as an operand, so in
    /// a &lt;&lt; b &gt;&gt; c the left operand can itself be a shift node.
    /// </summary>
    internal ShiftExpressionStub()
      : base(ElementType.SHIFT_EXPR) {
    }

    #region implementaion of IShiftExpression

    // MelbeTra disable InconsistentNaming
    public const ChildRole CSHARP_OP1 = ChildRole.CSHARP_OP1;
    /// <summary>
    /// OP_SIGN tags either shift token, CSHARP_OP2 tags the right operand, and CSHARP_OP1 above
    /// tags the left.
    /// </summary>
    public const ChildRole OP_SIGN = ChildRole.OP_SIGN;
    public const ChildRole CSHARP_OP2 = ChildRole.CSHARP_OP2;
    // MelbeTra restore InconsistentNaming

    public override void Accept(ElementVisitor visitor) {
      // Double dispatch: the element visitor's shift-expression handler receives this node.
      visitor.VisitShiftExpression(this);
    }

    /// <summary>
    /// The tree-node overload does the same for visitors that work on the IShiftExpressionNode
    /// view.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitShiftExpressionNode(this);
    }

    /// <summary>
    /// Works out a child's role from its position. The first filtered child must be an operand
    /// expression, the second a &lt;&lt; or &gt;&gt; token, and the third another operand
    /// expression; any deviation gives NONE. For x &lt;&lt; 2, with children REFERENCE_EXPR, LTLT
    /// and LITERAL_EXPRESSION, the roles come out as CSHARP_OP1, OP_SIGN and CSHARP_OP2.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      // Shift tokens are classified by their type alone, before the child list is walked or the
      // parent is checked.
      switch (child.type) {
        case TokenType.LTLT: return OP_SIGN;
        case TokenType.GTGT: return OP_SIGN;
      }

      // Starting from null yields the first filtered child, so every walk begins at the left end.
      TreeElement nextChild = GetNextFilteredChild(null);

      // A node with no filtered children has no roles to hand out.
      if (nextChild == null)
        return ChildRole.NONE;
      // A node that is not a direct child of this one gets NONE.
      if (child.parent != this)
        return ChildRole.NONE;

      // The left operand may be any of the listed expression kinds, including SHIFT_EXPR itself.
      // If the first child is of another kind, every non-token child gets NONE.
      if (nextChild.type == ElementType.ADD_EXPR ||
          nextChild.type == ElementType.AND_EXPR ||
          nextChild.type == ElementType.ARRAY_CREATION_EXPR ||
          nextChild.type == ElementType.ASSIGNMENT_EXPR ||
          nextChild.type == ElementType.AS_EXPR ||
          nextChild.type == ElementType.BASE_ACCESS_EXPR ||
          nextChild.type == ElementType.CAST_EXPR ||
          nextChild.type == ElementType.CHECKED_EXPR ||
          nextChild.type == ElementType.CONDITIONAL_AND_EXPR ||
          nextChild.type == ElementType.CONDITIONAL_OR_EXPR ||
          nextChild.type == ElementType.CONDITION_EXPR ||
          nextChild.type == ElementType.ELEMENT_ACCESS_EXPR ||
          nextChild.type == ElementType.EQUATION_EXPR ||
          nextChild.type == ElementType.INVOCATION_EXPR ||
          nextChild.type == ElementType.IS_EXPR ||
          nextChild.type == ElementType.LITERAL_EXPRESSION ||
          nextChild.type == ElementType.MULTIPLICATIVE_EXPR ||
          nextChild.type == ElementType.OBJECT_CREATION_EXPR ||
          nextChild.type == ElementType.OR_EXPR ||
          nextChild.type == ElementType.PARENTHESIZED_EXPR ||
          nextChild.type == ElementType.POINTER_MEMBER_ACCESS_EXPR ||
          nextChild.type == ElementType.POSTFIX_OPERATOR_EXPR ||
          nextChild.type == ElementType.PREFIX_OPERATOR_EXPR ||
          nextChild.type == ElementType.REFERENCE_EXPR ||
          nextChild.type == ElementType.RELATIONAL_EXPR ||
          nextChild.type == ElementType.SHIFT_EXPR ||
          nextChild.type == ElementType.SIZEOF_EXPR ||
          nextChild.type == ElementType.STACKALLOC_EXPR ||
          nextChild.type == ElementType.THIS_ACCESS_EXPR ||
          nextChild.type == ElementType.TYPEOF_EXPR ||
          nextChild.type == ElementType.UNARY_EXPR ||
          nextChild.type == ElementType.UNCHECKED_EXPR ||
          nextChild.type == ElementType.XOR_EXPR) {
        if (child == nextChild)
          return ChildRole.CSHARP_OP1;
        // Steps past the left operand. If the node ends here, it has no sign or right operand, so
        // the child cannot be one of them.
        nextChild = GetNextFilteredChild(nextChild);
        if (nextChild == null)
          return ChildRole.NONE;
      } else {
        return ChildRole.NONE;
      }

      // The second child must be << or >>; any other child in that slot stops the walk with NONE.
      if (nextChild.type == TokenType.LTLT) {
        if (nextChild.type == TokenType.LTLT) {
          if (nextChild == child)
            return OP_SIGN;
          nextChild = GetNextFilteredChild(nextChild);
          if (nextChild == null)
            return ChildRole.NONE;
        } else {
          return ChildRole.NONE;
        }
      } else if (nextChild.type == TokenType.GTGT) {
        if (nextChild.type == TokenType.GTGT) {
          if (nextChild == child)
            return OP_SIGN;
          nextChild = GetNextFilteredChild(nextChild);
          if (nextChild == null)
            return ChildRole.NONE;
        } else {
          return ChildRole.NONE;
        }
      } else {
        return ChildRole.NONE;
      }

      // The third child must again be an operand expression, and matching it gives CSHARP_OP2.
      if (nextChild.type == ElementType.ADD_EXPR ||
          nextChild.type == ElementType.AND_EXPR ||
          nextChild.type == ElementType.ARRAY_CREATION_EXPR ||
          nextChild.type == ElementType.ASSIGNMENT_EXPR ||
          nextChild.type == ElementType.AS_EXPR ||
          nextChild.type == ElementType.BASE_ACCESS_EXPR ||
          nextChild.type == ElementType.CAST_EXPR ||
          nextChild.type == ElementType.CHECKED_EXPR ||
          nextChild.type == ElementType.CONDITIONAL_AND_EXPR ||
          nextChild.type == ElementType.CONDITIONAL_OR_EXPR ||
          nextChild.type == ElementType.CONDITION_EXPR ||
          nextChild.type == ElementType.ELEMENT_ACCESS_EXPR ||
          nextChild.type == ElementType.EQUATION_EXPR ||
          nextChild.type == ElementType.INVOCATION_EXPR ||
          nextChild.type == ElementType.IS_EXPR ||
          nextChild.type == ElementType.LITERAL_EXPRESSION ||
          nextChild.type == ElementType.MULTIPLICATIVE_EXPR ||
          nextChild.type == ElementType.OBJECT_CREATION_EXPR ||
          nextChild.type == ElementType.OR_EXPR ||
          nextChild.type == ElementType.PARENTHESIZED_EXPR ||
          nextChild.type == ElementType.POINTER_MEMBER_ACCESS_EXPR ||
          nextChild.type == ElementType.POSTFIX_OPERATOR_EXPR ||
          nextChild.type == ElementType.PREFIX_OPERATOR_EXPR ||
          nextChild.type == ElementType.REFERENCE_EXPR ||
          nextChild.type == ElementType.RELATIONAL_EXPR ||
          nextChild.type == ElementType.SHIFT_EXPR ||
          nextChild.type == ElementType.SIZEOF_EXPR ||
          nextChild.type == ElementType.STACKALLOC_EXPR ||
          nextChild.type == ElementType.THIS_ACCESS_EXPR ||
          nextChild.type == ElementType.TYPEOF_EXPR ||
          nextChild.type == ElementType.UNARY_EXPR ||
          nextChild.type == ElementType.UNCHECKED_EXPR ||
          nextChild.type == ElementType.XOR_EXPR) {
        if (child == nextChild)
          return ChildRole.CSHARP_OP2;
        nextChild = GetNextFilteredChild(nextChild);
        if (nextChild == null)
          return ChildRole.NONE;
      } else {
        return ChildRole.NONE;
      }

      // A child past the third slot, such as a trailing token, gets NONE.
      return ChildRole.NONE;
    }

    /// <summary>
    /// Looks up the child with role CSHARP_OP1; the cast requires that child to implement
    /// IExpression.
    /// </summary>
    public IExpression LeftOperand {
      get {
        return (IExpression)FindChildByRole(ChildRole.CSHARP_OP1);
      }
    }

    /// <summary>
    /// The shift token, found by the OP_SIGN role, is cast to ITokenNode.
    /// </summary>
    public ITokenNode OperationSign {
      get {
        return (ITokenNode)FindChildByRole(OP_SIGN);
      }
    }

    /// <summary>
    /// The right operand is looked up by the CSHARP_OP2 role.
    /// </summary>
    public IExpression RightOperand {
      get {
        return (IExpression)FindChildByRole(ChildRole.CSHARP_OP2);
      }
    }

    /// <summary>
    /// Sets the left operand and returns the node now in that slot, or null when the operand was
    /// deleted. With no children, param becomes the only child. If the first child is an operand,
    /// it is replaced, or deleted when param is null. If the first child is anything else, such as
    /// the sign of a half-built &lt;&lt; b, param is inserted before it.
    /// </summary>
    public virtual IExpression SetLeftOperand(IExpression param) {
      // Every edit below runs inside this write-lock scope, which ends with the using block,
      // including on an early return.
      using(WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement firstChild = null;

        TreeElement nextChild = GetNextFilteredChild(anchor);

        if (nextChild == null) {
          // The node is empty, so the added parameter is its only child and therefore the left
          // operand.
          firstChild  = anchor = (TreeElement)ModifyUtil.AddChildAfter(this, anchor, param);
        } else if (nextChild.type == ElementType.ADD_EXPR ||
                 nextChild.type == ElementType.AND_EXPR ||
                 nextChild.type == ElementType.ARRAY_CREATION_EXPR ||
                 nextChild.type == ElementType.ASSIGNMENT_EXPR ||
                 nextChild.type == ElementType.AS_EXPR ||
                 nextChild.type == ElementType.BASE_ACCESS_EXPR ||
                 nextChild.type == ElementType.CAST_EXPR ||
                 nextChild.type == ElementType.CHECKED_EXPR ||
                 nextChild.type == ElementType.CONDITIONAL_AND_EXPR ||
                 nextChild.type == ElementType.CONDITIONAL_OR_EXPR ||
                 nextChild.type == ElementType.CONDITION_EXPR ||
                 nextChild.type == ElementType.ELEMENT_ACCESS_EXPR ||
                 nextChild.type == ElementType.EQUATION_EXPR ||
                 nextChild.type == ElementType.INVOCATION_EXPR ||
                 nextChild.type == ElementType.IS_EXPR ||
                 nextChild.type == ElementType.LITERAL_EXPRESSION ||
                 nextChild.type == ElementType.MULTIPLICATIVE_EXPR ||
                 nextChild.type == ElementType.OBJECT_CREATION_EXPR ||
                 nextChild.type == ElementType.OR_EXPR ||
                 nextChild.type == ElementType.PARENTHESIZED_EXPR ||
                 nextChild.type == ElementType.POINTER_MEMBER_ACCESS_EXPR ||
                 nextChild.type == ElementType.POSTFIX_OPERATOR_EXPR ||
                 nextChild.type == ElementType.PREFIX_OPERATOR_EXPR ||
                 nextChild.type == ElementType.REFERENCE_EXPR ||
                 nextChild.type == ElementType.RELATIONAL_EXPR ||
                 nextChild.type == ElementType.SHIFT_EXPR ||
                 nextChild.type == ElementType.SIZEOF_EXPR ||
                 nextChild.type == ElementType.STACKALLOC_EXPR ||
                 nextChild.type == ElementType.THIS_ACCESS_EXPR ||
                 nextChild.type == ElementType.TYPEOF_EXPR ||
                 nextChild.type == ElementType.UNARY_EXPR ||
                 nextChild.type == ElementType.UNCHECKED_EXPR ||
                 nextChild.type == ElementType.XOR_EXPR)
         {
           if (param != null) {
              // The node reported by ReplaceChild, not param itself, is what the method returns.
              firstChild  = anchor = (TreeElement)ModifyUtil.ReplaceChild(nextChild, param);
            } else {
              // The anchor moves to the following child before the old operand is removed;
              // firstChild stays null, so the method returns null.
              anchor = (TreeElement)GetNextFilteredChild(nextChild);
              ModifyUtil.DeleteChild(nextChild);
            }
        } else {
            // The node does not start with an operand, for example it starts with the shift token.
            // The new operand goes in front to restore the operand, sign, operand order.
            firstChild  = (TreeElement)ModifyUtil.AddChildBefore(nextChild, param);
            anchor = nextChild;
        }
        return (IExpression)firstChild;
      }
    }

    /// <summary>
    /// Sets the right operand only when the left operand and shift token are already in place;
    /// otherwise nothing is changed and null is returned. For a &gt;&gt; b with param c, the walk
    /// anchors on a, then on &gt;&gt;, then replaces b with c. For a half-built a &gt;&gt;, it
    /// appends c after the sign.
    /// </summary>
    public virtual IExpression SetRightOperand(IExpression param) {
      using(WriteLockCookie.Create(IsPhysical())) {
        TreeElement anchor = null;
        TreeElement firstChild = null;

        TreeElement nextChild = GetNextFilteredChild(anchor);

        if (nextChild == null)
          return (IExpression)firstChild;
        if (nextChild.type == ElementType.ADD_EXPR ||
          nextChild.type == ElementType.AND_EXPR ||
          nextChild.type == ElementType.ARRAY_CREATION_EXPR ||
          nextChild.type == ElementType.ASSIGNMENT_EXPR ||
          nextChild.type == ElementType.AS_EXPR ||
          nextChild.type == ElementType.BASE_ACCESS_EXPR ||
          nextChild.type == ElementType.CAST_EXPR ||
          nextChild.type == ElementType.CHECKED_EXPR ||
          nextChild.type == ElementType.CONDITIONAL_AND_EXPR ||
          nextChild.type == ElementType.CONDITIONAL_OR_EXPR ||
          nextChild.type == ElementType.CONDITION_EXPR ||
          nextChild.type == ElementType.ELEMENT_ACCESS_EXPR ||
          nextChild.type == ElementType.EQUATION_EXPR ||
          nextChild.type == ElementType.INVOCATION_EXPR ||
          nextChild.type == ElementType.IS_EXPR ||
          nextChild.type == ElementType.LITERAL_EXPRESSION ||
          nextChild.type == ElementType.MULTIPLICATIVE_EXPR ||
          nextChild.type == ElementType.OBJECT_CREATION_EXPR ||
          nextChild.type == ElementType.OR_EXPR ||
          nextChild.type == ElementType.PARENTHESIZED_EXPR ||
          nextChild.type == ElementType.POINTER_MEMBER_ACCESS_EXPR ||
          nextChild.type == ElementType.POSTFIX_OPERATOR_EXPR ||
          nextChild.type == ElementType.PREFIX_OPERATOR_EXPR ||
          nextChild.type == ElementType.REFERENCE_EXPR ||
          nextChild.type == ElementType.RELATIONAL_EXPR ||
          nextChild.type == ElementType.SHIFT_EXPR ||
          nextChild.type == ElementType.SIZEOF_EXPR ||
          nextChild.type == ElementType.STACKALLOC_EXPR ||
          nextChild.type == ElementType.THIS_ACCESS_EXPR ||
          nextChild.type == ElementType.TYPEOF_EXPR ||
          nextChild.type == ElementType.UNARY_EXPR ||
          nextChild.type == ElementType.UNCHECKED_EXPR ||
          nextChild.type == ElementType.XOR_EXPR) {
          // The left operand becomes the anchor, so the next lookup reads the child just past it.
          anchor = nextChild;
        } else {
          return (IExpression)firstChild;
        }
        nextChild = GetNextFilteredChild(anchor);
        if (nextChild == null)
          return (IExpression)firstChild;
        if (nextChild.type == TokenType.LTLT) {
          // Re-reads the child after the unchanged anchor, confirms it is <<, and then anchors on
          // the sign.
          nextChild = GetNextFilteredChild(anchor);
          if (nextChild == null)
            return (IExpression)firstChild;
          if (nextChild.type == TokenType.LTLT) {
            anchor = nextChild;
          } else {
            return (IExpression)firstChild;
          }
        } else if (nextChild.type == TokenType.GTGT) {
          // The >> branch follows the same steps as the << branch, anchoring on the >> token.
          nextChild = GetNextFilteredChild(anchor);
          if (nextChild == null)
            return (IExpression)firstChild;
          if (nextChild.type == TokenType.GTGT) {
            anchor = nextChild;
          } else {
              return (IExpression)firstChild;
            }
        } else {
          // If the second child is neither shift token, the layout is broken and nothing is
          // edited.
          return null;
        }
        nextChild = GetNextFilteredChild(anchor);
        if (nextChild == null) {
          // There is no right operand yet, so the parameter is added right after the sign token.
          firstChild = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, param);
        } else if (nextChild.type == ElementType.ADD_EXPR ||
        nextChild.type == ElementType.AND_EXPR ||
        nextChild.type == ElementType.ARRAY_CREATION_EXPR ||
        nextChild.type == ElementType.ASSIGNMENT_EXPR ||
        nextChild.type == ElementType.AS_EXPR ||
        nextChild.type == ElementType.BASE_ACCESS_EXPR ||
        nextChild.type == ElementType.CAST_EXPR ||
        nextChild.type == ElementType.CHECKED_EXPR ||
        nextChild.type == ElementType.CONDITIONAL_AND_EXPR ||
        nextChild.type == ElementType.CONDITIONAL_OR_EXPR ||
        nextChild.type == ElementType.CONDITION_EXPR ||
        nextChild.type == ElementType.ELEMENT_ACCESS_EXPR ||
        nextChild.type == ElementType.EQUATION_EXPR ||
        nextChild.type == ElementType.INVOCATION_EXPR ||
        nextChild.type == ElementType.IS_EXPR ||
        nextChild.type == ElementType.LITERAL_EXPRESSION ||
        nextChild.type == ElementType.MULTIPLICATIVE_EXPR ||
        nextChild.type == ElementType.OBJECT_CREATION_EXPR ||
        nextChild.type == ElementType.OR_EXPR ||
        nextChild.type == ElementType.PARENTHESIZED_EXPR ||
        nextChild.type == ElementType.POINTER_MEMBER_ACCESS_EXPR ||
        nextChild.type == ElementType.POSTFIX_OPERATOR_EXPR ||
        nextChild.type == ElementType.PREFIX_OPERATOR_EXPR ||
        nextChild.type == ElementType.REFERENCE_EXPR ||
        nextChild.type == ElementType.RELATIONAL_EXPR ||
        nextChild.type == ElementType.SHIFT_EXPR ||
        nextChild.type == ElementType.SIZEOF_EXPR ||
        nextChild.type == ElementType.STACKALLOC_EXPR ||
        nextChild.type == ElementType.THIS_ACCESS_EXPR ||
        nextChild.type == ElementType.TYPEOF_EXPR ||
        nextChild.type == ElementType.UNARY_EXPR ||
        nextChild.type == ElementType.UNCHECKED_EXPR ||
        nextChild.type == ElementType.XOR_EXPR)
        {
          if (param != null)
          {
            // An existing right operand is replaced, and the node now in the tree is returned.
            firstChild = anchor = (TreeElement)ModifyUtil.ReplaceChild(nextChild, param);
          } else
          {
            // With a null param, the right operand is removed and the method returns null.
            anchor = (TreeElement)GetNextFilteredChild(nextChild);
            ModifyUtil.DeleteChild(nextChild);
          }
        } else
        {
          // Something other than an operand follows the sign, so the new operand goes before it
          // and keeps third place.
          firstChild = (TreeElement)ModifyUtil.AddChildBefore(nextChild, param);
          anchor = nextChild;
        }
        return (IExpression) firstChild;
      }
    }
    public override string ToString() {
      // Returns the interface name, not the source text of the expression.
      return "IShiftExpression";
    }
    #endregion
  }
}
