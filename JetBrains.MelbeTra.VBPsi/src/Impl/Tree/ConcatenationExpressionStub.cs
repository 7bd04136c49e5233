/*
 * Models a VB concatenation node whose children are laid out in a fixed order: left operand, the &
 * token, then right operand. It maps each child to one of three role numbers. GetChildRole walks
 * the filtered children in that order and decides which child plays which role, and the role-based
 * getters read operands through it. The setters repeat the same walk on their own, under a write
 * lock, to find where to replace, delete or insert an operand. Every operand check, in the role
 * lookup and in the setters, tests the same set of thirty expression element types, listed in
 * different orders.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Implements both a node-level and an expression-level interface, so each operand has a getter
  /// and a setter in both flavours that differ only in parameter and return types. The thirty-type
  /// operand test appears in eight places, so a change to the accepted operand kinds has to be made
  /// in each of them.
  /// </summary>
  internal class ConcatenationExpressionStub : VBBinaryExpressionBase, IConcatenationExpressionNode, IConcatenationExpression
  {
    /// <summary>
    /// Role numbers returned by GetChildRole, where 0 means the child has no role here. The three
    /// values must stay distinct from each other and from 0, because looking a child up by role
    /// depends on telling them apart.
    /// </summary>
    public const short VB_OP1 = 23;
    public const short VB_OP_SIGN = 24;
    public const short VB_OP2 = 25;

    /// <summary>
    /// Fixes the element type to the concatenation kind, and construction is limited to this
    /// assembly.
    /// </summary>
    internal ConcatenationExpressionStub() : base(ElementType.CONCATENATION_EXPRESSION) { }

    /// <summary>
    /// Double dispatch that sends expression-level visitors to their concatenation hook, passing
    /// this node as the expression interface.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitConcatenationExpression(this);
    }

    /// <summary>
    /// The same dispatch for tree-node visitors, which receive the node-level interface instead.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitConcatenationExpressionNode(this);
    }

    /// <summary>
    /// Computes a role from position rather than storing one. The child is compared with the first,
    /// second and third filtered children in turn, and each must have the expected kind or the walk
    /// stops with 0. For a node holding a, &amp;, b, asking about b finds a (a reference
    /// expression, not b), steps to &amp;, then reaches b and returns VB_OP2.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      // The & token test runs before any walking or parent check, so any child of that token type
      // gets the sign role at once.
      if (child.type == TokenType.AND)
        return VB_OP_SIGN;

      // A node with no filtered children has no roles to give out.
      TreeElement firstChild = GetNextFilteredChild(null);
      if (firstChild == null)
        return 0;

      // A child that belongs to another node gets no role, even if its type matches one of the
      // expected kinds.
      if (child.parent != this)
        return 0;

      // OP1
      if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
      {
        // This point is reached only when the first filtered child has one of the thirty operand
        // types. A node that starts with anything else, such as & when the left operand is
        // missing, gives 0 for every child that is not an & token.
        if (firstChild == child)
          return VB_OP1;

        // Steps past the left operand. A node holding only a left operand gives 0 for any other
        // child.
        firstChild = GetNextFilteredChild(firstChild);
        if (firstChild == null)
          return 0;
      }
      else
        return 0;

      // &
      if (firstChild.type == TokenType.AND)
      {
        if (firstChild == child)
          return VB_OP_SIGN;

        // Moves to the third filtered child, which must have an operand type before the right role
        // can be given.
        firstChild = GetNextFilteredChild(firstChild);
        if (firstChild == null)
          return 0;
      }
      else
        return 0;

      // OP2
      if (firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
      {
        // Because CONCATENATION_EXPRESSION is among the accepted types, either operand can itself
        // be a nested concatenation. For example, in a & b & c one side is a concatenation node.
        if (firstChild == child)
          return VB_OP2;

        // Advancing here only leads to the fall-through 0 below, so in a node with four or more
        // filtered children only the first three can receive roles.
        firstChild = GetNextFilteredChild(firstChild);
        if (firstChild == null)
          return 0;
      }
      else
        return 0;

      // Children after the right operand, and any child not matched above, have no role.
      return 0;
    }

    /// <summary>
    /// The getters find the child by role, so what they return depends entirely on GetChildRole.
    /// The explicit cast throws if the found child is not an IExpression and passes null through
    /// unchanged.
    /// </summary>
    public IExpression LeftExpr
    {
      get { return (IExpression) FindChildByRole(VB_OP1); }
    }

    /// <summary>
    /// The same child as LeftExpr, typed as the node interface.
    /// </summary>
    public IExpressionNode LeftExprNode
    {
      get { return (IExpressionNode) FindChildByRole(VB_OP1); }
    }

    /// <summary>
    /// The &amp; token child, found through the sign role.
    /// </summary>
    public ITokenNode OpSign
    {
      get { return (ITokenNode) FindChildByRole(VB_OP_SIGN); }
    }

    /// <summary>
    /// The third filtered child. It cannot be found while the left operand or the &amp; token is
    /// missing, because GetChildRole stops its walk at that point.
    /// </summary>
    public IExpression RightExpr
    {
      get { return (IExpression) FindChildByRole(VB_OP2); }
    }

    public IExpressionNode RightExprNode
    {
      get { return (IExpressionNode) FindChildByRole(VB_OP2); }
    }


    /// <summary>
    /// Edits the left operand in one of three ways, chosen by the first filtered child. If there is
    /// none, param is added as the only child. If it is an operand, param replaces it, or it is
    /// deleted when param is null. If it is anything else, such as a leading &amp; token, param is
    /// inserted before it. Returns the element that ModificationUtil hands back.
    /// </summary>
    public virtual IExpression SetLeftExpr(IExpression param)
    {
      // The write lock is created with the node's physical flag and covers the whole edit.
      // Disposing it at the end of the using block releases it even if a ModificationUtil call
      // throws.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // anchor holds the last child the walk has passed. A null anchor makes
        // GetNextFilteredChild start from the beginning of the child list.
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        TreeElement element = null;
        {
          {
            // Reads the first filtered child again, starting from the null anchor.
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              // With no children and nothing to set, the tree is left unchanged.
              if (param == null)
                return null;
              // A null anchor places param at the start. For example, an empty node given c
              // becomes c alone.
              element = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
            }
            else
              if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
              {
                // For example, a & b given c becomes c & b.
                if (param != null)
                  element = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, (ITreeNode) param);
                else
                {
                  // Deleting leaves element null, so a removal returns null. For example, a & b
                  // given null becomes & b.
                  anchor = GetNextFilteredChild(firstChild);
                  ModificationUtil.DeleteChild(firstChild);
                }
              }
              else
              {
                // For example, & b given c becomes c & b, which restores the left-to-right layout
                // that GetChildRole expects.
                if (param == null)
                  return null;
                else
                {
                  element = (TreeElement) ModificationUtil.AddChildBefore(firstChild, (ITreeNode) param);
                  anchor = firstChild;
                }
              }
          }
        }
        // Null whenever param was null, whether the node was left unchanged or an operand was
        // deleted.
        return (IExpression) element;
      }
    }


    /// <summary>
    /// The node-interface twin of SetLeftExpr, with the same three-way edit. param is passed to
    /// ModificationUtil without a cast.
    /// </summary>
    public virtual IExpressionNode SetLeftExprNode(IExpressionNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        TreeElement element = null;
        {
          {
            firstChild = GetNextFilteredChild(anchor);
            if (firstChild == null)
            {
              if (param == null)
                return null;
              // An empty node receives param as its first child.
              element = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
            }
            else
              if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
              {
                if (param != null)
                  element = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
                else
                {
                  anchor = GetNextFilteredChild(firstChild);
                  ModificationUtil.DeleteChild(firstChild);
                }
              }
              else
              {
                if (param == null)
                  return null;
                else
                {
                  // Placed before the existing non-operand first child, so that param takes the
                  // left-operand position.
                  element = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
                  anchor = firstChild;
                }
              }
          }
        }
        return (IExpressionNode) element;
      }
    }


    /// <summary>
    /// Walks past the left operand and then the &amp; token before editing. If either is missing or
    /// of the wrong kind, it returns null and leaves the tree untouched, so a right operand can be
    /// set only once the first two children exist.
    /// </summary>
    public virtual IExpression SetRightExpr(IExpression param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        TreeElement element = null;
        {
          {
            firstChild = GetNextFilteredChild(anchor);
            // An empty node offers nothing to anchor the right operand after, so nothing is
            // changed.
            if (firstChild == null)
              return (IExpression) element;
            else
              if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
                anchor = firstChild;
              else
                return (IExpression) element;
          }
          // The second filtered child must be the & token, otherwise the edit is abandoned.
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return (IExpression) element;
          else
            if (firstChild.type == TokenType.AND)
              anchor = firstChild;
            else
              return (IExpression) element;
        }
        {
          // At the third position the same three cases as in the left setter apply, with anchor
          // now resting on the & token.
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
          {
            if (param == null)
              return null;
            // For example, a & given c gets c added after the & token, giving a & c.
            element = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
          }
          else
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
            {
              // For example, a & b given c becomes a & c. Given null, b is deleted and null is
              // returned, leaving a &.
              if (param != null)
                element = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, (ITreeNode) param);
              else
              {
                anchor = GetNextFilteredChild(firstChild);
                ModificationUtil.DeleteChild(firstChild);
              }
            }
            else
            {
              // A third child that is not an operand stays in place, and param goes before it so
              // that it takes the right-operand position.
              if (param == null)
                return null;
              else
              {
                element = (TreeElement) ModificationUtil.AddChildBefore(firstChild, (ITreeNode) param);
                anchor = firstChild;
              }
            }
        }
        return (IExpression) element;
      }
    }


    /// <summary>
    /// The node-interface twin of SetRightExpr, with the same walk past the left operand and the
    /// &amp; token, and the same outcomes.
    /// </summary>
    public virtual IExpressionNode SetRightExprNode(IExpressionNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        TreeElement element = null;
        {
          {
            firstChild = GetNextFilteredChild(anchor);
            // A node with no children leaves the tree unchanged and returns null.
            if (firstChild == null)
              return (IExpressionNode) element;
            else
              if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
                anchor = firstChild;
              else
                return (IExpressionNode) element;
          }
          // Without an & token directly after the left operand, no right operand is set.
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return (IExpressionNode) element;
          else
            if (firstChild.type == TokenType.AND)
              anchor = firstChild;
            else
              return (IExpressionNode) element;
        }
        {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
          {
            if (param == null)
              return null;
            // Added directly after the & token, which is the anchor at this point.
            element = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
          }
          else
            if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION || firstChild.type == ElementType.INDEX_EXPRESSION || firstChild.type == ElementType.CONCATENATION_EXPRESSION || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || firstChild.type == ElementType.IS_EXPRESSION || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION || firstChild.type == ElementType.MODULUS_EXPRESSION || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION || firstChild.type == ElementType.IS_NOT_EXPRESSION || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION || firstChild.type == ElementType.RELATIONAL_EXPRESSION || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION || firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION || firstChild.type == ElementType.INSTANCE_EXPRESSION || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION || firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || firstChild.type == ElementType.LIKE_EXPRESSION)
            {
              if (param != null)
                element = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
              else
              {
                anchor = GetNextFilteredChild(firstChild);
                ModificationUtil.DeleteChild(firstChild);
              }
            }
            else
            {
              if (param == null)
                return null;
              else
              {
                // Inserted ahead of the non-operand third child, which stays in place after it.
                element = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
                anchor = firstChild;
              }
            }
        }
        return (IExpressionNode) element;
      }
    }

    /// <summary>
    /// Returns a fixed label naming the interface, not the source text of the operands.
    /// </summary>
    public override string ToString()
    {
      return "IConcatenationExpression";
    }
  }
}
