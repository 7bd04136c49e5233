/*
 * Represents a VB Error statement as a composite tree node: a leading Error keyword token,
 * optionally followed by one expression. GetChildRole gives the keyword the ERROR_KEYWORD role,
 * gives any child whose type is in CHILD_ROLE_0 the NEXT_EXPR role, and gives everything else 0;
 * the read-only properties fetch children by those roles. The two setters edit the slot after the
 * keyword in place under a write lock, replacing, deleting or inserting the expression there. The
 * Accept overloads dispatch to the Error-statement callbacks of both visitor kinds.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class ErrorStatementStub : VBCompositeElement, IErrorStatementNode, IErrorStatement
  {
    /// <summary>
    /// Role numbers returned by GetChildRole and passed to FindChildByRole; a child that matches
    /// neither role gets 0.
    /// </summary>
    public const short ERROR_KEYWORD = 101;
    public const short NEXT_EXPR = 102;

    /// <summary>
    /// Tags the node with ElementType.ERROR_STATEMENT; the setters assume its children come in
    /// keyword-then-expression order.
    /// </summary>
    internal ErrorStatementStub()
      : base(ElementType.ERROR_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitErrorStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitErrorStatementNode(this);
    }

    /// <summary>
    /// The keyword test comes first, and every other child is checked against CHILD_ROLE_0. Only
    /// the expression kinds listed there get NEXT_EXPR; any other child gets 0 and is not found by
    /// the expression properties.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.ERROR_KEYWORD)
        return ERROR_KEYWORD;
      if (CHILD_ROLE_0[child.type])
        return NEXT_EXPR;
      return 0;
    }

    public ITokenNode ErrorKeyword
    {
      get { return (ITokenNode) FindChildByRole(ERROR_KEYWORD); }
    }

    public IExpression NextExpression
    {
      get { return (IExpression) FindChildByRole(NEXT_EXPR); }
    }

    /// <summary>
    /// Looks up the same child as NextExpression, but casts it to the node interface instead of the
    /// PSI interface.
    /// </summary>
    public IExpressionNode NextExpressionNode
    {
      get { return (IExpressionNode) FindChildByRole(NEXT_EXPR); }
    }

    /// <summary>
    /// Sets, replaces or removes the expression after the Error keyword, then returns the node now
    /// in the tree, or null if nothing was placed. If the first filtered child is not the Error
    /// keyword, the tree is left unchanged and null is returned, whatever param is.
    /// </summary>
    public virtual IExpression SetNextExpression(IExpression param)
    {
      // The using block disposes the write-lock scope on every return path, including the early
      // ones.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement oldToken = null;
        var firstChild = GetNextFilteredChild(null);
        var returnNode = default(TreeElement);
        // Both calls pass null, so firstChild ends up as the first filtered child; oldToken marks
        // the position after which the next search starts.
        firstChild = GetNextFilteredChild(oldToken);
        if (firstChild == null)
          return (IExpression) returnNode;

        if (firstChild.type == TokenType.ERROR_KEYWORD)
          oldToken = firstChild;
        else
          return (IExpression) returnNode;

        // Looks one step past the keyword, which is the only slot the expression may occupy.
        firstChild = GetNextFilteredChild(oldToken);
        if (firstChild == null)
        {
          // No child follows the keyword. A null param has nothing to remove, so null is returned;
          // otherwise param is appended right after the keyword.
          if (param == null)
            return null;
          returnNode = oldToken =
            (TreeElement) ModificationUtil.AddChildAfter(this, oldToken, (ITreeNode) param);
        }
        else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                 firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
                 firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION ||
                 firstChild.type == ElementType.INDEX_EXPRESSION ||
                 firstChild.type == ElementType.CONCATENATION_EXPRESSION ||
                 firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                 firstChild.type == ElementType.IS_EXPRESSION ||
                 firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
                 firstChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
                 firstChild.type == ElementType.MODULUS_EXPRESSION ||
                 firstChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
                 firstChild.type == ElementType.IS_NOT_EXPRESSION ||
                 firstChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
                 firstChild.type == ElementType.RELATIONAL_EXPRESSION ||
                 firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
                 firstChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
                 firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
                 firstChild.type == ElementType.REFERENCE_EXPRESSION ||
                 firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
                 firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                 firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
                 firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION ||
                 firstChild.type == ElementType.INSTANCE_EXPRESSION ||
                 firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                 firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION ||
                 firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                 firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          // The type list above holds the same 30 expression kinds as CHILD_ROLE_0, so the child
          // handled here is exactly the one NextExpression reports. If the two lists diverge, a
          // child with role NEXT_EXPR could fall to the insert branch, leaving two expressions
          // side by side.
          if (param != null)
          {
            // returnNode is taken from the result of ReplaceChild, not from param.
            returnNode = oldToken =
              (TreeElement) ModificationUtil.ReplaceChild(firstChild, (ITreeNode) param);
          }
          else
          {
            // A null param removes the existing expression. returnNode stays at its default, so
            // the method returns null after the deletion.
            oldToken = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          // Some other node follows the keyword. A null param leaves it untouched and returns
          // null; otherwise param is inserted before that node, so it lands directly after the
          // keyword.
          if (param == null)
            return null;
          returnNode = (TreeElement) ModificationUtil.AddChildBefore(firstChild, (ITreeNode) param);
          oldToken = firstChild;
        }

        // Reached after an add, a replace or a delete; only the delete path leaves returnNode
        // null.
        return (IExpression) returnNode;
      }
    }

    /// <summary>
    /// Twin of SetNextExpression that takes and returns the node interface; its tree edits and
    /// return cases match SetNextExpression step for step.
    /// </summary>
    public virtual IExpressionNode SetNextExpressionNode(IExpressionNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement oldToken = null;
        var firstChild = GetNextFilteredChild(null);
        var returnNode = default(TreeElement);
        firstChild = GetNextFilteredChild(oldToken);
        if (firstChild == null)
          return (IExpressionNode) returnNode;

        if (firstChild.type == TokenType.ERROR_KEYWORD)
          oldToken = firstChild;
        else
          return (IExpressionNode) returnNode;

        firstChild = GetNextFilteredChild(oldToken);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          returnNode = oldToken =
            (TreeElement) ModificationUtil.AddChildAfter(this, oldToken, param);
        }
        else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                 firstChild.type == ElementType.LOGICAL_XOR_EXPRESSION ||
                 firstChild.type == ElementType.UNARY_NEGATION_EXPRESSION ||
                 firstChild.type == ElementType.INDEX_EXPRESSION ||
                 firstChild.type == ElementType.CONCATENATION_EXPRESSION ||
                 firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                 firstChild.type == ElementType.IS_EXPRESSION ||
                 firstChild.type == ElementType.INTEGER_DIVISION_EXPRESSION ||
                 firstChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
                 firstChild.type == ElementType.MODULUS_EXPRESSION ||
                 firstChild.type == ElementType.LOGICAL_OR_EXPRESSION ||
                 firstChild.type == ElementType.IS_NOT_EXPRESSION ||
                 firstChild.type == ElementType.ADDRESS_OF_EXPRESSION ||
                 firstChild.type == ElementType.RELATIONAL_EXPRESSION ||
                 firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION ||
                 firstChild.type == ElementType.EXPONENTIATION_EXPRESSION ||
                 firstChild.type == ElementType.LOGICAL_NOT_EXPRESSION ||
                 firstChild.type == ElementType.REFERENCE_EXPRESSION ||
                 firstChild.type == ElementType.TYPE_OF_IS_EXPRESSION ||
                 firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                 firstChild.type == ElementType.CAST_EXPRESSION || firstChild.type == ElementType.LOGICAL_AND_EXPRESSION ||
                 firstChild.type == ElementType.GET_TYPE_EXPRESSION || firstChild.type == ElementType.SHIFT_EXPRESSION ||
                 firstChild.type == ElementType.INSTANCE_EXPRESSION ||
                 firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                 firstChild.type == ElementType.LITERAL_EXPRESSION || firstChild.type == ElementType.ADDITIVE_EXPRESSION ||
                 firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                 firstChild.type == ElementType.LIKE_EXPRESSION)
        {
          if (param != null)
          {
            returnNode = oldToken =
              (TreeElement) ModificationUtil.ReplaceChild(firstChild, param);
          }
          else
          {
            oldToken = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          if (param == null)
            return null;
          returnNode = (TreeElement) ModificationUtil.AddChildBefore(firstChild, param);
          oldToken = firstChild;
        }

        return (IExpressionNode) returnNode;
      }
    }

    /// <summary>
    /// Returns the interface name rather than the node's text, so debug output shows only the node
    /// kind.
    /// </summary>
    public override string ToString()
    {
      return "IErrorStatement";
    }

    /// <summary>
    /// The 30 expression element types that GetChildRole maps to NEXT_EXPR. The NodeTypeSet indexer
    /// answers whether a given node type is included.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(new NodeType[] {ElementType.ADDITIVE_EXPRESSION,
      ElementType.ADDRESS_OF_EXPRESSION, ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION
      , ElementType.CAST_EXPRESSION, ElementType.CONCATENATION_EXPRESSION, ElementType.DICTIONARY_ACCESS_EXPRESSION,
      ElementType.EXPONENTIATION_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION,
      ElementType.INSTANCE_EXPRESSION, ElementType.INTEGER_DIVISION_EXPRESSION, ElementType.IS_EXPRESSION,
      ElementType.IS_NOT_EXPRESSION, ElementType.LIKE_EXPRESSION, ElementType.LITERAL_EXPRESSION,
      ElementType.LOGICAL_AND_EXPRESSION, ElementType.LOGICAL_NOT_EXPRESSION, ElementType.LOGICAL_OR_EXPRESSION,
      ElementType.LOGICAL_XOR_EXPRESSION, ElementType.MODULUS_EXPRESSION, ElementType.MULTIPLICATIVE_EXPRESSION,
      ElementType.NAMESPACE_PREFIX_EXPRESSION, ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION
      , ElementType.REFERENCE_EXPRESSION, ElementType.RELATIONAL_EXPRESSION, ElementType.SHIFT_EXPRESSION,
      ElementType.TYPE_OF_IS_EXPRESSION, ElementType.UNARY_NEGATION_EXPRESSION});
  }
}
