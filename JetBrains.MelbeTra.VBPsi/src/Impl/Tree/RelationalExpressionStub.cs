/*
 * Represents a relational comparison node whose filtered children are expected in the order left
 * operand expression, one of the comparison tokens EQ, NE, LT, GT, LE or GE, then right operand
 * expression. GetChildRole walks the children in that order and labels them with the role ids
 * VB_OP1, VB_OP_SIGN and VB_OP2, and the getters ask FindChildByRole for those same ids. The
 * setters walk the same sequence to find where an operand belongs, then replace, delete or insert
 * a node through ModifyUtil inside a WriteLockCookie scope. The two Accept overloads hand the node
 * to the matching visitor callback.
 */
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Relational comparison node built on VBBinaryExpressionBase; each operand is exposed both as
  /// IExpression and as IExpressionNode, and both views read and write the same child.
  /// </summary>
  internal class RelationalExpressionStub : VBBinaryExpressionBase, IRelationalExpressionNode, IRelationalExpression
  {
    /// <summary>
    /// Role ids for the left operand, the operator token and the right operand; GetChildRole
    /// returns one of them, or 0 for a child with no role, and the getters pass them to
    /// FindChildByRole.
    /// </summary>
    public const short VB_OP1    = 23;
    public const short VB_OP_SIGN = 24;
    public const short VB_OP2    = 25;
    /// <summary>
    /// Tags the node with ElementType.RELATIONAL_EXPRESSION, a type that the operand checks below
    /// also accept, so one relational node may sit as an operand of another.
    /// </summary>
    internal RelationalExpressionStub() : base(ElementType.RELATIONAL_EXPRESSION)
    {
    }

    /// <summary>
    /// Double dispatch: passes this node to the element visitor's relational-expression callback.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitRelationalExpression(this);
    }


    /// <summary>
    /// Same dispatch for tree-node visitors, which receive the node through its node-level
    /// interface.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitRelationalExpressionNode(this);
    }


    /// <summary>
    /// Finds the role of one child by walking the filtered children in the order left operand,
    /// operator, right operand and comparing each position with child by reference. Returns 0 when
    /// child is not at an operand position, when the sequence breaks off early or has an unexpected
    /// type, or when child belongs to another parent.
    /// </summary>
    public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child)
    {
      // Any child typed as one of the six comparison tokens is classed as the operator at once;
      // these checks look at neither its position nor its parent.
      if (child.type == TokenType.LT ) {
        return VB_OP_SIGN;
      }
      if (child.type == TokenType.EQ ) {
        return VB_OP_SIGN;
      }
      if (child.type == TokenType.NE ) {
        return VB_OP_SIGN;
      }
      if (child.type == TokenType.LE ) {
        return VB_OP_SIGN;
      }
      if (child.type == TokenType.GE ) {
        return VB_OP_SIGN;
      }
      if (child.type == TokenType.GT ) {
        return VB_OP_SIGN;
      }
      // From here child is never a comparison token, so the walk only tells the left operand from
      // the right one. Example for children a, LT, b with child b: a matches the expression list
      // but is not b, the walk moves to LT and then to b, which matches the list and equals child,
      // so VB_OP2 is returned.
      JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement cur = this.GetNextFilteredChild(null);
      // A node with no filtered children has no roles to hand out.
      if (cur == null) return 0;
      // A child of some other node gets role 0 even when its type would fit an operand position.
      if (child.parent != this) return 0;
      // The first filtered child must be one of these thirty expression types; if it is anything
      // else, for example an operator token in a node missing its left side, every non-token child
      // gets 0.
      if (cur.type == ElementType.ADDITIVE_EXPRESSION || cur.type == ElementType.ADDRESS_OF_EXPRESSION || cur.type == ElementType.ARRAY_CREATION_EXPRESSION || cur.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || cur.type == ElementType.CAST_EXPRESSION || cur.type == ElementType.CONCATENATION_EXPRESSION || cur.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || cur.type == ElementType.EXPONENTIATION_EXPRESSION || cur.type == ElementType.GET_TYPE_EXPRESSION || cur.type == ElementType.INDEX_EXPRESSION || cur.type == ElementType.INSTANCE_EXPRESSION || cur.type == ElementType.INTEGER_DIVISION_EXPRESSION || cur.type == ElementType.IS_EXPRESSION || cur.type == ElementType.IS_NOT_EXPRESSION || cur.type == ElementType.LIKE_EXPRESSION || cur.type == ElementType.LITERAL_EXPRESSION || cur.type == ElementType.LOGICAL_AND_EXPRESSION || cur.type == ElementType.LOGICAL_NOT_EXPRESSION || cur.type == ElementType.LOGICAL_OR_EXPRESSION || cur.type == ElementType.LOGICAL_XOR_EXPRESSION || cur.type == ElementType.MODULUS_EXPRESSION || cur.type == ElementType.MULTIPLICATIVE_EXPRESSION || cur.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || cur.type == ElementType.OBJECT_CREATION_EXPRESSION || cur.type == ElementType.PARENTHESIZED_EXPRESSION || cur.type == ElementType.REFERENCE_EXPRESSION || cur.type == ElementType.RELATIONAL_EXPRESSION || cur.type == ElementType.SHIFT_EXPRESSION || cur.type == ElementType.TYPE_OF_IS_EXPRESSION || cur.type == ElementType.UNARY_NEGATION_EXPRESSION) {
        // A match at the first position is the left operand; otherwise the walk steps past it and
        // stops with 0 if nothing follows.
        if (cur == child) return VB_OP1;
        cur = this.GetNextFilteredChild(cur);
        if (cur == null) return 0;
      }
      else return 0;
      // The second position must hold one of the six comparison tokens; each branch steps past the
      // token and returns 0 if nothing follows it, and any other type ends the walk with 0.
      if (cur.type == TokenType.EQ) {
        if (cur.type == TokenType.EQ) {
          if (cur == child) return VB_OP_SIGN;
          cur = this.GetNextFilteredChild(cur);
          if (cur == null) return 0;
        }
        else return 0;
      }
      else if (cur.type == TokenType.NE) {
        if (cur.type == TokenType.NE) {
          if (cur == child) return VB_OP_SIGN;
          cur = this.GetNextFilteredChild(cur);
          if (cur == null) return 0;
        }
        else return 0;
      }
      else if (cur.type == TokenType.LT) {
        if (cur.type == TokenType.LT) {
          if (cur == child) return VB_OP_SIGN;
          cur = this.GetNextFilteredChild(cur);
          if (cur == null) return 0;
        }
        else return 0;
      }
      else if (cur.type == TokenType.GT) {
        if (cur.type == TokenType.GT) {
          if (cur == child) return VB_OP_SIGN;
          cur = this.GetNextFilteredChild(cur);
          if (cur == null) return 0;
        }
        else return 0;
      }
      else if (cur.type == TokenType.LE) {
        if (cur.type == TokenType.LE) {
          if (cur == child) return VB_OP_SIGN;
          cur = this.GetNextFilteredChild(cur);
          if (cur == null) return 0;
        }
        else return 0;
      }
      else if (cur.type == TokenType.GE) {
        if (cur.type == TokenType.GE) {
          if (cur == child) return VB_OP_SIGN;
          cur = this.GetNextFilteredChild(cur);
          if (cur == null) return 0;
        }
        else return 0;
      }
      else return 0;
      // The third position must again be one of the thirty expression types; if that node is
      // child, child is the right operand.
      if (cur.type == ElementType.ADDITIVE_EXPRESSION || cur.type == ElementType.ADDRESS_OF_EXPRESSION || cur.type == ElementType.ARRAY_CREATION_EXPRESSION || cur.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || cur.type == ElementType.CAST_EXPRESSION || cur.type == ElementType.CONCATENATION_EXPRESSION || cur.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || cur.type == ElementType.EXPONENTIATION_EXPRESSION || cur.type == ElementType.GET_TYPE_EXPRESSION || cur.type == ElementType.INDEX_EXPRESSION || cur.type == ElementType.INSTANCE_EXPRESSION || cur.type == ElementType.INTEGER_DIVISION_EXPRESSION || cur.type == ElementType.IS_EXPRESSION || cur.type == ElementType.IS_NOT_EXPRESSION || cur.type == ElementType.LIKE_EXPRESSION || cur.type == ElementType.LITERAL_EXPRESSION || cur.type == ElementType.LOGICAL_AND_EXPRESSION || cur.type == ElementType.LOGICAL_NOT_EXPRESSION || cur.type == ElementType.LOGICAL_OR_EXPRESSION || cur.type == ElementType.LOGICAL_XOR_EXPRESSION || cur.type == ElementType.MODULUS_EXPRESSION || cur.type == ElementType.MULTIPLICATIVE_EXPRESSION || cur.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || cur.type == ElementType.OBJECT_CREATION_EXPRESSION || cur.type == ElementType.PARENTHESIZED_EXPRESSION || cur.type == ElementType.REFERENCE_EXPRESSION || cur.type == ElementType.RELATIONAL_EXPRESSION || cur.type == ElementType.SHIFT_EXPRESSION || cur.type == ElementType.TYPE_OF_IS_EXPRESSION || cur.type == ElementType.UNARY_NEGATION_EXPRESSION) {
        if (cur == child) return VB_OP2;
        cur = this.GetNextFilteredChild(cur);
        if (cur == null) return 0;
      }
      else return 0;
      // Reached when the third child exists but is not child, so child sits after the right
      // operand or was never found in the expected positions.
      return 0;
    }


    /// <summary>
    /// Looks up the child with role VB_OP1, the id GetChildRole gives the first-position operand;
    /// the direct cast throws if that child does not implement IExpression.
    /// </summary>
    public IExpression LeftExpr {
      get { return (IExpression) this.FindChildByRole(VB_OP1); }
    }


    /// <summary>
    /// Same child as LeftExpr, cast to the node-level interface instead.
    /// </summary>
    public IExpressionNode LeftExprNode {
      get { return (IExpressionNode) this.FindChildByRole(VB_OP1); }
    }


    /// <summary>
    /// Returns the child under VB_OP_SIGN; GetChildRole gives that role to every comparison token
    /// child, whatever its position.
    /// </summary>
    public JetBrains.MelbeTra.Psi.ITokenNode OpSign {
      get { return (JetBrains.MelbeTra.Psi.ITokenNode) this.FindChildByRole(VB_OP_SIGN); }
    }


    /// <summary>
    /// Child with role VB_OP2, the id GetChildRole gives the third-position operand.
    /// </summary>
    public IExpression RightExpr {
      get { return (IExpression) this.FindChildByRole(VB_OP2); }
    }


    /// <summary>
    /// Same child as RightExpr, viewed as IExpressionNode.
    /// </summary>
    public IExpressionNode RightExprNode {
      get { return (IExpressionNode) this.FindChildByRole(VB_OP2); }
    }


    /// <summary>
    /// Replaces, removes or inserts the left operand, which must be the first filtered child, and
    /// returns the node handed back by ModifyUtil rather than param itself, or null. Examples: on a
    /// EQ b, SetLeftExpr(c) replaces a and gives c EQ b; on a node whose first child is the EQ
    /// token, it inserts c before that token; SetLeftExpr(null) on a EQ b deletes a and returns
    /// null.
    /// </summary>
    public virtual IExpression SetLeftExpr(IExpression param)
    {
      // Every edit runs inside the WriteLockCookie scope created with whether this node is
      // physical, and the using block disposes the scope on every return path, the early null
      // returns included.
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
      {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement cur = null;
        // cur starts as null so this call yields the very first filtered child.
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement next = this.GetNextFilteredChild(cur);
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement newChild = null;
        // Empty node: param is added through AddChildAfter with a null anchor; a null param leaves
        // the node unchanged and returns null.
        if (next == null) {
          if (param == null) return null;
          newChild = cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, cur, (JetBrains.MelbeTra.Psi.ITreeNode) param);
        }
        else if (next.type == ElementType.OBJECT_CREATION_EXPRESSION || next.type == ElementType.LOGICAL_XOR_EXPRESSION || next.type == ElementType.UNARY_NEGATION_EXPRESSION || next.type == ElementType.INDEX_EXPRESSION || next.type == ElementType.CONCATENATION_EXPRESSION || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || next.type == ElementType.IS_EXPRESSION || next.type == ElementType.INTEGER_DIVISION_EXPRESSION || next.type == ElementType.PARENTHESIZED_EXPRESSION || next.type == ElementType.MODULUS_EXPRESSION || next.type == ElementType.LOGICAL_OR_EXPRESSION || next.type == ElementType.IS_NOT_EXPRESSION || next.type == ElementType.ADDRESS_OF_EXPRESSION || next.type == ElementType.RELATIONAL_EXPRESSION || next.type == ElementType.MULTIPLICATIVE_EXPRESSION || next.type == ElementType.EXPONENTIATION_EXPRESSION || next.type == ElementType.LOGICAL_NOT_EXPRESSION || next.type == ElementType.REFERENCE_EXPRESSION || next.type == ElementType.TYPE_OF_IS_EXPRESSION || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || next.type == ElementType.CAST_EXPRESSION || next.type == ElementType.LOGICAL_AND_EXPRESSION || next.type == ElementType.GET_TYPE_EXPRESSION || next.type == ElementType.SHIFT_EXPRESSION || next.type == ElementType.INSTANCE_EXPRESSION || next.type == ElementType.ARRAY_CREATION_EXPRESSION || next.type == ElementType.LITERAL_EXPRESSION || next.type == ElementType.ADDITIVE_EXPRESSION || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || next.type == ElementType.LIKE_EXPRESSION) {
          // The first child is an existing operand: a non-null param replaces it, while null
          // deletes it and leaves newChild null, so the method returns null.
          if (param != null) {
            newChild = cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(next, (JetBrains.MelbeTra.Psi.ITreeNode) param);
          }
          else {
            cur = this.GetNextFilteredChild(next);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(next);
          }
        }
        else {
          if (param == null) return null;
          // The first child is not an expression, as when the node starts with its operator token;
          // param is placed before that child so it becomes the first one, and a null param
          // changes nothing.
          newChild = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(next, (JetBrains.MelbeTra.Psi.ITreeNode) param);
          cur = next;
        }
        // Cast of newChild, which is null after a deletion and otherwise the node ModifyUtil put
        // in place.
        return (IExpression) newChild;
      }
    }


    /// <summary>
    /// Same steps and cases as SetLeftExpr, taking and returning the node-level interface; both
    /// edit the same first child.
    /// </summary>
    public virtual IExpressionNode SetLeftExprNode(IExpressionNode param)
    {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
      {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement cur = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement next = this.GetNextFilteredChild(cur);
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement newChild = null;
        if (next == null) {
          if (param == null) return null;
          newChild = cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, cur, (JetBrains.MelbeTra.Psi.ITreeNode) param);
        }
        else if (next.type == ElementType.OBJECT_CREATION_EXPRESSION || next.type == ElementType.LOGICAL_XOR_EXPRESSION || next.type == ElementType.UNARY_NEGATION_EXPRESSION || next.type == ElementType.INDEX_EXPRESSION || next.type == ElementType.CONCATENATION_EXPRESSION || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || next.type == ElementType.IS_EXPRESSION || next.type == ElementType.INTEGER_DIVISION_EXPRESSION || next.type == ElementType.PARENTHESIZED_EXPRESSION || next.type == ElementType.MODULUS_EXPRESSION || next.type == ElementType.LOGICAL_OR_EXPRESSION || next.type == ElementType.IS_NOT_EXPRESSION || next.type == ElementType.ADDRESS_OF_EXPRESSION || next.type == ElementType.RELATIONAL_EXPRESSION || next.type == ElementType.MULTIPLICATIVE_EXPRESSION || next.type == ElementType.EXPONENTIATION_EXPRESSION || next.type == ElementType.LOGICAL_NOT_EXPRESSION || next.type == ElementType.REFERENCE_EXPRESSION || next.type == ElementType.TYPE_OF_IS_EXPRESSION || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || next.type == ElementType.CAST_EXPRESSION || next.type == ElementType.LOGICAL_AND_EXPRESSION || next.type == ElementType.GET_TYPE_EXPRESSION || next.type == ElementType.SHIFT_EXPRESSION || next.type == ElementType.INSTANCE_EXPRESSION || next.type == ElementType.ARRAY_CREATION_EXPRESSION || next.type == ElementType.LITERAL_EXPRESSION || next.type == ElementType.ADDITIVE_EXPRESSION || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || next.type == ElementType.LIKE_EXPRESSION) {
          if (param != null) {
            newChild = cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(next, (JetBrains.MelbeTra.Psi.ITreeNode) param);
          }
          else {
            cur = this.GetNextFilteredChild(next);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(next);
          }
        }
        else {
          if (param == null) return null;
          newChild = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(next, (JetBrains.MelbeTra.Psi.ITreeNode) param);
          cur = next;
        }
        return (IExpressionNode) newChild;
      }
    }


    /// <summary>
    /// Sets the right operand, which belongs third after the left operand and the operator. Before
    /// editing it checks that the first filtered child is an expression and the second a comparison
    /// token; if either check fails or the node is shorter, it returns null and changes nothing.
    /// Example: on a LT with no right side, SetRightExpr(b) appends b after LT; on a LT c it
    /// replaces c with b; on a alone it does nothing.
    /// </summary>
    public virtual IExpression SetRightExpr(IExpression param)
    {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
      {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement cur = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement next = this.GetNextFilteredChild(cur);
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement newChild = null;
        // No children means no left operand, so there is nothing to anchor a right operand to.
        if (next == null) return (IExpression) newChild;
        // The same thirty expression types that GetChildRole accepts, listed in another order.
        if (next.type == ElementType.OBJECT_CREATION_EXPRESSION || next.type == ElementType.LOGICAL_XOR_EXPRESSION || next.type == ElementType.UNARY_NEGATION_EXPRESSION || next.type == ElementType.INDEX_EXPRESSION || next.type == ElementType.CONCATENATION_EXPRESSION || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || next.type == ElementType.IS_EXPRESSION || next.type == ElementType.INTEGER_DIVISION_EXPRESSION || next.type == ElementType.PARENTHESIZED_EXPRESSION || next.type == ElementType.MODULUS_EXPRESSION || next.type == ElementType.LOGICAL_OR_EXPRESSION || next.type == ElementType.IS_NOT_EXPRESSION || next.type == ElementType.ADDRESS_OF_EXPRESSION || next.type == ElementType.RELATIONAL_EXPRESSION || next.type == ElementType.MULTIPLICATIVE_EXPRESSION || next.type == ElementType.EXPONENTIATION_EXPRESSION || next.type == ElementType.LOGICAL_NOT_EXPRESSION || next.type == ElementType.REFERENCE_EXPRESSION || next.type == ElementType.TYPE_OF_IS_EXPRESSION || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || next.type == ElementType.CAST_EXPRESSION || next.type == ElementType.LOGICAL_AND_EXPRESSION || next.type == ElementType.GET_TYPE_EXPRESSION || next.type == ElementType.SHIFT_EXPRESSION || next.type == ElementType.INSTANCE_EXPRESSION || next.type == ElementType.ARRAY_CREATION_EXPRESSION || next.type == ElementType.LITERAL_EXPRESSION || next.type == ElementType.ADDITIVE_EXPRESSION || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || next.type == ElementType.LIKE_EXPRESSION) {
          cur = next;
        } else return (IExpression) newChild;
        // Steps to the second filtered child, which must be the operator.
        next = this.GetNextFilteredChild(cur);
        if (next == null) return (IExpression) newChild;
        // Each operator branch fetches the same second child again and re-tests its type before
        // moving cur onto the token, which then serves as the anchor for the right operand.
        if (next.type == TokenType.EQ) {
          next = this.GetNextFilteredChild(cur);
          if (next == null) return (IExpression) newChild;
          if (next.type == TokenType.EQ) {
            cur = next;
          }
          else return (IExpression) newChild;
        }
        else if (next.type == TokenType.NE) {
          next = this.GetNextFilteredChild(cur);
          if (next == null) return (IExpression) newChild;
          if (next.type == TokenType.NE) {
            cur = next;
          }
          else return (IExpression) newChild;
        }
        else if (next.type == TokenType.LT) {
          next = this.GetNextFilteredChild(cur);
          if (next == null) return (IExpression) newChild;
          if (next.type == TokenType.LT) {
            cur = next;
          }
          else return (IExpression) newChild;
        }
        else if (next.type == TokenType.GT) {
          next = this.GetNextFilteredChild(cur);
          if (next == null) return (IExpression) newChild;
          if (next.type == TokenType.GT) {
            cur = next;
          }
          else return (IExpression) newChild;
        }
        else if (next.type == TokenType.LE) {
          next = this.GetNextFilteredChild(cur);
          if (next == null) return (IExpression) newChild;
          if (next.type == TokenType.LE) {
            cur = next;
          }
          else return (IExpression) newChild;
        }
        else if (next.type == TokenType.GE) {
          next = this.GetNextFilteredChild(cur);
          if (next == null) return (IExpression) newChild;
          if (next.type == TokenType.GE) {
            cur = next;
          }
          else return (IExpression) newChild;
        }
        else return null;
        // The third position, where the right operand belongs.
        next = this.GetNextFilteredChild(cur);
        // Only left operand and operator exist, so param is appended right after the operator
        // token held in cur.
        if (next == null) {
          if (param == null) return null;
          newChild = cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, cur, (JetBrains.MelbeTra.Psi.ITreeNode) param);
        }
        else if (next.type == ElementType.OBJECT_CREATION_EXPRESSION || next.type == ElementType.LOGICAL_XOR_EXPRESSION || next.type == ElementType.UNARY_NEGATION_EXPRESSION || next.type == ElementType.INDEX_EXPRESSION || next.type == ElementType.CONCATENATION_EXPRESSION || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || next.type == ElementType.IS_EXPRESSION || next.type == ElementType.INTEGER_DIVISION_EXPRESSION || next.type == ElementType.PARENTHESIZED_EXPRESSION || next.type == ElementType.MODULUS_EXPRESSION || next.type == ElementType.LOGICAL_OR_EXPRESSION || next.type == ElementType.IS_NOT_EXPRESSION || next.type == ElementType.ADDRESS_OF_EXPRESSION || next.type == ElementType.RELATIONAL_EXPRESSION || next.type == ElementType.MULTIPLICATIVE_EXPRESSION || next.type == ElementType.EXPONENTIATION_EXPRESSION || next.type == ElementType.LOGICAL_NOT_EXPRESSION || next.type == ElementType.REFERENCE_EXPRESSION || next.type == ElementType.TYPE_OF_IS_EXPRESSION || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || next.type == ElementType.CAST_EXPRESSION || next.type == ElementType.LOGICAL_AND_EXPRESSION || next.type == ElementType.GET_TYPE_EXPRESSION || next.type == ElementType.SHIFT_EXPRESSION || next.type == ElementType.INSTANCE_EXPRESSION || next.type == ElementType.ARRAY_CREATION_EXPRESSION || next.type == ElementType.LITERAL_EXPRESSION || next.type == ElementType.ADDITIVE_EXPRESSION || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || next.type == ElementType.LIKE_EXPRESSION) {
          // An existing right operand is replaced by param, or deleted when param is null, which
          // makes the result null.
          if (param != null) {
            newChild = cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(next, (JetBrains.MelbeTra.Psi.ITreeNode) param);
          }
          else {
            cur = this.GetNextFilteredChild(next);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(next);
          }
        }
        else {
          if (param == null) return null;
          // Something other than an expression follows the operator; param is inserted before it
          // so it takes the third position.
          newChild = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(next, (JetBrains.MelbeTra.Psi.ITreeNode) param);
          cur = next;
        }
        // newChild is the replacing or inserted node returned by ModifyUtil, or null after a
        // deletion.
        return (IExpression) newChild;
      }
    }


    /// <summary>
    /// Node-level twin of SetRightExpr, with the same checks on the first two children and the same
    /// edits on the third.
    /// </summary>
    public virtual IExpressionNode SetRightExprNode(IExpressionNode param)
    {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
      {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement cur = null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement next = this.GetNextFilteredChild(cur);
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement newChild = null;
        if (next == null) return (IExpressionNode) newChild;
        if (next.type == ElementType.OBJECT_CREATION_EXPRESSION || next.type == ElementType.LOGICAL_XOR_EXPRESSION || next.type == ElementType.UNARY_NEGATION_EXPRESSION || next.type == ElementType.INDEX_EXPRESSION || next.type == ElementType.CONCATENATION_EXPRESSION || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || next.type == ElementType.IS_EXPRESSION || next.type == ElementType.INTEGER_DIVISION_EXPRESSION || next.type == ElementType.PARENTHESIZED_EXPRESSION || next.type == ElementType.MODULUS_EXPRESSION || next.type == ElementType.LOGICAL_OR_EXPRESSION || next.type == ElementType.IS_NOT_EXPRESSION || next.type == ElementType.ADDRESS_OF_EXPRESSION || next.type == ElementType.RELATIONAL_EXPRESSION || next.type == ElementType.MULTIPLICATIVE_EXPRESSION || next.type == ElementType.EXPONENTIATION_EXPRESSION || next.type == ElementType.LOGICAL_NOT_EXPRESSION || next.type == ElementType.REFERENCE_EXPRESSION || next.type == ElementType.TYPE_OF_IS_EXPRESSION || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || next.type == ElementType.CAST_EXPRESSION || next.type == ElementType.LOGICAL_AND_EXPRESSION || next.type == ElementType.GET_TYPE_EXPRESSION || next.type == ElementType.SHIFT_EXPRESSION || next.type == ElementType.INSTANCE_EXPRESSION || next.type == ElementType.ARRAY_CREATION_EXPRESSION || next.type == ElementType.LITERAL_EXPRESSION || next.type == ElementType.ADDITIVE_EXPRESSION || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || next.type == ElementType.LIKE_EXPRESSION) {
          cur = next;
        } else return (IExpressionNode) newChild;
        next = this.GetNextFilteredChild(cur);
        if (next == null) return (IExpressionNode) newChild;
        if (next.type == TokenType.EQ) {
          next = this.GetNextFilteredChild(cur);
          if (next == null) return (IExpressionNode) newChild;
          if (next.type == TokenType.EQ) {
            cur = next;
          }
          else return (IExpressionNode) newChild;
        }
        else if (next.type == TokenType.NE) {
          next = this.GetNextFilteredChild(cur);
          if (next == null) return (IExpressionNode) newChild;
          if (next.type == TokenType.NE) {
            cur = next;
          }
          else return (IExpressionNode) newChild;
        }
        else if (next.type == TokenType.LT) {
          next = this.GetNextFilteredChild(cur);
          if (next == null) return (IExpressionNode) newChild;
          if (next.type == TokenType.LT) {
            cur = next;
          }
          else return (IExpressionNode) newChild;
        }
        else if (next.type == TokenType.GT) {
          next = this.GetNextFilteredChild(cur);
          if (next == null) return (IExpressionNode) newChild;
          if (next.type == TokenType.GT) {
            cur = next;
          }
          else return (IExpressionNode) newChild;
        }
        else if (next.type == TokenType.LE) {
          next = this.GetNextFilteredChild(cur);
          if (next == null) return (IExpressionNode) newChild;
          if (next.type == TokenType.LE) {
            cur = next;
          }
          else return (IExpressionNode) newChild;
        }
        else if (next.type == TokenType.GE) {
          next = this.GetNextFilteredChild(cur);
          if (next == null) return (IExpressionNode) newChild;
          if (next.type == TokenType.GE) {
            cur = next;
          }
          else return (IExpressionNode) newChild;
        }
        else return null;
        next = this.GetNextFilteredChild(cur);
        if (next == null) {
          if (param == null) return null;
          newChild = cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter(this, cur, (JetBrains.MelbeTra.Psi.ITreeNode) param);
        }
        else if (next.type == ElementType.OBJECT_CREATION_EXPRESSION || next.type == ElementType.LOGICAL_XOR_EXPRESSION || next.type == ElementType.UNARY_NEGATION_EXPRESSION || next.type == ElementType.INDEX_EXPRESSION || next.type == ElementType.CONCATENATION_EXPRESSION || next.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || next.type == ElementType.IS_EXPRESSION || next.type == ElementType.INTEGER_DIVISION_EXPRESSION || next.type == ElementType.PARENTHESIZED_EXPRESSION || next.type == ElementType.MODULUS_EXPRESSION || next.type == ElementType.LOGICAL_OR_EXPRESSION || next.type == ElementType.IS_NOT_EXPRESSION || next.type == ElementType.ADDRESS_OF_EXPRESSION || next.type == ElementType.RELATIONAL_EXPRESSION || next.type == ElementType.MULTIPLICATIVE_EXPRESSION || next.type == ElementType.EXPONENTIATION_EXPRESSION || next.type == ElementType.LOGICAL_NOT_EXPRESSION || next.type == ElementType.REFERENCE_EXPRESSION || next.type == ElementType.TYPE_OF_IS_EXPRESSION || next.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || next.type == ElementType.CAST_EXPRESSION || next.type == ElementType.LOGICAL_AND_EXPRESSION || next.type == ElementType.GET_TYPE_EXPRESSION || next.type == ElementType.SHIFT_EXPRESSION || next.type == ElementType.INSTANCE_EXPRESSION || next.type == ElementType.ARRAY_CREATION_EXPRESSION || next.type == ElementType.LITERAL_EXPRESSION || next.type == ElementType.ADDITIVE_EXPRESSION || next.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || next.type == ElementType.LIKE_EXPRESSION) {
          if (param != null) {
            newChild = cur = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild(next, (JetBrains.MelbeTra.Psi.ITreeNode) param);
          }
          else {
            cur = this.GetNextFilteredChild(next);
            JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild(next);
          }
        }
        else {
          if (param == null) return null;
          newChild = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore(next, (JetBrains.MelbeTra.Psi.ITreeNode) param);
          cur = next;
        }
        return (IExpressionNode) newChild;
      }
    }


    /// <summary>
    /// Returns the fixed interface name rather than the expression's text, so any printed form of
    /// this node shows its kind but not its operands.
    /// </summary>
    public override string ToString()
    {
      return "IRelationalExpression";
    }
  }
}
