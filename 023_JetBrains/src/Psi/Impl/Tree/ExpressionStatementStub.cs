using CSharpElementType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Shell;

  // roles
  internal class ExpressionStatementStub: 
    StatementBase, IExpressionStatementNode, IExpressionStatement
  {
    public const ChildRole EXPR = ChildRole.EXPR;
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

    internal ExpressionStatementStub()
      : base(CSharpElementType.EXPRESSION_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitExpressionStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitExpressionStatementNode(this);
    }

    /// <summary>
    /// The semicolon gets its own role; all the listed expression types share EXPR, and anything
    /// else is NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        default:
          return ChildRole.NONE;
        case CSharpTokenType.SEMICOLON:
          return ChildRole.CSHARP_SEMICOLON;
        case CSharpElementType.BASE_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.LITERAL_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.REFERENCE_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.TYPEOF_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.CHECKED_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.UNCHECKED_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.DEFAULT_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.SIZEOF_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.THIS_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.POSTFIX_OPERATOR_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.PREFIX_OPERATOR_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.BINARY_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.CONDITIONAL_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.UNARY_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.ANONYM_DELEGATE_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.CAST_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.ANONYM_METHOD_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.ARRAY_CREATION_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.OBJECT_CREATION_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.LAMBDA_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.STAR_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.INVOCATION_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.CUSTOM_ATTRIBUTE:
          return ChildRole.EXPR;
        case CSharpElementType.PARENTHES_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.INVOKE_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.ASSIGNMENT_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.ACCESSOR_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.ELEMENT_ACCESS_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.AS_EXPTRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.IS_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.MINUS_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.PLUS_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.ADDRESS_EXPRESSION:
          return ChildRole.EXPR;
      }
    }

    /// <summary>
    /// Null when no child carries the EXPR role.
    /// </summary>
    public IExpression Expression
    {
      get
      {
        return (IExpression) this.FindChildByRole(ChildRole.EXPR);
      }
    }

    /// <summary>
    /// Null when the statement has no semicolon child.
    /// </summary>
    public ITokenNode Semicolon
    {
      get
      {
        return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_SEMICOLON);
      }
    }

    /// <summary>
    /// Same edit pattern as the initializer setter: only the first filtered child is inspected, so
    /// the expression must come before the semicolon for replacement to work.
    /// </summary>
    public virtual IExpression SetExpression(IExpression param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement result = null;
        TreeElement oldChild;
        // In an empty statement param is appended as the only child.
        if ((oldChild = GetNextFilteredChild(anchor)) == null)
          result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        else if (oldChild.type == CSharpElementType.PARENTHES_EXPRESSION
                  || oldChild.type == CSharpElementType.POSTFIX_OPERATOR_EXPRESSION
                  || oldChild.type == CSharpElementType.ARRAY_CREATION_EXPRESSION
                  || oldChild.type == CSharpElementType.OBJECT_CREATION_EXPRESSION
                  || oldChild.type == CSharpElementType.STAR_EXPRESSION
                  || oldChild.type == CSharpElementType.INVOKE_EXPRESSION
                  || oldChild.type == CSharpElementType.PREFIX_OPERATOR_EXPRESSION
                  || oldChild.type == CSharpElementType.BINARY_EXPRESSION
                  || oldChild.type == CSharpElementType.ASSIGNMENT_EXPRESSION
                  || oldChild.type == CSharpElementType.ACCESSOR_EXPRESSION
                  || oldChild.type == CSharpElementType.ELEMENT_ACCESS_EXPRESSION
                  || oldChild.type == CSharpElementType.CAST_EXPRESSION
                  || oldChild.type == CSharpElementType.AS_EXPTRESSION
                  || oldChild.type == CSharpElementType.IS_EXPRESSION
                  || oldChild.type == CSharpElementType.LITERAL_EXPRESSION
                  || oldChild.type == CSharpElementType.THIS_EXPRESSION
                  || oldChild.type == CSharpElementType.BASE_EXPRESSION
                  || oldChild.type == CSharpElementType.MINUS_EXPRESSION
                  || oldChild.type == CSharpElementType.PLUS_EXPRESSION
                  || oldChild.type == CSharpElementType.ADDRESS_EXPRESSION
                  || oldChild.type == CSharpElementType.CHECKED_EXPRESSION
                  || oldChild.type == CSharpElementType.UNCHECKED_EXPRESSION
                  || oldChild.type == CSharpElementType.TYPEOF_EXPRESSION
                  || oldChild.type == CSharpElementType.DEFAULT_EXPRESSION
                  || oldChild.type == CSharpElementType.SIZEOF_EXPRESSION
                  || oldChild.type == CSharpElementType.UNARY_EXPRESSION
                  || oldChild.type == CSharpElementType.ANONYM_DELEGATE_EXPRESSION
                  || oldChild.type == CSharpElementType.CONDITIONAL_EXPRESSION
                  || oldChild.type == CSharpElementType.ANONYM_METHOD_EXPRESSION
                  || oldChild.type == CSharpElementType.LAMBDA_EXPRESSION
                  || oldChild.type == CSharpElementType.INVOCATION_EXPRESSION
                  || oldChild.type == CSharpElementType.REFERENCE_EXPRESSION
                  || oldChild.type == CSharpElementType.CUSTOM_ATTRIBUTE
        )
        {
          // A non-null param replaces the old expression in place; null deletes it and leaves the
          // semicolon.
          if (param != null)
            result = anchor = (TreeElement) ModifyUtil.ReplaceChild(oldChild, (ITreeNode) param);
          else
          {
            anchor = GetNextFilteredChild(oldChild);
            ModifyUtil.DeleteChild(oldChild);
          }
        }
        else
          result = (TreeElement) ModifyUtil.AddChildBefore(oldChild, (ITreeNode) param);
        return (IExpression) result;
      }
    }

    public override string ToString()
    {
      return "IExpressionStatement";
    }
  }
}
