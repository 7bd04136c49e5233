/*
 * Represents a binary exponentiation expression as a node in a syntax tree, with a left operand,
 * an operator sign token and a right operand. The tree's children are laid out in the order left
 * operand, TokenType.XOR token, right operand. GetChildRole walks that order to tag each child
 * with one of three role codes. The getters look children up by those same codes. The setters
 * repeat the same walk inside a write-lock cookie so they can replace, delete or insert one
 * operand without disturbing the other parts. Visitors reach the node through two Accept
 * overloads, one for each visitor hierarchy.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Serves both the semantic expression interfaces and the tree-node interfaces, so each operand
  /// has two getters and two setters that differ only in their declared types.
  /// </summary>
  internal class ExponentiationExpressionStub : VBBinaryExpressionBase, IExponentiationExpressionNode, IExponentiationExpression
  {
    /// <summary>
    /// Role code for the left operand. The three codes 23, 24 and 25 must stay distinct from each
    /// other and from 0, which GetChildRole returns for a child with no role.
    /// </summary>
    public const short VB_OP1 = 23;
    /// <summary>
    /// Role code for the operator token between the operands. GetChildRole returns it and OpSign
    /// looks it up.
    /// </summary>
    public const short VB_OP_SIGN = 24;
    /// <summary>
    /// Role code for the right operand, the third child in the filtered order.
    /// </summary>
    public const short VB_OP2 = 25;

    /// <summary>
    /// Fixes the element type to EXPONENTIATION_EXPRESSION, so an exponentiation can itself be
    /// accepted as an operand by the type checks below.
    /// </summary>
    internal ExponentiationExpressionStub() : base(ElementType.EXPONENTIATION_EXPRESSION)
    {
    }

    /// <summary>
    /// Double dispatch for element visitors: the visitor receives this node through its
    /// exponentiation-specific method.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitExponentiationExpression(this);
    }

    /// <summary>
    /// Double dispatch for tree-node visitors, the node-level counterpart of the overload above.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitExponentiationExpressionNode(this);
    }

    /// <summary>
    /// Returns the role of a child by walking the filtered children in grammar order: an
    /// expression, then an XOR token, then an expression. For children a, the XOR token and b,
    /// asking about b goes like this: a is an expression but not b, so the walk steps on; the XOR
    /// token is not b, so it steps on; b matches and the method returns VB_OP2 (25). Any break in
    /// that pattern returns 0.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      // Any child of type TokenType.XOR gets VB_OP_SIGN at once, before the parent and position
      // checks below, so the sign's role never depends on where the token sits.
      if (child.type == TokenType.XOR) { return VB_OP_SIGN; }

      // Passing null starts the filtered walk at the first child; children the filter skips can
      // never match and end with 0.
      TreeElement firstChild = GetNextFilteredChild(null);
      // A node with no filtered children, or a child that belongs to another parent, has no role
      // here.
      if (firstChild == null || child.parent != this) { return 0; }

      // The first filtered child must be one of thirty expression element types. Anything else,
      // such as a leading XOR token when the left operand is missing, makes the whole walk return
      // 0.
      if (firstChild.type == ElementType.ADDITIVE_EXPRESSION
        || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION
        || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION
        || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
        || firstChild.type == ElementType.CAST_EXPRESSION
        || firstChild.type == ElementType.CONCATENATION_EXPRESSION
        || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
        || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION
        || firstChild.type == ElementType.GET_TYPE_EXPRESSION
        || firstChild.type == ElementType.INDEX_EXPRESSION
        || firstChild.type == ElementType.INSTANCE_EXPRESSION
        || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION
        || firstChild.type == ElementType.IS_EXPRESSION
        || firstChild.type == ElementType.IS_NOT_EXPRESSION
        || firstChild.type == ElementType.LIKE_EXPRESSION
        || firstChild.type == ElementType.LITERAL_EXPRESSION
        || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION
        || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION
        || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION
        || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION
        || firstChild.type == ElementType.MODULUS_EXPRESSION
        || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION
        || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
        || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION
        || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION
        || firstChild.type == ElementType.REFERENCE_EXPRESSION
        || firstChild.type == ElementType.RELATIONAL_EXPRESSION
        || firstChild.type == ElementType.SHIFT_EXPRESSION
        || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION
        || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
      {
        // The child is the left operand. Otherwise the walk advances, and running out of children
        // means the tree is cut short.
        if (firstChild == child) { return VB_OP1; }
        firstChild = GetNextFilteredChild(firstChild);
        if (firstChild == null) { return 0; } // Syntax error
      } else {
        return 0;
      }
      // The second filtered child must be the operator token. A tree without it gives no role to
      // anything after the left operand.
      if (firstChild.type == TokenType.XOR)
      {
        if (firstChild == child) { return VB_OP_SIGN; }
        firstChild = GetNextFilteredChild(firstChild);
        if (firstChild == null) { return 0; } // Syntax error
      } else {
        return 0;
      }
      // The third filtered child must be an expression of the same thirty types for the right
      // operand to be recognised.
      if (firstChild.type == ElementType.ADDITIVE_EXPRESSION
        || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION
        || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION
        || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
        || firstChild.type == ElementType.CAST_EXPRESSION
        || firstChild.type == ElementType.CONCATENATION_EXPRESSION
        || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
        || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION
        || firstChild.type == ElementType.GET_TYPE_EXPRESSION
        || firstChild.type == ElementType.INDEX_EXPRESSION
        || firstChild.type == ElementType.INSTANCE_EXPRESSION
        || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION
        || firstChild.type == ElementType.IS_EXPRESSION
        || firstChild.type == ElementType.IS_NOT_EXPRESSION
        || firstChild.type == ElementType.LIKE_EXPRESSION
        || firstChild.type == ElementType.LITERAL_EXPRESSION
        || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION
        || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION
        || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION
        || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION
        || firstChild.type == ElementType.MODULUS_EXPRESSION
        || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION
        || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
        || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION
        || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION
        || firstChild.type == ElementType.REFERENCE_EXPRESSION
        || firstChild.type == ElementType.RELATIONAL_EXPRESSION
        || firstChild.type == ElementType.SHIFT_EXPRESSION
        || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION
        || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
      {
        // The child is the right operand. Otherwise the walk moves past it.
        if (firstChild == child) { return VB_OP2; }
        firstChild = GetNextFilteredChild(firstChild);
        if (firstChild == null) { return 0; } // Syntax error
      } else {
        return 0;
      }
      // Children after the right operand, or a child not met during the walk, have no role.
      return 0;
    }

    /// <summary>
    /// Finds the child that GetChildRole tags as VB_OP1. The cast assumes that child implements
    /// IExpression.
    /// </summary>
    public IExpression LeftExpr
    {
      get
      {
        return (IExpression) FindChildByRole(VB_OP1);
      }
    }

    /// <summary>
    /// Same lookup as LeftExpr, typed as a tree node for code that edits the tree.
    /// </summary>
    public IExpressionNode LeftExprNode
    {
      get
      {
        return (IExpressionNode) FindChildByRole(VB_OP1);
      }
    }

    /// <summary>
    /// The operator token, looked up by the role code VB_OP_SIGN.
    /// </summary>
    public ITokenNode OpSign
    {
      get
      {
        return (ITokenNode) FindChildByRole(VB_OP_SIGN);
      }
    }

    /// <summary>
    /// The right operand, found by the VB_OP2 role code. It is only tagged when a left operand and
    /// the XOR token come before it.
    /// </summary>
    public IExpression RightExpr
    {
      get
      {
        return (IExpression) FindChildByRole(VB_OP2);
      }
    }

    /// <summary>
    /// Tree-node view of the right operand, using the same role lookup as RightExpr.
    /// </summary>
    public IExpressionNode RightExprNode
    {
      get
      {
        return (IExpressionNode) FindChildByRole(VB_OP2);
      }
    }

    /// <summary>
    /// Replaces, deletes or inserts the left operand and returns the node now in that slot, or null
    /// when nothing was added. Example: with children XOR and b and no left operand, SetLeftExpr(a)
    /// inserts a before the token, giving a, XOR, b. A non-null param must also be an ITreeNode, or
    /// the cast throws InvalidCastException.
    /// </summary>
    public virtual IExpression SetLeftExpr(IExpression param)
    {
      // The cookie is taken for the whole edit and released in the finally block, even when a
      // modification throws. IsPhysical() is passed through to Create.
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(null);
        TreeElement result = null;
        firstChild = GetNextFilteredChild(null);
        // An empty node: a null param leaves it empty and returns null; otherwise param becomes
        // the first child.
        if (firstChild == null)
        {
          if (param == null) { return null; }
          result = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        } else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION
          || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION
          || firstChild.type == ElementType.INDEX_EXPRESSION
          || firstChild.type == ElementType.CONCATENATION_EXPRESSION
          || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
          || firstChild.type == ElementType.IS_EXPRESSION
          || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION
          || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION
          || firstChild.type == ElementType.MODULUS_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION
          || firstChild.type == ElementType.IS_NOT_EXPRESSION
          || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION
          || firstChild.type == ElementType.RELATIONAL_EXPRESSION
          || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION
          || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION
          || firstChild.type == ElementType.REFERENCE_EXPRESSION
          || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION
          || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
          || firstChild.type == ElementType.CAST_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION
          || firstChild.type == ElementType.GET_TYPE_EXPRESSION
          || firstChild.type == ElementType.SHIFT_EXPRESSION
          || firstChild.type == ElementType.INSTANCE_EXPRESSION
          || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION
          || firstChild.type == ElementType.LITERAL_EXPRESSION
          || firstChild.type == ElementType.ADDITIVE_EXPRESSION
          || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
          || firstChild.type == ElementType.LIKE_EXPRESSION) {
          // The first child is already an operand, so param takes its place and is returned as the
          // new left operand.
          if (param != null) { // Replacing
            result = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, (ITreeNode) param);
          } else {  // Deleting
            // A null param removes the existing left operand. result stays null, so the caller
            // gets null back.
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else {
          // The first child is not an expression, so the left operand is absent. param is inserted
          // in front of that child, and a null param changes nothing.
          if (param == null) { return null; }
          result = (TreeElement) ModificationUtil.AddChildBefore(firstChild, (ITreeNode) param);
          anchor = firstChild;
        }
        // Returns whatever node the modification gave back, so callers should use this return
        // value rather than their original argument.
        return (IExpression) result;
      }
      finally
      {
        // Releases the lock on every exit path, including the early returns above.
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Same three cases as SetLeftExpr (add to an empty node, replace or delete an existing
    /// operand, insert before a leading non-expression), taking a tree node so no ITreeNode cast is
    /// needed.
    /// </summary>
    public virtual IExpressionNode SetLeftExprNode(IExpressionNode param)
    {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(null);
        TreeElement result = null;
        firstChild = GetNextFilteredChild(null);
        if (firstChild == null)
        {
          if (param == null) { return null; }
          result = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        } else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION
          || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION
          || firstChild.type == ElementType.INDEX_EXPRESSION
          || firstChild.type == ElementType.CONCATENATION_EXPRESSION
          || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
          || firstChild.type == ElementType.IS_EXPRESSION
          || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION
          || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION
          || firstChild.type == ElementType.MODULUS_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION
          || firstChild.type == ElementType.IS_NOT_EXPRESSION
          || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION
          || firstChild.type == ElementType.RELATIONAL_EXPRESSION
          || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION
          || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION
          || firstChild.type == ElementType.REFERENCE_EXPRESSION
          || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION
          || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
          || firstChild.type == ElementType.CAST_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION
          || firstChild.type == ElementType.GET_TYPE_EXPRESSION
          || firstChild.type == ElementType.SHIFT_EXPRESSION
          || firstChild.type == ElementType.INSTANCE_EXPRESSION
          || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION
          || firstChild.type == ElementType.LITERAL_EXPRESSION
          || firstChild.type == ElementType.ADDITIVE_EXPRESSION
          || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
          || firstChild.type == ElementType.LIKE_EXPRESSION) {
          if (param != null) { // Replacing
            result = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
          } else {  // Deleting
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else {
          if (param == null) { return null; }
          result = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        return (IExpressionNode) result;
      }
      finally
      {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Edits the right operand only after confirming the left operand and XOR token are in place.
    /// If either is missing or of the wrong type, the method returns null and changes nothing.
    /// Example: with children a and XOR, SetRightExpr(b) appends b after the token.
    /// </summary>
    public virtual IExpression SetRightExpr(IExpression param)
    {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(null);
        TreeElement result = null;
        firstChild = GetNextFilteredChild(null);
        // With no children there is no left operand to anchor on, so the tree is left untouched.
        if (firstChild == null) { return (IExpression) result; }
        // The first child must be an operand of the thirty accepted types. It becomes the anchor
        // that the walk continues from.
        if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION
          || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION
          || firstChild.type == ElementType.INDEX_EXPRESSION
          || firstChild.type == ElementType.CONCATENATION_EXPRESSION
          || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
          || firstChild.type == ElementType.IS_EXPRESSION
          || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION
          || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION
          || firstChild.type == ElementType.MODULUS_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION
          || firstChild.type == ElementType.IS_NOT_EXPRESSION
          || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION
          || firstChild.type == ElementType.RELATIONAL_EXPRESSION
          || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION
          || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION
          || firstChild.type == ElementType.REFERENCE_EXPRESSION
          || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION
          || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
          || firstChild.type == ElementType.CAST_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION
          || firstChild.type == ElementType.GET_TYPE_EXPRESSION
          || firstChild.type == ElementType.SHIFT_EXPRESSION
          || firstChild.type == ElementType.INSTANCE_EXPRESSION
          || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION
          || firstChild.type == ElementType.LITERAL_EXPRESSION
          || firstChild.type == ElementType.ADDITIVE_EXPRESSION
          || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
          || firstChild.type == ElementType.LIKE_EXPRESSION) { anchor = firstChild; } else { return (IExpression) result; }
        // After the left operand there must be another filtered child, or there is no sign to
        // place the right operand after.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) { return (IExpression) result; }
        // Only an XOR token is accepted as the sign. Any other child ends the edit with null.
        if (firstChild.type == TokenType.XOR) {
          anchor = firstChild;
        } else {
          return (IExpression) result;
        }
        firstChild = GetNextFilteredChild(anchor);
        // Nothing follows the sign, so a non-null param is appended after it. A null param returns
        // null with no change.
        if (firstChild == null) {
          if (param == null) { return null; }
          result = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        } else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION
          || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION
          || firstChild.type == ElementType.INDEX_EXPRESSION
          || firstChild.type == ElementType.CONCATENATION_EXPRESSION
          || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
          || firstChild.type == ElementType.IS_EXPRESSION
          || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION
          || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION
          || firstChild.type == ElementType.MODULUS_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION
          || firstChild.type == ElementType.IS_NOT_EXPRESSION
          || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION
          || firstChild.type == ElementType.RELATIONAL_EXPRESSION
          || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION
          || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION
          || firstChild.type == ElementType.REFERENCE_EXPRESSION
          || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION
          || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
          || firstChild.type == ElementType.CAST_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION
          || firstChild.type == ElementType.GET_TYPE_EXPRESSION
          || firstChild.type == ElementType.SHIFT_EXPRESSION
          || firstChild.type == ElementType.INSTANCE_EXPRESSION
          || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION
          || firstChild.type == ElementType.LITERAL_EXPRESSION
          || firstChild.type == ElementType.ADDITIVE_EXPRESSION
          || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
          || firstChild.type == ElementType.LIKE_EXPRESSION) {
          // An existing right operand is replaced by param, or deleted when param is null, in
          // which case null is returned.
          if (param != null) { // Replacing
            result = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, (ITreeNode) param);
          } else {  // Deleting
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else {
          // Something other than an operand follows the sign, so param is inserted before it
          // rather than overwriting it.
          if (param == null) { return null; }
          result = (TreeElement) ModificationUtil.AddChildBefore(firstChild, (ITreeNode) param);
          anchor = firstChild;
        }
        // The returned node is the one now in the right operand slot, or null after a delete or a
        // refused edit.
        return (IExpression) result;
      }
      finally
      {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Tree-node counterpart of SetRightExpr with the same guard on the left operand and sign and
    /// the same append, replace, delete and insert cases.
    /// </summary>
    public virtual IExpressionNode SetRightExprNode(IExpressionNode param)
    {
      WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical());
      try
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(null);
        TreeElement result = null;
        firstChild = GetNextFilteredChild(null);
        // As in SetRightExpr, an empty node or an unexpected first child leaves the tree unchanged
        // and yields null.
        if (firstChild == null) { return (IExpressionNode) result; }
        if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION
          || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION
          || firstChild.type == ElementType.INDEX_EXPRESSION
          || firstChild.type == ElementType.CONCATENATION_EXPRESSION
          || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
          || firstChild.type == ElementType.IS_EXPRESSION
          || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION
          || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION
          || firstChild.type == ElementType.MODULUS_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION
          || firstChild.type == ElementType.IS_NOT_EXPRESSION
          || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION
          || firstChild.type == ElementType.RELATIONAL_EXPRESSION
          || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION
          || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION
          || firstChild.type == ElementType.REFERENCE_EXPRESSION
          || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION
          || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
          || firstChild.type == ElementType.CAST_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION
          || firstChild.type == ElementType.GET_TYPE_EXPRESSION
          || firstChild.type == ElementType.SHIFT_EXPRESSION
          || firstChild.type == ElementType.INSTANCE_EXPRESSION
          || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION
          || firstChild.type == ElementType.LITERAL_EXPRESSION
          || firstChild.type == ElementType.ADDITIVE_EXPRESSION
          || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
          || firstChild.type == ElementType.LIKE_EXPRESSION) { anchor = firstChild; } else { return (IExpressionNode) result; }
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) { return (IExpressionNode) result; }
        // The sign check matches the one in GetChildRole, so a right operand added here is the one
        // RightExprNode later finds.
        if (firstChild.type == TokenType.XOR) {
          anchor = firstChild;
        } else {
          return (IExpressionNode) result;
        }
        firstChild = GetNextFilteredChild(anchor);
        // Nothing follows the sign, so param is appended, or null is returned when param is null.
        if (firstChild == null) {
          if (param == null) { return null; }
          result = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        } else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION
          || firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION
          || firstChild.type == ElementType.INDEX_EXPRESSION
          || firstChild.type == ElementType.CONCATENATION_EXPRESSION
          || firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION
          || firstChild.type == ElementType.IS_EXPRESSION
          || firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION
          || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION
          || firstChild.type == ElementType.MODULUS_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_OR_EXPRESSION
          || firstChild.type == ElementType.IS_NOT_EXPRESSION
          || firstChild.type == ElementType.ADDRESS_OF_EXPRESSION
          || firstChild.type == ElementType.RELATIONAL_EXPRESSION
          || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION
          || firstChild.type == ElementType.EXPONENTIATION_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION
          || firstChild.type == ElementType.REFERENCE_EXPRESSION
          || firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION
          || firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
          || firstChild.type == ElementType.CAST_EXPRESSION
          || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION
          || firstChild.type == ElementType.GET_TYPE_EXPRESSION
          || firstChild.type == ElementType.SHIFT_EXPRESSION
          || firstChild.type == ElementType.INSTANCE_EXPRESSION
          || firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION
          || firstChild.type == ElementType.LITERAL_EXPRESSION
          || firstChild.type == ElementType.ADDITIVE_EXPRESSION
          || firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION
          || firstChild.type == ElementType.LIKE_EXPRESSION) {
          if (param != null) { // Replacing
            result = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
          } else {  // Deleting
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        } else {
          if (param == null) { return null; }
          result = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
          anchor = firstChild;
        }
        return (IExpressionNode) result;
      }
      finally
      {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Gives the interface name as a fixed string rather than the source text, so the output is the
    /// same for every instance.
    /// </summary>
    public override string ToString()
    {
      return "IExponentiationExpression";
    }
  }
}
