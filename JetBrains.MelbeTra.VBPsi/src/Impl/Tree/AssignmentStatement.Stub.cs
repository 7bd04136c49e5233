/*
 * Represents an assignment statement in the syntax tree as a composite element whose filtered
 * children are expected in this order: a left-hand primary expression, one assignment operator
 * token (plain or compound), and a right-hand expression. GetChildRole classifies a child by its
 * token type or its position in that order, returning role 23, 24 or 25, or 0 when the layout does
 * not match. The typed getters look children up by those role numbers. The four setters walk the
 * same layout inside a write-lock cookie and replace, delete or insert one part while leaving the
 * others in place. The right-hand setters act only when a primary left side followed by an
 * operator token is already present.
 */
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Tree element whose role numbers connect GetChildRole to the LValue, OpSign and RValue
  /// accessors. The Set methods must keep the left, operator, right order that GetChildRole
  /// expects, or the getters will no longer find the parts.
  /// </summary>
  internal class AssignmentStatementStub : VBCompositeElement, IAssignmentStatementNode
  {
    /// <summary>
    /// Role numbers for the left value, the operator sign and the right value. GetChildRole and the
    /// accessors use the literals 23, 24 and 25 rather than these constants, so a change here has
    /// no effect unless it is repeated in every one of those places.
    /// </summary>
    public const short VB_OP1 = (short) 23;
    public const short VB_OP_SIGN = (short) 24;
    public const short VB_OP2 = (short) 25;

    /// <summary>
    /// Fixes the element type to ASSIGNMENT_STATEMENT through the base constructor. The constructor
    /// is internal, so instances are created only from within this assembly.
    /// </summary>
    internal AssignmentStatementStub()
      : base(ElementType.ASSIGNMENT_STATEMENT)
    {
    }

    /// <summary>
    /// Double dispatch for the element-level visitor: passes this node typed as
    /// IAssignmentStatement, so the visitor's assignment-statement method runs instead of a generic
    /// one.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitAssignmentStatement((IAssignmentStatement) this);
    }

    /// <summary>
    /// Double dispatch for the tree-node visitor, which receives the node-level interface instead
    /// of the element-level one.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitAssignmentStatementNode((IAssignmentStatementNode) this);
    }

    /// <summary>
    /// Computes a child's role from its token type or from its position among the filtered
    /// children. Operator tokens are matched first by type alone, before any parent or position
    /// check. Every other child is placed by walking from the start: the first filtered child is
    /// 23, and a third child is 25 only when an operator token sits second. Anything else yields 0.
    /// </summary>
    public override short GetChildRole(JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement child)
    {
      // Early exit for the operator sign. Any of the ten assignment operator tokens returns 24
      // here wherever it sits; for example, a PLUSEQ token gets 24 even if it is not this
      // element's child.
      if (child.type == TokenType.DIVEQ)
        return 24;
      if (child.type == TokenType.BACKSLASHEQ)
        return 24;
      if (child.type == TokenType.MINUSEQ)
        return 24;
      if (child.type == TokenType.GTGTEQ)
        return 24;
      if (child.type == TokenType.EQ)
        return 24;
      if (child.type == TokenType.LTLTEQ)
        return 24;
      if (child.type == TokenType.ASTERISKEQ)
        return 24;
      if (child.type == TokenType.XOREQ)
        return 24;
      if (child.type == TokenType.PLUSEQ)
        return 24;
      if (child.type == TokenType.ANDEQ)
        return 24;
      // Start of the positional walk; passing null asks for the first filtered child. With no
      // filtered children at all, every non-operator child gets 0.
      JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement nextFilteredChild1 = this.GetNextFilteredChild((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) null);
      if (nextFilteredChild1 == null)
        return (short) 0;
      // A node belonging to another parent cannot hold a position in this statement, so it gets 0
      // before any comparison is made.
      if (child.parent != this)
        return (short) 0;
      // The first filtered child is taken as the left value whatever its element type. No
      // primary-expression check is made here, unlike in the setters.
      if (nextFilteredChild1 == child)
        return (short) 23;
      // The second filtered child must be one of the operator tokens for the walk to continue. If
      // it is missing or of any other kind, every later child gets role 0.
      JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement nextFilteredChild2 = this.GetNextFilteredChild(nextFilteredChild1);
      if (nextFilteredChild2 == null)
        return (short) 0;
      // Each branch below handles one operator token type the same way: it returns 24 if that
      // token is the queried child, otherwise it steps to the third filtered child and returns 0
      // when there is none. The inner type test repeats the outer one and always holds.
      if (nextFilteredChild2.type == TokenType.EQ)
      {
        if (nextFilteredChild2.type == TokenType.EQ)
        {
          if (nextFilteredChild2 == child)
            return (short) 24;
          nextFilteredChild2 = this.GetNextFilteredChild(nextFilteredChild2);
          if (nextFilteredChild2 == null)
            return (short) 0;
        }
        else
          return (short) 0;
      }
      else if (nextFilteredChild2.type == TokenType.XOREQ)
      {
        if (nextFilteredChild2.type == TokenType.XOREQ)
        {
          if (nextFilteredChild2 == child)
            return (short) 24;
          nextFilteredChild2 = this.GetNextFilteredChild(nextFilteredChild2);
          if (nextFilteredChild2 == null)
            return (short) 0;
        }
        else
          return (short) 0;
      }
      else if (nextFilteredChild2.type == TokenType.ASTERISKEQ)
      {
        if (nextFilteredChild2.type == TokenType.ASTERISKEQ)
        {
          if (nextFilteredChild2 == child)
            return (short) 24;
          nextFilteredChild2 = this.GetNextFilteredChild(nextFilteredChild2);
          if (nextFilteredChild2 == null)
            return (short) 0;
        }
        else
          return (short) 0;
      }
      else if (nextFilteredChild2.type == TokenType.DIVEQ)
      {
        if (nextFilteredChild2.type == TokenType.DIVEQ)
        {
          if (nextFilteredChild2 == child)
            return (short) 24;
          nextFilteredChild2 = this.GetNextFilteredChild(nextFilteredChild2);
          if (nextFilteredChild2 == null)
            return (short) 0;
        }
        else
          return (short) 0;
      }
      else if (nextFilteredChild2.type == TokenType.BACKSLASHEQ)
      {
        if (nextFilteredChild2.type == TokenType.BACKSLASHEQ)
        {
          if (nextFilteredChild2 == child)
            return (short) 24;
          nextFilteredChild2 = this.GetNextFilteredChild(nextFilteredChild2);
          if (nextFilteredChild2 == null)
            return (short) 0;
        }
        else
          return (short) 0;
      }
      else if (nextFilteredChild2.type == TokenType.PLUSEQ)
      {
        if (nextFilteredChild2.type == TokenType.PLUSEQ)
        {
          if (nextFilteredChild2 == child)
            return (short) 24;
          nextFilteredChild2 = this.GetNextFilteredChild(nextFilteredChild2);
          if (nextFilteredChild2 == null)
            return (short) 0;
        }
        else
          return (short) 0;
      }
      else if (nextFilteredChild2.type == TokenType.MINUSEQ)
      {
        if (nextFilteredChild2.type == TokenType.MINUSEQ)
        {
          if (nextFilteredChild2 == child)
            return (short) 24;
          nextFilteredChild2 = this.GetNextFilteredChild(nextFilteredChild2);
          if (nextFilteredChild2 == null)
            return (short) 0;
        }
        else
          return (short) 0;
      }
      else if (nextFilteredChild2.type == TokenType.ANDEQ)
      {
        if (nextFilteredChild2.type == TokenType.ANDEQ)
        {
          if (nextFilteredChild2 == child)
            return (short) 24;
          nextFilteredChild2 = this.GetNextFilteredChild(nextFilteredChild2);
          if (nextFilteredChild2 == null)
            return (short) 0;
        }
        else
          return (short) 0;
      }
      else if (nextFilteredChild2.type == TokenType.LTLTEQ)
      {
        if (nextFilteredChild2.type == TokenType.LTLTEQ)
        {
          if (nextFilteredChild2 == child)
            return (short) 24;
          nextFilteredChild2 = this.GetNextFilteredChild(nextFilteredChild2);
          if (nextFilteredChild2 == null)
            return (short) 0;
        }
        else
          return (short) 0;
      }
      else if (nextFilteredChild2.type == TokenType.GTGTEQ)
      {
        if (nextFilteredChild2.type == TokenType.GTGTEQ)
        {
          if (nextFilteredChild2 == child)
            return (short) 24;
          nextFilteredChild2 = this.GetNextFilteredChild(nextFilteredChild2);
          if (nextFilteredChild2 == null)
            return (short) 0;
        }
        else
          return (short) 0;
      }
      else
        return (short) 0;
      // The third filtered child gets role 25 only if it is one of the listed expression kinds,
      // the same set SetRValue accepts as an existing right value. Example: for children a, +=, b
      // with b a REFERENCE_EXPRESSION, querying b gives 25. A third child of a kind not listed
      // here gets 0.
      if (nextFilteredChild2.type == ElementType.ADDITIVE_EXPRESSION || nextFilteredChild2.type == ElementType.ADDRESS_OF_EXPRESSION || (nextFilteredChild2.type == ElementType.ARRAY_CREATION_EXPRESSION || nextFilteredChild2.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION) || (nextFilteredChild2.type == ElementType.CAST_EXPRESSION || nextFilteredChild2.type == ElementType.CONCATENATION_EXPRESSION || (nextFilteredChild2.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || nextFilteredChild2.type == ElementType.EXPONENTIATION_EXPRESSION)) || (nextFilteredChild2.type == ElementType.GET_TYPE_EXPRESSION || nextFilteredChild2.type == ElementType.INDEX_EXPRESSION || (nextFilteredChild2.type == ElementType.INSTANCE_EXPRESSION || nextFilteredChild2.type == ElementType.INTEGER_DIVISION_EXPRESSION) || (nextFilteredChild2.type == ElementType.IS_EXPRESSION || nextFilteredChild2.type == ElementType.IS_NOT_EXPRESSION || (nextFilteredChild2.type == ElementType.LIKE_EXPRESSION || nextFilteredChild2.type == ElementType.LITERAL_EXPRESSION))) || (nextFilteredChild2.type == ElementType.LOGICAL_AND_EXPRESSION || nextFilteredChild2.type == ElementType.LOGICAL_NOT_EXPRESSION || (nextFilteredChild2.type == ElementType.LOGICAL_OR_EXPRESSION || nextFilteredChild2.type == ElementType.LOGICAL_XOR_EXPRESSION) || (nextFilteredChild2.type == ElementType.MODULUS_EXPRESSION || nextFilteredChild2.type == ElementType.MULTIPLICATIVE_EXPRESSION || (nextFilteredChild2.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || nextFilteredChild2.type == ElementType.OBJECT_CREATION_EXPRESSION)) || (nextFilteredChild2.type == ElementType.PARENTHESIZED_EXPRESSION || nextFilteredChild2.type == ElementType.REFERENCE_EXPRESSION || (nextFilteredChild2.type == ElementType.RELATIONAL_EXPRESSION || nextFilteredChild2.type == ElementType.SHIFT_EXPRESSION)) || (nextFilteredChild2.type == ElementType.TYPE_OF_IS_EXPRESSION || nextFilteredChild2.type == ElementType.UNARY_NEGATION_EXPRESSION)))
      {
        if (nextFilteredChild2 == child)
          return (short) 25;
        // Children after the right value are not classified. The walk steps past the third child
        // and then reaches the final return, so any fourth or later filtered child gets role 0.
        nextFilteredChild2 = this.GetNextFilteredChild(nextFilteredChild2);
        if (nextFilteredChild2 == null)
          return (short) 0;
      }
      else
        return (short) 0;
      return (short) 0;
    }

    /// <summary>
    /// Left value looked up by role 23. The cast is direct, so a child found under that role that
    /// does not implement IPrimaryExpression raises InvalidCastException instead of yielding null.
    /// </summary>
    public IPrimaryExpression LValue
    {
      get
      {
        return (IPrimaryExpression) this.FindChildByRole((short) 23);
      }
    }

    /// <summary>
    /// Same role-23 lookup as LValue, typed as the node-level interface; the same cast rule
    /// applies.
    /// </summary>
    public IPrimaryExpressionNode LValueNode
    {
      get
      {
        return (IPrimaryExpressionNode) this.FindChildByRole((short) 23);
      }
    }

    /// <summary>
    /// Operator token looked up by role 24, for example the EQ token of a plain assignment or the
    /// PLUSEQ token of a compound one.
    /// </summary>
    public JetBrains.MelbeTra.Psi.ITokenNode OpSign
    {
      get
      {
        return (JetBrains.MelbeTra.Psi.ITokenNode) this.FindChildByRole((short) 24);
      }
    }

    /// <summary>
    /// Right value looked up by role 25. The direct cast throws if the found child does not
    /// implement IExpression.
    /// </summary>
    public IExpression RValue
    {
      get
      {
        return (IExpression) this.FindChildByRole((short) 25);
      }
    }

    /// <summary>
    /// Node-level twin of RValue, reading the same role number.
    /// </summary>
    public IExpressionNode RValueNode
    {
      get
      {
        return (IExpressionNode) this.FindChildByRole((short) 25);
      }
    }

    /// <summary>
    /// Replaces, removes or inserts the left value, looking only at the first filtered child. A
    /// null param deletes an existing primary-expression first child and returns null. Otherwise
    /// the method returns the node produced by the tree-modification helper rather than param.
    /// </summary>
    public virtual IPrimaryExpression SetLValue(IPrimaryExpression param)
    {
      // The whole read-then-modify sequence runs inside the write-lock cookie, created from
      // whether this element is physical. The using block disposes the cookie on every early
      // return as well as at the end.
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
      {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement nextFilteredChild = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) null;
        nextFilteredChild = this.GetNextFilteredChild((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) null);
        // Empty statement: there is nothing to replace, so a non-null param is added with a null
        // anchor, and a null param leaves the tree unchanged.
        if (nextFilteredChild == null)
        {
          if (param == null)
            return (IPrimaryExpression) null;
          JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter((JetBrains.MelbeTra.Psi.ITreeNode) this, (JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild, (JetBrains.MelbeTra.Psi.ITreeNode) param);
          return (IPrimaryExpression) treeElement;
        }
        // A first child of one of these primary-expression kinds is treated as the existing left
        // value. This set is narrower than the right-hand set; operator forms such as
        // ADDITIVE_EXPRESSION are not left values here and fall to the insert path below.
        if (nextFilteredChild.type == ElementType.OBJECT_CREATION_EXPRESSION || nextFilteredChild.type == ElementType.REFERENCE_EXPRESSION || (nextFilteredChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || nextFilteredChild.type == ElementType.CAST_EXPRESSION) || (nextFilteredChild.type == ElementType.INDEX_EXPRESSION || nextFilteredChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || (nextFilteredChild.type == ElementType.GET_TYPE_EXPRESSION || nextFilteredChild.type == ElementType.PARENTHESIZED_EXPRESSION)) || (nextFilteredChild.type == ElementType.INSTANCE_EXPRESSION || nextFilteredChild.type == ElementType.ARRAY_CREATION_EXPRESSION || (nextFilteredChild.type == ElementType.LITERAL_EXPRESSION || nextFilteredChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) || nextFilteredChild.type == ElementType.ADDRESS_OF_EXPRESSION))
        {
          if (param != null)
          {
            JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild((JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild, (JetBrains.MelbeTra.Psi.ITreeNode) param);
            return (IPrimaryExpression) treeElement;
          }
          // Passing null removes the left value, leaving the operator and the right side in place.
          JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild((JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild);
          return (IPrimaryExpression) null;
        }
        // The first child is of some other kind, for example the operator token when the left side
        // is absent. A null param then changes nothing.
        if (param == null)
          return (IPrimaryExpression) null;
        // Inserts the new left value in front of that child, so children =, x become a, =, x when
        // param is a.
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement1 = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore((JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild, (JetBrains.MelbeTra.Psi.ITreeNode) param);
        return (IPrimaryExpression) treeElement1;
      }
    }

    /// <summary>
    /// Node-typed twin of SetLValue with the same control flow; keep the two in step when changing
    /// either one.
    /// </summary>
    public virtual IPrimaryExpressionNode SetLValueNode(IPrimaryExpressionNode param)
    {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
      {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement nextFilteredChild = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) null;
        nextFilteredChild = this.GetNextFilteredChild((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) null);
        if (nextFilteredChild == null)
        {
          if (param == null)
            return (IPrimaryExpressionNode) null;
          JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter((JetBrains.MelbeTra.Psi.ITreeNode) this, (JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild, (JetBrains.MelbeTra.Psi.ITreeNode) param);
          return (IPrimaryExpressionNode) treeElement;
        }
        if (nextFilteredChild.type == ElementType.OBJECT_CREATION_EXPRESSION || nextFilteredChild.type == ElementType.REFERENCE_EXPRESSION || (nextFilteredChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || nextFilteredChild.type == ElementType.CAST_EXPRESSION) || (nextFilteredChild.type == ElementType.INDEX_EXPRESSION || nextFilteredChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || (nextFilteredChild.type == ElementType.GET_TYPE_EXPRESSION || nextFilteredChild.type == ElementType.PARENTHESIZED_EXPRESSION)) || (nextFilteredChild.type == ElementType.INSTANCE_EXPRESSION || nextFilteredChild.type == ElementType.ARRAY_CREATION_EXPRESSION || (nextFilteredChild.type == ElementType.LITERAL_EXPRESSION || nextFilteredChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) || nextFilteredChild.type == ElementType.ADDRESS_OF_EXPRESSION))
        {
          if (param != null)
          {
            JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild((JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild, (JetBrains.MelbeTra.Psi.ITreeNode) param);
            return (IPrimaryExpressionNode) treeElement;
          }
          JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild((JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild);
          return (IPrimaryExpressionNode) null;
        }
        if (param == null)
          return (IPrimaryExpressionNode) null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement1 = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore((JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild, (JetBrains.MelbeTra.Psi.ITreeNode) param);
        return (IPrimaryExpressionNode) treeElement1;
      }
    }

    /// <summary>
    /// Sets, removes or inserts the right value, but only after confirming the layout: a
    /// primary-expression first child followed by an operator token. If either is missing, it
    /// returns null without changing the tree, even for a non-null param. Example: for a, +=, b,
    /// SetRValue(c) replaces b and yields a, +=, c. For a, = with no right side, it appends c after
    /// the operator.
    /// </summary>
    public virtual IExpression SetRValue(IExpression param)
    {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
      {
        // result is never assigned, so every layout-check exit below returns null.
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement first = this.GetNextFilteredChild((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) null);
        IExpression result = (IExpression) null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement;
        if (first == null)
          return result;
        // Uses the same primary-expression set as SetLValue; any other kind of first child stops
        // the edit before the tree is touched.
        if (first.type == ElementType.OBJECT_CREATION_EXPRESSION || first.type == ElementType.REFERENCE_EXPRESSION || (first.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || first.type == ElementType.CAST_EXPRESSION) || (first.type == ElementType.INDEX_EXPRESSION || first.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || (first.type == ElementType.GET_TYPE_EXPRESSION || first.type == ElementType.PARENTHESIZED_EXPRESSION)) || (first.type == ElementType.INSTANCE_EXPRESSION || first.type == ElementType.ARRAY_CREATION_EXPRESSION || (first.type == ElementType.LITERAL_EXPRESSION || first.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) || first.type == ElementType.ADDRESS_OF_EXPRESSION))
          treeElement = first;
        else
          return result;
        // The child after the left value must be an operator token. treeElement then advances to
        // that token, so the right value is located relative to the operator and not the left
        // side.
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement nextFilteredChild1 = this.GetNextFilteredChild(treeElement);
        if (nextFilteredChild1 == null)
          return result;
        // Each branch below re-reads the child after the left value, confirms that it is the
        // operator token of that branch and makes it the anchor for the right-hand edit.
        if (nextFilteredChild1.type == TokenType.EQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.EQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.XOREQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.XOREQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.ASTERISKEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.ASTERISKEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.DIVEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.DIVEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.BACKSLASHEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.BACKSLASHEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.PLUSEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.PLUSEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.MINUSEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.MINUSEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.ANDEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.ANDEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.LTLTEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.LTLTEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else
        {
          // Any child other than the ten operator tokens ends the edit with null and leaves the
          // tree as it is.
          if (nextFilteredChild1.type == TokenType.GTGTEQ)
          {
            if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
              return result;
            if (nextFilteredChild1.type == TokenType.GTGTEQ)
              treeElement = nextFilteredChild1;
            else
              return result;
          }
          else
            return (IExpression) null;
        }
        // Looks past the operator. If nothing follows, the right value is absent: a non-null param
        // is added after the operator token, and a null param leaves the statement as it is.
        if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
        {
          if (param == null)
            return (IExpression) null;
          JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement1 = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter((JetBrains.MelbeTra.Psi.ITreeNode) this, (JetBrains.MelbeTra.Psi.ITreeNode) treeElement, (JetBrains.MelbeTra.Psi.ITreeNode) param);
          return (IExpression) treeElement1;
        }
        // Accepts the same expression kinds that GetChildRole gives role 25, so the child replaced
        // or deleted here is the one that role would identify.
        if (nextFilteredChild1.type == ElementType.OBJECT_CREATION_EXPRESSION || nextFilteredChild1.type == ElementType.LOGICAL_XOR_EXPRESSION || (nextFilteredChild1.type == ElementType.UNARY_NEGATION_EXPRESSION || nextFilteredChild1.type == ElementType.INDEX_EXPRESSION) || (nextFilteredChild1.type == ElementType.CONCATENATION_EXPRESSION || nextFilteredChild1.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || (nextFilteredChild1.type == ElementType.IS_EXPRESSION || nextFilteredChild1.type == ElementType.INTEGER_DIVISION_EXPRESSION)) || (nextFilteredChild1.type == ElementType.PARENTHESIZED_EXPRESSION || nextFilteredChild1.type == ElementType.MODULUS_EXPRESSION || (nextFilteredChild1.type == ElementType.LOGICAL_OR_EXPRESSION || nextFilteredChild1.type == ElementType.IS_NOT_EXPRESSION) || (nextFilteredChild1.type == ElementType.ADDRESS_OF_EXPRESSION || nextFilteredChild1.type == ElementType.RELATIONAL_EXPRESSION || (nextFilteredChild1.type == ElementType.MULTIPLICATIVE_EXPRESSION || nextFilteredChild1.type == ElementType.EXPONENTIATION_EXPRESSION) || (nextFilteredChild1.type == ElementType.LOGICAL_NOT_EXPRESSION || nextFilteredChild1.type == ElementType.REFERENCE_EXPRESSION || nextFilteredChild1.type == ElementType.TYPE_OF_IS_EXPRESSION)) || (nextFilteredChild1.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || nextFilteredChild1.type == ElementType.CAST_EXPRESSION || nextFilteredChild1.type == ElementType.LOGICAL_AND_EXPRESSION || (nextFilteredChild1.type == ElementType.GET_TYPE_EXPRESSION || nextFilteredChild1.type == ElementType.SHIFT_EXPRESSION) || (nextFilteredChild1.type == ElementType.INSTANCE_EXPRESSION || nextFilteredChild1.type == ElementType.ARRAY_CREATION_EXPRESSION || nextFilteredChild1.type == ElementType.LITERAL_EXPRESSION || nextFilteredChild1.type == ElementType.ADDITIVE_EXPRESSION || (nextFilteredChild1.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || nextFilteredChild1.type == ElementType.LIKE_EXPRESSION)))))
        {
          if (param != null)
          {
            JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement1 = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild((JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild1, (JetBrains.MelbeTra.Psi.ITreeNode) param);
            return (IExpression) treeElement1;
          }
          // A null param removes the right value, leaving the left side and the operator.
          JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild((JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild1);
          return (IExpression) null;
        }
        // Something not on the list follows the operator. A null param does nothing; otherwise the
        // new expression is inserted before that child, which stays after the new right value.
        if (param == null)
          return (IExpression) null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement2 = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore((JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild1, (JetBrains.MelbeTra.Psi.ITreeNode) param);
        return (IExpression) treeElement2;
      }
    }

    /// <summary>
    /// Node-typed twin of SetRValue with the same layout checks and edits; changes to either should
    /// be mirrored in the other.
    /// </summary>
    public virtual IExpressionNode SetRValueNode(IExpressionNode param)
    {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(this.IsPhysical()))
      {
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement first = this.GetNextFilteredChild((JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) null);
        IExpressionNode result = (IExpressionNode) null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement;
        if (first == null)
          return result;
        if (first.type == ElementType.OBJECT_CREATION_EXPRESSION || first.type == ElementType.REFERENCE_EXPRESSION || (first.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || first.type == ElementType.CAST_EXPRESSION) || (first.type == ElementType.INDEX_EXPRESSION || first.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || (first.type == ElementType.GET_TYPE_EXPRESSION || first.type == ElementType.PARENTHESIZED_EXPRESSION)) || (first.type == ElementType.INSTANCE_EXPRESSION || first.type == ElementType.ARRAY_CREATION_EXPRESSION || (first.type == ElementType.LITERAL_EXPRESSION || first.type == ElementType.NAMESPACE_PREFIX_EXPRESSION) || first.type == ElementType.ADDRESS_OF_EXPRESSION))
          treeElement = first;
        else
          return result;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement nextFilteredChild1 = this.GetNextFilteredChild(treeElement);
        if (nextFilteredChild1 == null)
          return result;
        if (nextFilteredChild1.type == TokenType.EQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.EQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.XOREQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.XOREQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.ASTERISKEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.ASTERISKEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.DIVEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.DIVEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.BACKSLASHEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.BACKSLASHEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.PLUSEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.PLUSEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.MINUSEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.MINUSEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.ANDEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.ANDEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else if (nextFilteredChild1.type == TokenType.LTLTEQ)
        {
          if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
            return result;
          if (nextFilteredChild1.type == TokenType.LTLTEQ)
            treeElement = nextFilteredChild1;
          else
            return result;
        }
        else
        {
          if (nextFilteredChild1.type == TokenType.GTGTEQ)
          {
            if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
              return result;
            if (nextFilteredChild1.type == TokenType.GTGTEQ)
              treeElement = nextFilteredChild1;
            else
              return result;
          }
          else
            return (IExpressionNode) null;
        }
        // The same three outcomes as in SetRValue: add after the operator when nothing follows it,
        // replace or delete a recognized expression, or insert before an unrecognized child.
        if ((nextFilteredChild1 = this.GetNextFilteredChild(treeElement)) == null)
        {
          if (param == null)
            return (IExpressionNode) null;
          JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement1 = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildAfter((JetBrains.MelbeTra.Psi.ITreeNode) this, (JetBrains.MelbeTra.Psi.ITreeNode) treeElement, (JetBrains.MelbeTra.Psi.ITreeNode) param);
          return (IExpressionNode) treeElement1;
        }
        if (nextFilteredChild1.type == ElementType.OBJECT_CREATION_EXPRESSION || nextFilteredChild1.type == ElementType.LOGICAL_XOR_EXPRESSION || (nextFilteredChild1.type == ElementType.UNARY_NEGATION_EXPRESSION || nextFilteredChild1.type == ElementType.INDEX_EXPRESSION) || (nextFilteredChild1.type == ElementType.CONCATENATION_EXPRESSION || nextFilteredChild1.type == ElementType.DICTIONARY_ACCESS_EXPRESSION || (nextFilteredChild1.type == ElementType.IS_EXPRESSION || nextFilteredChild1.type == ElementType.INTEGER_DIVISION_EXPRESSION)) || (nextFilteredChild1.type == ElementType.PARENTHESIZED_EXPRESSION || nextFilteredChild1.type == ElementType.MODULUS_EXPRESSION || (nextFilteredChild1.type == ElementType.LOGICAL_OR_EXPRESSION || nextFilteredChild1.type == ElementType.IS_NOT_EXPRESSION) || (nextFilteredChild1.type == ElementType.ADDRESS_OF_EXPRESSION || nextFilteredChild1.type == ElementType.RELATIONAL_EXPRESSION || (nextFilteredChild1.type == ElementType.MULTIPLICATIVE_EXPRESSION || nextFilteredChild1.type == ElementType.EXPONENTIATION_EXPRESSION) || (nextFilteredChild1.type == ElementType.LOGICAL_NOT_EXPRESSION || nextFilteredChild1.type == ElementType.REFERENCE_EXPRESSION || nextFilteredChild1.type == ElementType.TYPE_OF_IS_EXPRESSION)) || (nextFilteredChild1.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION || nextFilteredChild1.type == ElementType.CAST_EXPRESSION || nextFilteredChild1.type == ElementType.LOGICAL_AND_EXPRESSION || (nextFilteredChild1.type == ElementType.GET_TYPE_EXPRESSION || nextFilteredChild1.type == ElementType.SHIFT_EXPRESSION) || (nextFilteredChild1.type == ElementType.INSTANCE_EXPRESSION || nextFilteredChild1.type == ElementType.ARRAY_CREATION_EXPRESSION || nextFilteredChild1.type == ElementType.LITERAL_EXPRESSION || nextFilteredChild1.type == ElementType.ADDITIVE_EXPRESSION || (nextFilteredChild1.type == ElementType.NAMESPACE_PREFIX_EXPRESSION || nextFilteredChild1.type == ElementType.LIKE_EXPRESSION)))))
        {
          if (param != null)
          {
            JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement1 = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.ReplaceChild((JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild1, (JetBrains.MelbeTra.Psi.ITreeNode) param);
            return (IExpressionNode) treeElement1;
          }
          JetBrains.MelbeTra.Psi.Impl.ModifyUtil.DeleteChild((JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild1);
          return (IExpressionNode) null;
        }
        if (param == null)
          return (IExpressionNode) null;
        JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement treeElement2 = (JetBrains.MelbeTra.Psi.Impl.Tree.TreeElement) JetBrains.MelbeTra.Psi.Impl.ModifyUtil.AddChildBefore((JetBrains.MelbeTra.Psi.ITreeNode) nextFilteredChild1, (JetBrains.MelbeTra.Psi.ITreeNode) param);
        return (IExpressionNode) treeElement2;
      }
    }

    /// <summary>
    /// Returns the same fixed text for every instance, regardless of the statement's children.
    /// </summary>
    public override string ToString()
    {
      return "IAssignmentStatement";
    }
  }
}
