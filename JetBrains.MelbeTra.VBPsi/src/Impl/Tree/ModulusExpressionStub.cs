/*
 * Models a VB.NET modulus expression node whose filtered children are expected in the order left
 * operand expression, Mod keyword, right operand expression. GetChildRole walks the children in
 * that order and tags them with the role constants VB_OP1, VB_OP_SIGN and VB_OP2, returning 0 for
 * any child outside that pattern. The read properties fetch the operands and the operator token by
 * those roles. The four setters do not use roles: each walks the same child sequence itself to
 * decide whether to replace, insert or delete an operand, and does so inside a write-lock cookie.
 * Both operand positions accept the same 30 expression element types, including a nested modulus
 * expression, so GetChildRole and the setters must keep identical type lists.
 */
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {

  /// <summary>
  /// A node representing the IModulusExpression in the VB.NET tree.
  /// </summary>
  internal class ModulusExpressionStub : VBBinaryExpressionBase, JetBrains.MelbeTra.VB.Psi.IModulusExpressionNode, JetBrains.MelbeTra.VB.Psi.IExpressionNode, JetBrains.MelbeTra.VB.Psi.IVariableInitializerNode, JetBrains.MelbeTra.VB.Psi.IVBBinaryExpressionNode, JetBrains.MelbeTra.VB.Psi.IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, VB.Psi.IModulusExpression, VB.Psi.IExpression, VB.Psi.IVariableInitializer, VB.Psi.IVBBinaryExpression, VB.Psi.IVBElement, JetBrains.MelbeTra.Psi.IElement {

    // constants
    public const short VB_OP1 = 23;
    /// <summary>
    /// Role of the Mod keyword token, which sits between VB_OP1 (23, the left operand) and VB_OP2.
    /// OpSign reads the child with this role.
    /// </summary>
    public const short VB_OP_SIGN = 24;
    /// <summary>
    /// Role of the right operand. GetChildRole gives it only to the third child in the walk, after
    /// an expression and a Mod keyword have matched in order.
    /// </summary>
    public const short VB_OP2 = 25;

    // instance methods
    internal ModulusExpressionStub() : base(VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION) {
    }

    /// <summary>
    /// Double dispatch for element-level visitors: the visitor's modulus-specific overload runs
    /// with this node typed as an IModulusExpression.
    /// </summary>
    public override void Accept(JetBrains.MelbeTra.VB.Psi.ElementVisitor visitor) {
      // Calls the element-level visit method, so a visitor that overrides only the node-level
      // method is not reached through this path.
      visitor.VisitModulusExpression(this);
    }

    /// <summary>
    /// Counterpart for tree-node visitors, which receive this node through the node-level interface
    /// instead.
    /// </summary>
    public override void Accept(JetBrains.MelbeTra.VB.Psi.TreeNodeVisitor visitor) {
      // Calls the node-level visit method, which is separate from the element-level
      // VisitModulusExpression above.
      visitor.VisitModulusExpressionNode(this);
    }

    /// <summary>
    /// Maps a child to its role by matching the filtered children against the pattern expression,
    /// Mod, expression. Example: the children are a literal expression, the Mod keyword and a
    /// reference expression, and the query is for the reference expression. The walk matches the
    /// literal, advances, matches Mod, advances, and returns VB_OP2 (25). A child outside the three
    /// matched positions gets 0, and so does any child found after a mismatch.
    /// </summary>
    public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child) {
      // Shortcut: any Mod keyword token gets VB_OP_SIGN at once, before the parent check and the
      // positional walk below. Its role therefore does not depend on where the token sits.
      if(child.type == TokenType.MOD_KEYWORD)
        return VB_OP_SIGN;
      // Passing null asks for the first filtered child, which is where the walk starts.
      JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement currentChild = GetNextFilteredChild((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)null);
      // If there are no filtered children, every child other than a Mod token gets role 0.
      if(currentChild == null)
        return 0;
      // A node that belongs to another parent cannot occupy any of this node's positions, so it
      // gets no role.
      if(child.parent != this)
        return 0;
      // The first position must be one of the 30 accepted expression element types. If the first
      // child is anything else, the whole pattern fails and no child gets an operand role.
      if(currentChild.type == VB.Psi.Impl.Tree.ElementType.ADDITIVE_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.ADDRESS_OF_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.ARRAY_CREATION_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.CAST_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.CONCATENATION_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.DICTIONARY_ACCESS_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.EXPONENTIATION_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.GET_TYPE_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.INDEX_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.INSTANCE_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.INTEGER_DIVISION_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.IS_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.IS_NOT_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.LIKE_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.LITERAL_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_AND_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_NOT_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_OR_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_XOR_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.MULTIPLICATIVE_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.NAMESPACE_PREFIX_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.OBJECT_CREATION_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.PARENTHESIZED_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.REFERENCE_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.RELATIONAL_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.SHIFT_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.TYPE_OF_IS_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.UNARY_NEGATION_EXPRESSION) {
        // The queried child is the left operand.
        if(currentChild == child)
          return VB_OP1;
        // Moves past the left operand to where the Mod keyword should be.
        currentChild = GetNextFilteredChild(currentChild);
        // If nothing follows the left operand, there is no operator or right operand for the
        // queried child to be.
        if(currentChild == null)
          return 0;
      }
      else
        return 0;
      // The second position must be the Mod keyword. Any other child there ends the pattern with
      // role 0.
      if(currentChild.type == TokenType.MOD_KEYWORD) {
        if(currentChild == child)
          return VB_OP_SIGN;
        // Moves to the right operand slot.
        currentChild = GetNextFilteredChild(currentChild);
        // If the node ends right after the operator, the queried child gets no role.
        if(currentChild == null)
          return 0;
      }
      else
        return 0;
      // The third position accepts the same expression types as the first.
      if(currentChild.type == VB.Psi.Impl.Tree.ElementType.ADDITIVE_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.ADDRESS_OF_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.ARRAY_CREATION_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.CAST_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.CONCATENATION_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.DICTIONARY_ACCESS_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.EXPONENTIATION_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.GET_TYPE_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.INDEX_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.INSTANCE_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.INTEGER_DIVISION_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.IS_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.IS_NOT_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.LIKE_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.LITERAL_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_AND_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_NOT_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_OR_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_XOR_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.MULTIPLICATIVE_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.NAMESPACE_PREFIX_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.OBJECT_CREATION_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.PARENTHESIZED_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.REFERENCE_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.RELATIONAL_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.SHIFT_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.TYPE_OF_IS_EXPRESSION || currentChild.type == VB.Psi.Impl.Tree.ElementType.UNARY_NEGATION_EXPRESSION) {
        // The queried child is the right operand.
        if(currentChild == child)
          return VB_OP2;
        // Steps past the right operand. Any filtered child after it is not part of the pattern.
        currentChild = GetNextFilteredChild(currentChild);
        // If there is no fourth child, the query is answered with 0 here.
        if(currentChild == null)
          return 0;
      }
      else
        return 0;
      // Reached when all three positions matched, a further child exists, and the queried child
      // was none of the three.
      return 0;
    }

    /// <summary>
    /// The left operand as the element-level interface. Casting a null lookup result yields null,
    /// so a node with no left operand returns null instead of throwing.
    /// </summary>
    public VB.Psi.IExpression LeftExpr { // property
      // Looks up the child with role VB_OP1, the role GetChildRole gives only to an accepted
      // expression in first position.
      get { return (VB.Psi.IExpression)FindChildByRole(VB_OP1); }
    }

    /// <summary>
    /// The same child as LeftExpr, exposed through the node-level interface.
    /// </summary>
    public JetBrains.MelbeTra.VB.Psi.IExpressionNode LeftExprNode { // property
      // Uses the same role lookup as LeftExpr; only the cast differs.
      get { return (JetBrains.MelbeTra.VB.Psi.IExpressionNode)FindChildByRole(VB_OP1); }
    }

    /// <summary>
    /// The Mod keyword token with role VB_OP_SIGN. GetChildRole gives this role to any Mod token
    /// whatever its position.
    /// </summary>
    public JetBrains.MelbeTra.Psi.ITokenNode OpSign { get {
        return (JetBrains.MelbeTra.Psi.ITokenNode)FindChildByRole(VB_OP_SIGN);
      }
    }

    /// <summary>
    /// The right operand with role VB_OP2. It is null unless a left operand and a Mod keyword
    /// precede it, because GetChildRole gives VB_OP2 only after both match.
    /// </summary>
    public VB.Psi.IExpression RightExpr { // property
      get { return (VB.Psi.IExpression)FindChildByRole(VB_OP2); }
    }

    /// <summary>
    /// Node-level view of the same right operand as RightExpr.
    /// </summary>
    public JetBrains.MelbeTra.VB.Psi.IExpressionNode RightExprNode { // property
      get { return (JetBrains.MelbeTra.VB.Psi.IExpressionNode)FindChildByRole(VB_OP2); }
    }

    /// <summary>
    /// Sets, replaces or removes the left operand and returns the node now placed, or null. Which
    /// case applies depends on the first filtered child. If there is none, param is added to the
    /// empty node. If it is an accepted expression, param replaces it, or the child is deleted when
    /// param is null. If it is anything else, such as a leading Mod keyword, param is inserted
    /// before it. Passing null when there is no left operand changes nothing.
    /// </summary>
    public virtual VB.Psi.IExpression SetLeftExpr(VB.Psi.IExpression param) {
      // The cookie is created with this node's IsPhysical() flag. The using block disposes it on
      // every return path, including the early null returns inside.
      using(JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical())) {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parent = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement firstChild = GetNextFilteredChild(parent);
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement result = null;
        // With parent still null, anchor is the first filtered child, the slot where a left
        // operand belongs.
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor = GetNextFilteredChild(parent);
        if(anchor == null) {
          // Removing an operand that does not exist is a no-op.
          if(param == null)
            return null;
          // The node has no children, so the insertion uses parent, still null here, as the
          // anchor. result and parent both take the inserted node.
          result = parent = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, parent, (JetBrains.MelbeTra.Psi.ITreeNode)param);
        }
        else if(anchor.type == VB.Psi.Impl.Tree.ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_XOR_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.UNARY_NEGATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INDEX_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.CONCATENATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.IS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INTEGER_DIVISION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.PARENTHESIZED_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_OR_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.IS_NOT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ADDRESS_OF_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.RELATIONAL_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.MULTIPLICATIVE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.EXPONENTIATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_NOT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.REFERENCE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.TYPE_OF_IS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.CAST_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_AND_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.GET_TYPE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.SHIFT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INSTANCE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LITERAL_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ADDITIVE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LIKE_EXPRESSION) {
          if(param != null) {
            // The method returns ReplaceChild's result, not param itself.
            result = parent = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param);
          }
          else {
            // Deletion path: parent takes the following sibling before DeleteChild detaches
            // anchor. result stays null, so the method returns null.
            parent = GetNextFilteredChild(anchor);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(anchor);
          }
        }
        else {
          // Nothing to remove, because the first child is not a left operand.
          if(param == null)
            return null;
          // The left slot is empty, so param goes in front of the existing first child. This
          // restores the order expression, Mod, expression.
          result = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param));
          parent = anchor;
        }
        // The cast passes null through. It throws if the placed node does not implement
        // IExpression.
        return (VB.Psi.IExpression)result;
      }
    }
    
    /// <summary>
    /// Same algorithm as SetLeftExpr, but it takes and returns the node-level interface. If one
    /// method changes, the other must change with it.
    /// </summary>
    public virtual JetBrains.MelbeTra.VB.Psi.IExpressionNode SetLeftExprNode(JetBrains.MelbeTra.VB.Psi.IExpressionNode param) {
      // Holds the write lock for the whole check-and-modify sequence, released on every return.
      using(JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical())) {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parent = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement firstChild = GetNextFilteredChild(parent);
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement result = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor = GetNextFilteredChild(parent);
        // Same empty-node case as in SetLeftExpr: null param returns null, and anything else is
        // added as the first child.
        if(anchor == null) {
          if(param == null)
            return null;
          result = parent = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, parent, (JetBrains.MelbeTra.Psi.ITreeNode)param);
        }
        else if(anchor.type == VB.Psi.Impl.Tree.ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_XOR_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.UNARY_NEGATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INDEX_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.CONCATENATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.IS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INTEGER_DIVISION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.PARENTHESIZED_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_OR_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.IS_NOT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ADDRESS_OF_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.RELATIONAL_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.MULTIPLICATIVE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.EXPONENTIATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_NOT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.REFERENCE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.TYPE_OF_IS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.CAST_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_AND_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.GET_TYPE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.SHIFT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INSTANCE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LITERAL_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ADDITIVE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LIKE_EXPRESSION) {
          // The existing left operand is replaced.
          if(param != null) {
            result = parent = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param);
          }
          else {
            // The following sibling is saved before the old operand is deleted. The method then
            // returns null.
            parent = GetNextFilteredChild(anchor);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(anchor);
          }
        }
        else {
          // A null param with no left operand present leaves the tree unchanged.
          if(param == null)
            return null;
          // param is inserted before the non-expression first child so that it becomes the left
          // operand.
          result = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param));
          parent = anchor;
        }
        // Null after a deletion or when nothing was changed. Otherwise it is the inserted or
        // replacing node.
        return (JetBrains.MelbeTra.VB.Psi.IExpressionNode)result;
      }
    }
    
    /// <summary>
    /// Sets, replaces or removes the right operand. Unlike the left setter, it first requires a
    /// matched left operand followed by a Mod keyword. If either is missing or of another type, it
    /// returns null without touching the tree, so the left operand and operator must be set first.
    /// Example: for children a, Mod, b and param c, b is replaced and the replacing node is
    /// returned.
    /// </summary>
    public virtual VB.Psi.IExpression SetRightExpr(VB.Psi.IExpression param) {
      // The write lock covers both the walk to the right slot and the modification, so the
      // structure does not change between them.
      using(JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical())) {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parent = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement firstChild = GetNextFilteredChild(parent);
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement result = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor = GetNextFilteredChild(parent);
        // With no children there is nothing to anchor a right operand to, so result, still null,
        // is returned.
        if(anchor == null)
          return (VB.Psi.IExpression)result;
        // The left slot must hold an accepted expression before the right operand can be placed.
        // Otherwise the method returns null.
        if(anchor.type == VB.Psi.Impl.Tree.ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_XOR_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.UNARY_NEGATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INDEX_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.CONCATENATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.IS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INTEGER_DIVISION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.PARENTHESIZED_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_OR_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.IS_NOT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ADDRESS_OF_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.RELATIONAL_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.MULTIPLICATIVE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.EXPONENTIATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_NOT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.REFERENCE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.TYPE_OF_IS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.CAST_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_AND_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.GET_TYPE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.SHIFT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INSTANCE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LITERAL_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ADDITIVE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LIKE_EXPRESSION)
          parent = anchor;
        else
          return (VB.Psi.IExpression)result;
        // Moves to the second child, which must be the Mod keyword.
        anchor = GetNextFilteredChild(parent);
        if(anchor == null)
          return (VB.Psi.IExpression)result;
        // The right operand is placed only after a Mod keyword. A node with a left operand and no
        // operator is left unchanged.
        if(anchor.type == TokenType.MOD_KEYWORD)
          parent = anchor;
        else
          return (VB.Psi.IExpression)result;
        // anchor now points at the right operand slot, directly after the Mod keyword.
        anchor = GetNextFilteredChild(parent);
        if(anchor == null) {
          // There is no right operand to remove.
          if(param == null)
            return null;
          // Nothing follows the operator, so param is added after the Mod keyword, which parent
          // holds at this point.
          result = parent = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, parent, (JetBrains.MelbeTra.Psi.ITreeNode)param);
        }
        else if(anchor.type == VB.Psi.Impl.Tree.ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_XOR_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.UNARY_NEGATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INDEX_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.CONCATENATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.IS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INTEGER_DIVISION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.PARENTHESIZED_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_OR_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.IS_NOT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ADDRESS_OF_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.RELATIONAL_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.MULTIPLICATIVE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.EXPONENTIATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_NOT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.REFERENCE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.TYPE_OF_IS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.CAST_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_AND_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.GET_TYPE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.SHIFT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INSTANCE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LITERAL_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ADDITIVE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LIKE_EXPRESSION) {
          if(param != null) {
            // An existing right operand is replaced, and ReplaceChild's result is returned.
            result = parent = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param);
          }
          else {
            // A null param deletes the right operand. The sibling after it is saved first, and the
            // method returns null.
            parent = GetNextFilteredChild(anchor);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(anchor);
          }
        }
        else {
          // A null param with a non-expression after Mod changes nothing.
          if(param == null)
            return null;
          // Something other than an expression follows the Mod keyword, so param is inserted in
          // front of it and sits directly after the operator.
          result = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param));
          parent = anchor;
        }
        // The cast throws if the placed node is not an IExpression. A null result passes through.
        return (VB.Psi.IExpression)result;
      }
    }
    
    /// <summary>
    /// Node-level twin of SetRightExpr, with the same preconditions and the same three cases.
    /// Changes must be made to both.
    /// </summary>
    public virtual JetBrains.MelbeTra.VB.Psi.IExpressionNode SetRightExprNode(JetBrains.MelbeTra.VB.Psi.IExpressionNode param) {
      using(JetBrains.MelbeTra.Shell.WriteLockCookie cookie = JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical())) {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement parent = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement firstChild = GetNextFilteredChild(parent);
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement result = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement anchor = GetNextFilteredChild(parent);
        // A node with no children has no left operand, so the right operand cannot be set.
        if(anchor == null)
          return (JetBrains.MelbeTra.VB.Psi.IExpressionNode)result;
        if(anchor.type == VB.Psi.Impl.Tree.ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_XOR_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.UNARY_NEGATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INDEX_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.CONCATENATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.IS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INTEGER_DIVISION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.PARENTHESIZED_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_OR_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.IS_NOT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ADDRESS_OF_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.RELATIONAL_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.MULTIPLICATIVE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.EXPONENTIATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_NOT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.REFERENCE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.TYPE_OF_IS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.CAST_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_AND_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.GET_TYPE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.SHIFT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INSTANCE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LITERAL_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ADDITIVE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LIKE_EXPRESSION)
          parent = anchor;
        else
          return (JetBrains.MelbeTra.VB.Psi.IExpressionNode)result;
        // The Mod keyword must follow the left operand, or the method stops without changes.
        anchor = GetNextFilteredChild(parent);
        if(anchor == null)
          return (JetBrains.MelbeTra.VB.Psi.IExpressionNode)result;
        if(anchor.type == TokenType.MOD_KEYWORD)
          parent = anchor;
        else
          return (JetBrains.MelbeTra.VB.Psi.IExpressionNode)result;
        // anchor is the right operand slot, or null if the node ends at the operator.
        anchor = GetNextFilteredChild(parent);
        if(anchor == null) {
          if(param == null)
            return null;
          // param is appended after the Mod keyword.
          result = parent = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, parent, (JetBrains.MelbeTra.Psi.ITreeNode)param);
        }
        else if(anchor.type == VB.Psi.Impl.Tree.ElementType.OBJECT_CREATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_XOR_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.UNARY_NEGATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INDEX_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.CONCATENATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.DICTIONARY_ACCESS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.IS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INTEGER_DIVISION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.PARENTHESIZED_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.MODULUS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_OR_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.IS_NOT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ADDRESS_OF_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.RELATIONAL_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.MULTIPLICATIVE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.EXPONENTIATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_NOT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.REFERENCE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.TYPE_OF_IS_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.CAST_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LOGICAL_AND_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.GET_TYPE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.SHIFT_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.INSTANCE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ARRAY_CREATION_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LITERAL_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.ADDITIVE_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.NAMESPACE_PREFIX_EXPRESSION || anchor.type == VB.Psi.Impl.Tree.ElementType.LIKE_EXPRESSION) {
          if(param != null) {
            // Replaces the current right operand.
            result = parent = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param);
          }
          else {
            // Saves the next sibling, then deletes the operand. result stays null.
            parent = GetNextFilteredChild(anchor);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(anchor);
          }
        }
        else {
          if(param == null)
            return null;
          // param is inserted before the unexpected child so that it directly follows the
          // operator.
          result = ((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement)JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(anchor, (JetBrains.MelbeTra.Psi.ITreeNode)param));
          parent = anchor;
        }
        // Returns null after a deletion or when no change was made.
        return (JetBrains.MelbeTra.VB.Psi.IExpressionNode)result;
      }
    }
    
    /// <summary>
    /// Returns a fixed type label rather than the source text, so the string is the same whatever
    /// the operands are.
    /// </summary>
    public override System.String ToString() {
      return "IModulusExpression";
    }

  }
}
