/*
 * Represents a Visual Basic And or AndAlso expression as a tree node whose filtered children are
 * expected to run left operand, keyword, right operand. GetChildRole walks that sequence from the
 * front and labels each child with one of the three role constants. The getters read the operands
 * and the keyword back through FindChildByRole with those roles. The four setters repeat the same
 * walk under a write lock, then replace, delete or insert the chosen operand, so they rely on the
 * operand type list and keyword checks matching those in GetChildRole. The two Accept overloads
 * route the node to its And-specific visit methods.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using System;


  using JetBrains.MelbeTra.Psi.ExtensionsAPI;
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.Shell;

  /// <summary>
  /// An operand slot accepts any of the same thirty expression element types in every walk below.
  /// LOGICAL_AND_EXPRESSION is among them, so an operand may itself be another And node. A child of
  /// any other type in an operand slot stops the walk.
  /// </summary>
  internal class LogicalAndExpressionStub: VBBinaryExpressionBase, ILogicalAndExpressionNode, ILogicalAndExpression
  {
    /// <summary>
    /// Role code for the left operand. GetChildRole returns it for the first filtered child when
    /// that child has an operand type, and LeftExpr and LeftExprNode look it up.
    /// </summary>
    public const short VB_OP1 = 23;

    /// <summary>
    /// Role code for the keyword. And and AndAlso tokens both get this value, so the role alone
    /// does not tell them apart; the token's type has to be checked for that.
    /// </summary>
    public const short VB_OP_SIGN = 24;

    /// <summary>
    /// Role code for the right operand. GetChildRole returns it only after an operand and a keyword
    /// have been matched in order.
    /// </summary>
    public const short VB_OP2 = 25;

    /// <summary>
    /// Fixes the element type to LOGICAL_AND_EXPRESSION. The constructor is internal, so only code
    /// in this assembly creates these nodes.
    /// </summary>
    internal LogicalAndExpressionStub() : base(ElementType.LOGICAL_AND_EXPRESSION)
    {
    }

    /// <summary>
    /// Double dispatch for element visitors: hands this node to VisitLogicalAndExpression, so the
    /// visitor sees it as an ILogicalAndExpression.
    /// </summary>
    public override void Accept(ElementVisitor visitor) 
    {
      visitor.VisitLogicalAndExpression(this);
    }

    /// <summary>
    /// Counterpart for tree-node visitors, which receive the node through
    /// VisitLogicalAndExpressionNode.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor) 
    {
      visitor.VisitLogicalAndExpressionNode(this);
    }

    /// <summary>
    /// Finds a child's role by walking the filtered children from the start against the shape
    /// operand, keyword, operand. It returns 0 as soon as the shape breaks or the child is not
    /// reached. Example for a AndAlso b: asking about b, the walk passes a (an operand but not b),
    /// then the AndAlso token, then reaches b in the third slot and returns 25.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      // Any And or AndAlso token gets the keyword role at once. This happens before the parent
      // check and without walking the children.
      if (child.type == TokenType.AND_KEYWORD)
        return VB_OP_SIGN;
      if (child.type == TokenType.ANDALSO_KEYWORD)
        return VB_OP_SIGN;

      // A null anchor asks for the first filtered child. With no children there is nothing to
      // match, so the role is 0.
      TreeElement curChild = GetNextFilteredChild(null);
      if (curChild == null)
        return 0;
      
      // A child with another parent can never be reached by this node's walk, so 0 is returned
      // without walking.
      if (child.parent != this)
        return 0;
      
      // The first slot must hold an operand-typed child, which is the left operand if it is the
      // child asked about. A keyword or other type here ends the walk with 0, even for a child
      // further along.
      if (curChild.type == ElementType.ADDITIVE_EXPRESSION ||
          curChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          curChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          curChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          curChild.type == ElementType.CAST_EXPRESSION ||
          curChild.type == ElementType.CONCATENATION_EXPRESSION ||
          curChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          curChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          curChild.type == ElementType.GET_TYPE_EXPRESSION ||
          curChild.type == ElementType.INDEX_EXPRESSION ||
          curChild.type == ElementType.INSTANCE_EXPRESSION ||
          curChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          curChild.type == ElementType.IS_EXPRESSION ||
          curChild.type == ElementType.IS_NOT_EXPRESSION ||
          curChild.type == ElementType.LIKE_EXPRESSION ||
          curChild.type == ElementType.LITERAL_EXPRESSION ||
          curChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          curChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          curChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          curChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          curChild.type == ElementType.MODULUS_EXPRESSION ||
          curChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          curChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          curChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          curChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          curChild.type == ElementType.REFERENCE_EXPRESSION ||
          curChild.type == ElementType.RELATIONAL_EXPRESSION ||
          curChild.type == ElementType.SHIFT_EXPRESSION ||
          curChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          curChild.type == ElementType.UNARY_NEGATION_EXPRESSION) {
        if (curChild == child)
          return VB_OP1;
        // Step past the left operand. If nothing follows, the keyword and right operand are absent
        // and the child has no role.
        curChild = GetNextFilteredChild(curChild);
        if (curChild == null)
          return 0;
      }
      else
        return 0;

      // The second slot must hold And or AndAlso. Each inner check repeats the outer one, so only
      // the identity test and the step past the keyword change the result.
      if (curChild.type == TokenType.AND_KEYWORD) {
        if (curChild.type == TokenType.AND_KEYWORD) {
          if (curChild == child)
            return VB_OP_SIGN;
          curChild = GetNextFilteredChild(curChild);
          if (curChild == null)
            return 0;
        }
        else
          return 0;
      }
      else if (curChild.type == TokenType.ANDALSO_KEYWORD) {
        if (curChild.type == TokenType.ANDALSO_KEYWORD) {
          if (curChild == child)
            return VB_OP_SIGN;
          curChild = GetNextFilteredChild(curChild);
          if (curChild == null)
            return 0;
        }
        else
          return 0;
      }
      else
        return 0;

      // Third slot: an operand-typed child here is the right operand; any other type returns 0.
      if (curChild.type == ElementType.ADDITIVE_EXPRESSION ||
          curChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          curChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          curChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          curChild.type == ElementType.CAST_EXPRESSION ||
          curChild.type == ElementType.CONCATENATION_EXPRESSION ||
          curChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          curChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          curChild.type == ElementType.GET_TYPE_EXPRESSION ||
          curChild.type == ElementType.INDEX_EXPRESSION ||
          curChild.type == ElementType.INSTANCE_EXPRESSION ||
          curChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          curChild.type == ElementType.IS_EXPRESSION ||
          curChild.type == ElementType.IS_NOT_EXPRESSION ||
          curChild.type == ElementType.LIKE_EXPRESSION ||
          curChild.type == ElementType.LITERAL_EXPRESSION ||
          curChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          curChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          curChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          curChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          curChild.type == ElementType.MODULUS_EXPRESSION ||
          curChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          curChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          curChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          curChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          curChild.type == ElementType.REFERENCE_EXPRESSION ||
          curChild.type == ElementType.RELATIONAL_EXPRESSION ||
          curChild.type == ElementType.SHIFT_EXPRESSION ||
          curChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          curChild.type == ElementType.UNARY_NEGATION_EXPRESSION) {
        if (curChild == child)
          return VB_OP2;
        curChild = GetNextFilteredChild(curChild);
        if (curChild == null)
          return 0;
      }
      else
        return 0;

      // Children after the right operand are never compared with the child, so they fall through
      // to 0, as does any child not met in the three slots.
      return 0;
    }

    /// <summary>
    /// Left operand found by role 23. This is a direct cast, so a role match on a node that is not
    /// an IExpression would throw InvalidCastException.
    /// </summary>
    public IExpression LeftExpr
    {
      get
      {
        return (IExpression) FindChildByRole(VB_OP1);
      }
    }

    /// <summary>
    /// Same lookup as LeftExpr, cast to the tree-node interface.
    /// </summary>
    public IExpressionNode LeftExprNode
    {
      get
      {
        return (IExpressionNode) FindChildByRole(VB_OP1);
      }
    }

    /// <summary>
    /// The child with role 24, which may be either an And or an AndAlso token.
    /// </summary>
    public ITokenNode OpSign
    {
      get
      {
        return (ITokenNode) FindChildByRole(VB_OP_SIGN);
      }
    }

    /// <summary>
    /// Right operand found by role 25, with the same direct cast as LeftExpr.
    /// </summary>
    public IExpression RightExpr
    {
      get
      {
        return (IExpression) FindChildByRole(VB_OP2);
      }
    }

    /// <summary>
    /// Same lookup as RightExpr, cast to the tree-node interface.
    /// </summary>
    public IExpressionNode RightExprNode
    {
      get
      {
        return (IExpressionNode) FindChildByRole(VB_OP2);
      }
    }

    /// <summary>
    /// Replaces, inserts or removes the left operand and returns the node ModificationUtil placed
    /// in the tree, or null. The cases follow from the first filtered child. If there is none,
    /// param becomes a child. If it has an operand type, it is replaced by param, or deleted when
    /// param is null. Anything else, such as a leading keyword, gets param inserted in front of it.
    /// </summary>
    public virtual IExpression SetLeftExpr(IExpression param)
    {
      // The cookie is created with the node's physical flag and disposed in finally, so the early
      // null returns release it too.
      WriteLockCookie wLock = WriteLockCookie.Create(IsPhysical());
      try
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        TreeElement newChild = null;
        // With anchor still null this asks again for the first filtered child, and the branches
        // below test that child.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          // On an empty node a null param has nothing to clear and returns null. Otherwise param
          // is added through AddChildAfter with the still-null anchor.
          if (param == null)
            return null;
          else
            newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else if (
          firstChild.type == ElementType.ADDITIVE_EXPRESSION ||
          firstChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          firstChild.type == ElementType.CAST_EXPRESSION ||
          firstChild.type == ElementType.CONCATENATION_EXPRESSION ||
          firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          firstChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          firstChild.type == ElementType.GET_TYPE_EXPRESSION ||
          firstChild.type == ElementType.INDEX_EXPRESSION ||
          firstChild.type == ElementType.INSTANCE_EXPRESSION ||
          firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          firstChild.type == ElementType.IS_EXPRESSION ||
          firstChild.type == ElementType.IS_NOT_EXPRESSION ||
          firstChild.type == ElementType.LIKE_EXPRESSION ||
          firstChild.type == ElementType.LITERAL_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          firstChild.type == ElementType.MODULUS_EXPRESSION ||
          firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          firstChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          firstChild.type == ElementType.REFERENCE_EXPRESSION ||
          firstChild.type == ElementType.RELATIONAL_EXPRESSION ||
          firstChild.type == ElementType.SHIFT_EXPRESSION ||
          firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION) {
          // An existing left operand is swapped for param and the result of ReplaceChild is
          // returned. A null param deletes the operand instead, leaving the keyword first and
          // returning null.
          if (param != null)
            newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, (ITreeNode) param);
          else {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          // A first child that is not an operand means the left operand is missing. A null param
          // changes nothing; otherwise param is inserted before that child, restoring operand,
          // keyword order.
          if (param == null)
            return null;
          newChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, (ITreeNode) param);
          anchor = firstChild;
        }
        // newChild stays null on the delete path, so a null result comes both from removing the
        // operand and from doing nothing.
        return (IExpression) newChild;
      }
      finally
      {
        wLock.Dispose();
      }
    }

    /// <summary>
    /// Same three cases and null handling as SetLeftExpr, typed for IExpressionNode and returning
    /// the placed node as one.
    /// </summary>
    public virtual IExpressionNode SetLeftExprNode(IExpressionNode param)
    {
      WriteLockCookie wLock = WriteLockCookie.Create(IsPhysical());
      try
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        TreeElement newChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          else
            newChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else if (
          firstChild.type == ElementType.ADDITIVE_EXPRESSION ||
          firstChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          firstChild.type == ElementType.CAST_EXPRESSION ||
          firstChild.type == ElementType.CONCATENATION_EXPRESSION ||
          firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          firstChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          firstChild.type == ElementType.GET_TYPE_EXPRESSION ||
          firstChild.type == ElementType.INDEX_EXPRESSION ||
          firstChild.type == ElementType.INSTANCE_EXPRESSION ||
          firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          firstChild.type == ElementType.IS_EXPRESSION ||
          firstChild.type == ElementType.IS_NOT_EXPRESSION ||
          firstChild.type == ElementType.LIKE_EXPRESSION ||
          firstChild.type == ElementType.LITERAL_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          firstChild.type == ElementType.MODULUS_EXPRESSION ||
          firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          firstChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          firstChild.type == ElementType.REFERENCE_EXPRESSION ||
          firstChild.type == ElementType.RELATIONAL_EXPRESSION ||
          firstChild.type == ElementType.SHIFT_EXPRESSION ||
          firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION) {
          if (param != null)
            newChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, (ITreeNode) param);
          else {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          if (param == null)
            return null;
          newChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, (ITreeNode) param);
          anchor = firstChild;
        }
        return (IExpressionNode) newChild;
      }
      finally
      {
        wLock.Dispose();
      }
    }

    /// <summary>
    /// Sets or removes the right operand. First it needs an operand-typed first child followed by
    /// an And or AndAlso keyword. It returns null with no change when either is missing, so a right
    /// operand is never attached to a node lacking a left operand and keyword.
    /// </summary>
    public virtual IExpression SetRightExpr(IExpression param)
    {
      WriteLockCookie wLock = WriteLockCookie.Create(IsPhysical());
      try
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        TreeElement replacedChild = null;
        firstChild = GetNextFilteredChild(anchor);
        // An empty node has no left operand to anchor on, so nothing is done.
        if (firstChild == null)
          return null;
        // Anchor on the left operand. A first child of any other type stops the setter before any
        // change.
        if (firstChild.type == ElementType.ADDITIVE_EXPRESSION ||
          firstChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          firstChild.type == ElementType.CAST_EXPRESSION ||
          firstChild.type == ElementType.CONCATENATION_EXPRESSION ||
          firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          firstChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          firstChild.type == ElementType.GET_TYPE_EXPRESSION ||
          firstChild.type == ElementType.INDEX_EXPRESSION ||
          firstChild.type == ElementType.INSTANCE_EXPRESSION ||
          firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          firstChild.type == ElementType.IS_EXPRESSION ||
          firstChild.type == ElementType.IS_NOT_EXPRESSION ||
          firstChild.type == ElementType.LIKE_EXPRESSION ||
          firstChild.type == ElementType.LITERAL_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          firstChild.type == ElementType.MODULUS_EXPRESSION ||
          firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          firstChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          firstChild.type == ElementType.REFERENCE_EXPRESSION ||
          firstChild.type == ElementType.RELATIONAL_EXPRESSION ||
          firstChild.type == ElementType.SHIFT_EXPRESSION ||
          firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
          anchor = firstChild;
        else
          return null;
        // The child after the left operand must be the keyword. If children end here, there is no
        // keyword to attach the right side after.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return null;
        if (firstChild.type == TokenType.AND_KEYWORD) {
          // The anchor has not moved, so this fetch lands on the same And token again; the anchor
          // then moves onto it.
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return null;
          if (firstChild.type == TokenType.AND_KEYWORD)
            anchor = firstChild;
          else
            return null;
        }
        else if (firstChild.type == TokenType.ANDALSO_KEYWORD) {
          // Same re-fetch for the AndAlso spelling, moving the anchor onto that token.
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return null;
          if (firstChild.type == TokenType.ANDALSO_KEYWORD)
            anchor = firstChild;
          else
            return null;
        }
        else
          return null;
        // The right slot, after the keyword. If it is empty, param is appended after the keyword.
        // An operand type is replaced or deleted. Anything else gets param inserted before it.
        // Example: for a And with no right side and a non-null param, param is added after the And
        // token and returned.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) {
          if (param == null)
            return null;
          else
            replacedChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else if (
          firstChild.type == ElementType.ADDITIVE_EXPRESSION ||
          firstChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          firstChild.type == ElementType.CAST_EXPRESSION ||
          firstChild.type == ElementType.CONCATENATION_EXPRESSION ||
          firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          firstChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          firstChild.type == ElementType.GET_TYPE_EXPRESSION ||
          firstChild.type == ElementType.INDEX_EXPRESSION ||
          firstChild.type == ElementType.INSTANCE_EXPRESSION ||
          firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          firstChild.type == ElementType.IS_EXPRESSION ||
          firstChild.type == ElementType.IS_NOT_EXPRESSION ||
          firstChild.type == ElementType.LIKE_EXPRESSION ||
          firstChild.type == ElementType.LITERAL_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          firstChild.type == ElementType.MODULUS_EXPRESSION ||
          firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          firstChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          firstChild.type == ElementType.REFERENCE_EXPRESSION ||
          firstChild.type == ElementType.RELATIONAL_EXPRESSION ||
          firstChild.type == ElementType.SHIFT_EXPRESSION ||
          firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION) {
          // An existing right operand is swapped for param, and the node from ReplaceChild is
          // returned. A null param deletes it and the method returns null.
          if (param != null)
            replacedChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, (ITreeNode) param);
          else {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          if (param == null)
            return null;
          // Inserted ahead of the non-operand child in the right slot, so that child ends up after
          // the new operand.
          replacedChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, (ITreeNode) param);
          anchor = firstChild;
        }
        // replacedChild is null on the delete path and on every early exit, so a null result alone
        // does not show whether the tree changed.
        return (IExpression) replacedChild;
      }
      finally
      {
        wLock.Dispose();
      }
    }

    /// <summary>
    /// Same walk, keyword checks and three right-slot cases as SetRightExpr, typed for
    /// IExpressionNode.
    /// </summary>
    public virtual IExpressionNode SetRightExprNode(IExpressionNode param)
    {
      WriteLockCookie wLock = WriteLockCookie.Create(IsPhysical());
      try
      {
        TreeElement anchor = null;
        TreeElement firstChild = GetNextFilteredChild(anchor);
        TreeElement replacedChild = null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return null;
        if (firstChild.type == ElementType.ADDITIVE_EXPRESSION ||
          firstChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          firstChild.type == ElementType.CAST_EXPRESSION ||
          firstChild.type == ElementType.CONCATENATION_EXPRESSION ||
          firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          firstChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          firstChild.type == ElementType.GET_TYPE_EXPRESSION ||
          firstChild.type == ElementType.INDEX_EXPRESSION ||
          firstChild.type == ElementType.INSTANCE_EXPRESSION ||
          firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          firstChild.type == ElementType.IS_EXPRESSION ||
          firstChild.type == ElementType.IS_NOT_EXPRESSION ||
          firstChild.type == ElementType.LIKE_EXPRESSION ||
          firstChild.type == ElementType.LITERAL_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          firstChild.type == ElementType.MODULUS_EXPRESSION ||
          firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          firstChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          firstChild.type == ElementType.REFERENCE_EXPRESSION ||
          firstChild.type == ElementType.RELATIONAL_EXPRESSION ||
          firstChild.type == ElementType.SHIFT_EXPRESSION ||
          firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION)
          anchor = firstChild;
        else
          return null;
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null)
          return null;
        // As in SetRightExpr, the re-fetch from the unmoved anchor returns the keyword just seen
        // before the anchor moves onto it.
        if (firstChild.type == TokenType.AND_KEYWORD) {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return null;
          if (firstChild.type == TokenType.AND_KEYWORD)
            anchor = firstChild;
          else
            return null;
        }
        else if (firstChild.type == TokenType.ANDALSO_KEYWORD) {
          firstChild = GetNextFilteredChild(anchor);
          if (firstChild == null)
            return null;
          if (firstChild.type == TokenType.ANDALSO_KEYWORD)
            anchor = firstChild;
          else
            return null;
        }
        else
          return null;
        // The right slot is handled exactly as in SetRightExpr: append, replace or delete, or
        // insert before.
        firstChild = GetNextFilteredChild(anchor);
        if (firstChild == null) {
          if (param == null)
            return null;
          else
            replacedChild = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        }
        else if (
          firstChild.type == ElementType.ADDITIVE_EXPRESSION ||
          firstChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
          firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
          firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
          firstChild.type == ElementType.CAST_EXPRESSION ||
          firstChild.type == ElementType.CONCATENATION_EXPRESSION ||
          firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
          firstChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
          firstChild.type == ElementType.GET_TYPE_EXPRESSION ||
          firstChild.type == ElementType.INDEX_EXPRESSION ||
          firstChild.type == ElementType.INSTANCE_EXPRESSION ||
          firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
          firstChild.type == ElementType.IS_EXPRESSION ||
          firstChild.type == ElementType.IS_NOT_EXPRESSION ||
          firstChild.type == ElementType.LIKE_EXPRESSION ||
          firstChild.type == ElementType.LITERAL_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
          firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
          firstChild.type == ElementType.MODULUS_EXPRESSION ||
          firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
          firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
          firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
          firstChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
          firstChild.type == ElementType.REFERENCE_EXPRESSION ||
          firstChild.type == ElementType.RELATIONAL_EXPRESSION ||
          firstChild.type == ElementType.SHIFT_EXPRESSION ||
          firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
          firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION) {
          if (param != null)
            replacedChild = anchor = (TreeElement) ModificationUtil.ReplaceChild(firstChild, (ITreeNode) param);
          else {
            anchor = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          if (param == null)
            return null;
          replacedChild = (TreeElement) ModificationUtil.AddChildBefore(firstChild, (ITreeNode) param);
          anchor = firstChild;
        }
        // Null on the delete path and early exits, otherwise the node placed in the tree.
        return (IExpressionNode) replacedChild;
      }
      finally
      {
        wLock.Dispose();
      }
    }

    
    /// <summary>
    /// Returns a fixed interface name rather than source text, so logs and debugger views show only
    /// the node kind.
    /// </summary>
    public override String ToString()
    {
      return "ILogicalAndExpression";
    }
  }
}
