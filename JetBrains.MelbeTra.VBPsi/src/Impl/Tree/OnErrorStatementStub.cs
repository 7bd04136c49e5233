/*
 * Represents a VB On Error statement as a composite tree node whose children carry numeric roles.
 * GetChildRole maps each child's node type to one of the role constants. The read-only properties
 * fetch children back through FindChildByRole, using literal numbers equal to those constants, so
 * a constant and its literal uses must change together. SetGotoExpression and
 * SetGotoExpressionNode edit the tree under a write lock. They walk the filtered children
 * expecting On, Error and GoTo in that order, and then insert, replace or delete the target
 * expression after GoTo. If the walk does not find that order, neither setter changes the tree,
 * and both return null.
 */
#pragma warning disable 108

using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi;

  /// <remarks>
  /// VbParser.g:4425:1: on_error_statement : 'On Error' ( 'GoTo' ( '-' '1' | '0' | expression ) | 'Resume' 'Next' ) ;
  /// </remarks>
  internal class OnErrorStatementStub : VBCompositeElement, IOnErrorStatementNode, IOnErrorStatement
  {
    /// <summary>
    /// Role numbers given to children by GetChildRole, which returns 0 for any child that matches
    /// none of them; GOTO_EXPR covers every expression type listed in CHILD_ROLE_0.
    /// </summary>
    public const short ON_KEYWORD = 101;
    public const short ERROR_KEYWORD = 102;
    public const short GOTO_KEYWORD = 103;
    public const short GOTO_EXPR = 104;
    public const short RESUME_KEYWORD = 105;
    public const short NEXT_KEYWORD = 106;

    /// <summary>
    /// The node is created with the ON_ERROR_STATEMENT element type, and the constructor is
    /// internal, so instances are built only within this assembly.
    /// </summary>
    internal OnErrorStatementStub() : base(ElementType.ON_ERROR_STATEMENT)
    {
    }

    /// <summary>
    /// Double dispatch: element visitors get VisitOnErrorStatement, and tree-node visitors get
    /// VisitOnErrorStatementNode in the overload below.
    /// </summary>
    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitOnErrorStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitOnErrorStatementNode(this);
    }

    /// <summary>
    /// Classifies a child by its node type. The On, Error, Next and Resume keyword tokens are
    /// tested first, then membership in CHILD_ROLE_0 gives the GoTo target role, then the GoTo
    /// keyword. For example, a LITERAL_EXPRESSION child gets 104 and the Error keyword gets 102.
    /// Any other child gets 0 and cannot be found by role.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      NodeType t4;
      t4 = child.type;

      if (t4 == TokenType.ON_KEYWORD)
      {
        return ON_KEYWORD;
      }

      NodeType t5;
      t5 = child.type;

      if (t5 == TokenType.ERROR_KEYWORD)
      {
        return ERROR_KEYWORD;
      }

      NodeType t6;
      t6 = child.type;

      if (t6 == TokenType.NEXT_KEYWORD)
      {
        return NEXT_KEYWORD;
      }

      NodeType t7;
      t7 = child.type;

      if (t7 == TokenType.RESUME_KEYWORD)
      {
        return RESUME_KEYWORD;
      }

      // Any of the expression types in the set counts as the GoTo target, so GotoExpression finds
      // it whatever kind of expression it is; the literal 104 equals GOTO_EXPR.
      if (CHILD_ROLE_0[child.type])
      {
        return 104;
      }

      NodeType t8;
      t8 = child.type;

      if (t8 == TokenType.GOTO_KEYWORD)
      {
        return GOTO_KEYWORD;
      }
      return 0;
    }

    #region Data
    public JetBrains.MelbeTra.Psi.ITokenNode ErrorKeyword
    {
      get
      {
        // Role 102 is ERROR_KEYWORD, and the cast assumes the child holding that role is a token
        // node, as GetChildRole only gives 102 to the Error keyword token.
        return (ITokenNode)FindChildByRole(102);
      }
    }
    public IExpression GotoExpression
    {
      get
      {
        // GotoExpression and GotoExpressionNode read the same role-104 child and differ only in
        // the interface they cast it to; in the Resume Next form no child carries that role.
        return (IExpression)FindChildByRole(104);
      }
    }
    public IExpressionNode GotoExpressionNode
    {
      get
      {
        return (IExpressionNode)FindChildByRole(104);
      }
    }
    public JetBrains.MelbeTra.Psi.ITokenNode GotoKeyword
    {
      get
      {
        return (ITokenNode)FindChildByRole(103);
      }
    }
    public JetBrains.MelbeTra.Psi.ITokenNode NextKeyword
    {
      get
      {
        return (ITokenNode)FindChildByRole(106);
      }
    }
    public JetBrains.MelbeTra.Psi.ITokenNode OnKeyword
    {
      get
      {
        return (ITokenNode)FindChildByRole(101);
      }
    }
    public JetBrains.MelbeTra.Psi.ITokenNode ResumeKeyword
    {
      get
      {
        return (ITokenNode)FindChildByRole(105);
      }
    }
    #endregion

    #region Setters
    /// <summary>
    /// Sets, replaces or removes the expression after GoTo, and a null param removes an existing
    /// target. Returns the node that ModificationUtil gives back for an insertion or replacement.
    /// Returns null after a removal, or when the children are not On, Error, GoTo in order.
    /// </summary>
    public virtual IExpression SetGotoExpression(IExpression param)
    {
      // The whole edit runs inside the cookie from WriteLockCookie.Create, which is given
      // IsPhysical(); the using block disposes it even if a ModificationUtil call throws.
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement firstArg = null;
        TreeElement filteredChild;
        // With firstArg still null the walk starts at the first filtered child; from here on
        // firstArg is the cursor after which the next child is fetched.
        filteredChild = GetNextFilteredChild(firstArg);
        TreeElement next;
        next = null;
        filteredChild = GetNextFilteredChild(firstArg);
        if (filteredChild == null)
        {
          // if role was optional, removal is end
          return null;
        }

        NodeType t3;
        t3 = filteredChild.type;

        // Only a node that starts with On is edited; otherwise the nested checks are skipped and
        // null is returned with the tree untouched.
        if (t3 == TokenType.ON_KEYWORD)
        {
          firstArg = filteredChild;
          filteredChild = GetNextFilteredChild(firstArg);
          if (filteredChild == null)
          {
            // if role was optional, removal is end
            return null;
          }

          NodeType t4;
          t4 = filteredChild.type;

          if (t4 == TokenType.ERROR_KEYWORD)
          {
            firstArg = filteredChild;
            filteredChild = GetNextFilteredChild(firstArg);
            if (filteredChild == null)
            {
              // A statement ending at Error has no GoTo to set a target after.
              return null;
            }

            NodeType t5;
            t5 = filteredChild.type;

            // Only the GoTo form has a target; for the Resume Next form this branch is skipped and
            // null is returned without edits.
            if (t5 == TokenType.GOTO_KEYWORD)
            {
              // firstArg is still the Error keyword here, so this fetches the same GoTo child
              // again, the check below passes, and firstArg then moves onto GoTo.
              filteredChild = GetNextFilteredChild(firstArg);
              if (filteredChild == null)
              {
                // if role was optional, removal is end
                return null;
              }

              NodeType t6;
              t6 = filteredChild.type;

              if (t6 == TokenType.GOTO_KEYWORD)
              {
                firstArg = filteredChild;
                filteredChild = GetNextFilteredChild(firstArg);
                // Nothing follows GoTo, so a non-null param is appended after the GoTo keyword,
                // turning On Error GoTo into On Error GoTo followed by param; a null param leaves
                // the node unchanged.
                if (filteredChild == null)
                {
                  // if role was optional, removal is end
                  if (param == null)
                  {
                    return null;
                  }
                  next = firstArg = (TreeElement)ModificationUtil.AddChildAfter(this, firstArg, (JetBrains.MelbeTra.Psi.ITreeNode)param);
                }
                else
                {
                  NodeType t7;
                  t7 = filteredChild.type;

                  // These are the same thirty expression types as CHILD_ROLE_0, so a child
                  // matching here holds role 104; adding an expression type means updating both
                  // lists.
                  if (t7 == ElementType.OBJECT_CREATION_EXPRESSION
                      || t7 == ElementType.LOGICAL_XOR_EXPRESSION
                      || t7 == ElementType.UNARY_NEGATION_EXPRESSION
                      || t7 == ElementType.INDEX_EXPRESSION
                      || t7 == ElementType.CONCATENATION_EXPRESSION
                      || t7 == ElementType.DICTIONARY_ACCESS_EXPRESSION
                      || t7 == ElementType.IS_EXPRESSION
                      || t7 == ElementType.INTEGER_DIVISION_EXPRESSION
                      || t7 == ElementType.PARENTHESIZED_EXPRESSION
                      || t7 == ElementType.MODULUS_EXPRESSION
                      || t7 == ElementType.LOGICAL_OR_EXPRESSION
                      || t7 == ElementType.IS_NOT_EXPRESSION
                      || t7 == ElementType.ADDRESS_OF_EXPRESSION
                      || t7 == ElementType.RELATIONAL_EXPRESSION
                      || t7 == ElementType.MULTIPLICATIVE_EXPRESSION
                      || t7 == ElementType.EXPONENTIATION_EXPRESSION
                      || t7 == ElementType.LOGICAL_NOT_EXPRESSION
                      || t7 == ElementType.REFERENCE_EXPRESSION
                      || t7 == ElementType.TYPE_OF_IS_EXPRESSION
                      || t7 == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
                      || t7 == ElementType.CAST_EXPRESSION
                      || t7 == ElementType.LOGICAL_AND_EXPRESSION
                      || t7 == ElementType.GET_TYPE_EXPRESSION
                      || t7 == ElementType.SHIFT_EXPRESSION
                      || t7 == ElementType.INSTANCE_EXPRESSION
                      || t7 == ElementType.ARRAY_CREATION_EXPRESSION
                      || t7 == ElementType.LITERAL_EXPRESSION
                      || t7 == ElementType.ADDITIVE_EXPRESSION
                      || t7 == ElementType.NAMESPACE_PREFIX_EXPRESSION
                      || t7 == ElementType.LIKE_EXPRESSION)
                  {
                    // An existing target is replaced by param, or deleted when param is null; in
                    // the delete case next stays null, so the method returns null.
                    if (param != null)
                    {
                      next = firstArg = (TreeElement)ModificationUtil.ReplaceChild(filteredChild, (JetBrains.MelbeTra.Psi.ITreeNode)param);
                    }
                    else
                    {
                      firstArg = GetNextFilteredChild(filteredChild);
                      ModificationUtil.DeleteChild(filteredChild);
                    }
                  }
                  else
                  {
                    // The child after GoTo is not an expression, so a non-null param is inserted
                    // in front of it and that child stays in place, with the cursor left on it.
                    if (param == null)
                    {
                      return null;
                    }
                    next = (TreeElement)ModificationUtil.AddChildBefore(filteredChild, (JetBrains.MelbeTra.Psi.ITreeNode)param);
                    firstArg = filteredChild;
                  }
                }
              }
            }
          }
        }
        // next is null on every path that made no insertion or replacement.
        return (IExpression)next;
      }
    }
    /// <summary>
    /// Performs the same walk and the same edits as SetGotoExpression, but takes and returns the
    /// node interface, so param goes to ModificationUtil without a cast; changes to one setter
    /// belong in the other too.
    /// </summary>
    public virtual IExpressionNode SetGotoExpressionNode(IExpressionNode param)
    {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement firstArg = null;
        TreeElement filteredChild;
        filteredChild = GetNextFilteredChild(firstArg);
        TreeElement next;
        next = null;
        filteredChild = GetNextFilteredChild(firstArg);
        if (filteredChild == null)
        {
          // if role was optional, removal is end
          return null;
        }

        NodeType t5;
        t5 = filteredChild.type;

        if (t5 == TokenType.ON_KEYWORD)
        {
          firstArg = filteredChild;
          filteredChild = GetNextFilteredChild(firstArg);
          if (filteredChild == null)
          {
            // if role was optional, removal is end
            return null;
          }

          NodeType t6;
          t6 = filteredChild.type;

          if (t6 == TokenType.ERROR_KEYWORD)
          {
            firstArg = filteredChild;
            filteredChild = GetNextFilteredChild(firstArg);
            if (filteredChild == null)
            {
              // As in SetGotoExpression, a statement ending at Error is left as it is.
              return null;
            }

            NodeType t7;
            t7 = filteredChild.type;

            if (t7 == TokenType.GOTO_KEYWORD)
            {
              // As in SetGotoExpression, firstArg is still Error, so this re-fetches the GoTo
              // keyword just checked.
              filteredChild = GetNextFilteredChild(firstArg);
              if (filteredChild == null)
              {
                // if role was optional, removal is end
                return null;
              }

              NodeType t8;
              t8 = filteredChild.type;

              if (t8 == TokenType.GOTO_KEYWORD)
              {
                firstArg = filteredChild;
                filteredChild = GetNextFilteredChild(firstArg);
                if (filteredChild == null)
                {
                  // if role was optional, removal is end
                  if (param == null)
                  {
                    return null;
                  }
                  next = firstArg = (TreeElement)ModificationUtil.AddChildAfter(this, firstArg, param);
                }
                else
                {
                  NodeType t9;
                  t9 = filteredChild.type;

                  // The same thirty types as CHILD_ROLE_0; keep all three lists matched.
                  if (t9 == ElementType.OBJECT_CREATION_EXPRESSION
                      || t9 == ElementType.LOGICAL_XOR_EXPRESSION
                      || t9 == ElementType.UNARY_NEGATION_EXPRESSION
                      || t9 == ElementType.INDEX_EXPRESSION
                      || t9 == ElementType.CONCATENATION_EXPRESSION
                      || t9 == ElementType.DICTIONARY_ACCESS_EXPRESSION
                      || t9 == ElementType.IS_EXPRESSION
                      || t9 == ElementType.INTEGER_DIVISION_EXPRESSION
                      || t9 == ElementType.PARENTHESIZED_EXPRESSION
                      || t9 == ElementType.MODULUS_EXPRESSION
                      || t9 == ElementType.LOGICAL_OR_EXPRESSION
                      || t9 == ElementType.IS_NOT_EXPRESSION
                      || t9 == ElementType.ADDRESS_OF_EXPRESSION
                      || t9 == ElementType.RELATIONAL_EXPRESSION
                      || t9 == ElementType.MULTIPLICATIVE_EXPRESSION
                      || t9 == ElementType.EXPONENTIATION_EXPRESSION
                      || t9 == ElementType.LOGICAL_NOT_EXPRESSION
                      || t9 == ElementType.REFERENCE_EXPRESSION
                      || t9 == ElementType.TYPE_OF_IS_EXPRESSION
                      || t9 == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
                      || t9 == ElementType.CAST_EXPRESSION
                      || t9 == ElementType.LOGICAL_AND_EXPRESSION
                      || t9 == ElementType.GET_TYPE_EXPRESSION
                      || t9 == ElementType.SHIFT_EXPRESSION
                      || t9 == ElementType.INSTANCE_EXPRESSION
                      || t9 == ElementType.ARRAY_CREATION_EXPRESSION
                      || t9 == ElementType.LITERAL_EXPRESSION
                      || t9 == ElementType.ADDITIVE_EXPRESSION
                      || t9 == ElementType.NAMESPACE_PREFIX_EXPRESSION
                      || t9 == ElementType.LIKE_EXPRESSION)
                  {
                    if (param != null)
                    {
                      next = firstArg = (TreeElement)ModificationUtil.ReplaceChild(filteredChild, param);
                    }
                    else
                    {
                      firstArg = GetNextFilteredChild(filteredChild);
                      ModificationUtil.DeleteChild(filteredChild);
                    }
                  }
                  else
                  {
                    // The child after GoTo is not an expression, so param goes in front of it and
                    // that child is kept.
                    if (param == null)
                    {
                      return null;
                    }
                    next = (TreeElement)ModificationUtil.AddChildBefore(filteredChild, param);
                    firstArg = filteredChild;
                  }
                }
              }
            }
          }
        }
        return (IExpressionNode)next;
      }
    }
    #endregion

    /// <summary>
    /// Returns the fixed interface name, not the statement's source text.
    /// </summary>
    public override string ToString()
    {
      return "IOnErrorStatement";
    }

    #region Local Fields
    /// <summary>
    /// Expression node types that GetChildRole treats as the GoTo target, role 104; both setters
    /// test the same types with explicit comparisons.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet
      (ElementType.ADDITIVE_EXPRESSION, ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION,
       ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION,
       ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.EXPONENTIATION_EXPRESSION,
       ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION, ElementType.INSTANCE_EXPRESSION,
       ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION, ElementType.IS_NOT_EXPRESSION,
       ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.LOGICAL_AND_EXPRESSION,
       ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION, ElementType.LOGICAL_XOR_EXPRESSION,
       ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION,
       ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION,
       ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION, ElementType.TYPE_OF_IS_EXPRESSION,
       ElementType.UNARY_NEGATION_EXPRESSION);
    #endregion
  }
}
