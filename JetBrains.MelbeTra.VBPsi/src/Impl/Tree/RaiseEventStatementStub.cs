/*
 * Represents a VB RaiseEvent statement as a composite tree node: the RaiseEvent keyword followed
 * by one primary expression. GetChildRole gives the keyword VB_KEYWORD and gives any child whose
 * type is in CHILD_ROLE_0 the EXPR role; the properties read those children back by role.
 * SetExpression and SetExpressionNode edit the slot after the keyword under a write lock,
 * following the same keyword-then-expression steps as the Error statement setters.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class RaiseEventStatementStub : VBCompositeElement, IRaiseEventStatementNode, IRaiseEventStatement
  {
    /// <summary>
    /// The two role values differ, which is all GetChildRole and FindChildByRole need to tell the
    /// keyword from the expression.
    /// </summary>
    public const short VB_KEYWORD = 20;
    public const short EXPR = 102;

    internal RaiseEventStatementStub()
      : base(ElementType.RAISE_EVENT_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitRaiseEventStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitRaiseEventStatementNode(this);
    }

    /// <summary>
    /// Only the 13 primary-expression kinds in CHILD_ROLE_0 get EXPR. A binary expression, such as
    /// an additive one, gets 0, so Expression does not return it.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == TokenType.RAISEEVENT_KEYWORD)
        return VB_KEYWORD;
      if (CHILD_ROLE_0[child.type])
        return EXPR;
      return 0;
    }

    /// <summary>
    /// The child returned here is one whose type is in CHILD_ROLE_0, cast to IPrimaryExpression.
    /// </summary>
    public IPrimaryExpression Expression
    {
      get { return (IPrimaryExpression) FindChildByRole(EXPR); }
    }

    public IPrimaryExpressionNode ExpressionNode
    {
      get { return (IPrimaryExpressionNode) FindChildByRole(EXPR); }
    }

    public ITokenNode RaiseEventKeyword
    {
      get { return (ITokenNode) FindChildByRole(VB_KEYWORD); }
    }

    /// <summary>
    /// Places param in the slot right after the RaiseEvent keyword and returns the inserted node,
    /// or null if nothing was placed. For example, with children RaiseEvent keyword then an
    /// additive expression, the additive type is not in the replace list, so a non-null param is
    /// added before it and both remain. With a reference expression in that slot, param replaces it
    /// instead.
    /// </summary>
    public virtual IPrimaryExpression SetExpression(IPrimaryExpression param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement oldToken = null;
        var firstChild = GetNextFilteredChild(null);
        var returnNode = default(TreeElement);
        firstChild = GetNextFilteredChild(oldToken);
        if (firstChild == null)
          return (IPrimaryExpression) returnNode;

        // The statement must start with the RaiseEvent keyword; otherwise the method returns null
        // without touching the tree.
        if (firstChild.type == TokenType.RAISEEVENT_KEYWORD)
          oldToken = firstChild;
        else
          return (IPrimaryExpression) returnNode;

        firstChild = GetNextFilteredChild(oldToken);
        // The slot after the keyword is empty. A null param returns null with no change; otherwise
        // param is added after the keyword.
        if (firstChild == null)
        {
          if (param == null)
            return null;
          returnNode = oldToken =
            (TreeElement) ModificationUtil.AddChildAfter(this, oldToken, (ITreeNode) param);
        }
        else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                 firstChild.type == ElementType.REFERENCE_EXPRESSION ||
                 firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                 firstChild.type == ElementType.CAST_EXPRESSION ||
                 firstChild.type == ElementType.INDEX_EXPRESSION ||
                 firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                 firstChild.type == ElementType.GET_TYPE_EXPRESSION ||
                 firstChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
                 firstChild.type == ElementType.INSTANCE_EXPRESSION ||
                 firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                 firstChild.type == ElementType.LITERAL_EXPRESSION ||
                 firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                 firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)
        {
          // The type list above is the same 13 kinds as CHILD_ROLE_0, so the child replaced or
          // deleted here is the one Expression reports.
          if (param != null)
          {
            returnNode = oldToken =
              (TreeElement) ModificationUtil.ReplaceChild(firstChild, (ITreeNode) param);
          }
          else
          {
            // Deleting leaves returnNode null, so clearing the expression returns null.
            oldToken = GetNextFilteredChild(firstChild);
            ModificationUtil.DeleteChild(firstChild);
          }
        }
        else
        {
          // The next child is not a listed kind, so param goes in front of it rather than
          // replacing it.
          if (param == null)
            return null;
          returnNode = (TreeElement) ModificationUtil.AddChildBefore(firstChild, (ITreeNode) param);
          oldToken = firstChild;
        }

        return (IPrimaryExpression) returnNode;
      }
    }

    /// <summary>
    /// Node-interface twin of SetExpression, with the same branches and results.
    /// </summary>
    public virtual IPrimaryExpressionNode SetExpressionNode(IPrimaryExpressionNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement oldToken = null;
        var firstChild = GetNextFilteredChild(null);
        var returnNode = default(TreeElement);
        firstChild = GetNextFilteredChild(oldToken);
        if (firstChild == null)
          return (IPrimaryExpressionNode) returnNode;

        if (firstChild.type == TokenType.RAISEEVENT_KEYWORD)
          oldToken = firstChild;
        else
          return (IPrimaryExpressionNode) returnNode;

        firstChild = GetNextFilteredChild(oldToken);
        if (firstChild == null)
        {
          if (param == null)
            return null;
          returnNode = oldToken =
            (TreeElement) ModificationUtil.AddChildAfter(this, oldToken, param);
        }
        else if (firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||
                 firstChild.type == ElementType.REFERENCE_EXPRESSION ||
                 firstChild.type == ElementType.BUILT_IN_TYPE_NAME_EXPRESSION ||
                 firstChild.type == ElementType.CAST_EXPRESSION ||
                 firstChild.type == ElementType.INDEX_EXPRESSION ||
                 firstChild.type == ElementType.DICTIONARY_ACCESS_EXPRESSION ||
                 firstChild.type == ElementType.GET_TYPE_EXPRESSION ||
                 firstChild.type == ElementType.PARENTHESIZED_EXPRESSION ||
                 firstChild.type == ElementType.INSTANCE_EXPRESSION ||
                 firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION ||
                 firstChild.type == ElementType.LITERAL_EXPRESSION ||
                 firstChild.type == ElementType.NAMESPACE_PREFIX_EXPRESSION ||
                 firstChild.type == ElementType.ADDRESS_OF_EXPRESSION)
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

        return (IPrimaryExpressionNode) returnNode;
      }
    }

    /// <summary>
    /// Returns the interface name for display, not the statement text.
    /// </summary>
    public override string ToString()
    {
      return "IRaiseEventStatement";
    }

    /// <summary>
    /// The 13 primary-expression kinds that GetChildRole maps to EXPR and that the setters treat as
    /// replaceable.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(new NodeType[] {ElementType.ADDRESS_OF_EXPRESSION,
      ElementType.ARRAY_CREATION_EXPRESSION, ElementType.BUILT_IN_TYPE_NAME_EXPRESSION, ElementType.CAST_EXPRESSION,
      ElementType.DICTIONARY_ACCESS_EXPRESSION, ElementType.GET_TYPE_EXPRESSION, ElementType.INDEX_EXPRESSION,
      ElementType.INSTANCE_EXPRESSION, ElementType.LITERAL_EXPRESSION, ElementType.NAMESPACE_PREFIX_EXPRESSION,
      ElementType.OBJECT_CREATION_EXPRESSION, ElementType.PARENTHESIZED_EXPRESSION, ElementType.REFERENCE_EXPRESSION});
  }
}
