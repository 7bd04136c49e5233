/*
 * Represents an expression statement as a tree node holding an expression child and a semicolon
 * token, each reached by role. GetChildRole gives the semicolon its own role and every listed
 * expression kind EXPR. The Expression and Semicolon getters find their children through that
 * mapping with FindChildByRole. SetExpression edits the first filtered child under a
 * WriteLockCookie, following the same decision order as the initializer setter. Unlike the
 * initializer, the switch has no ANONYMOUS_METHOD_EXPRESSION case, so such a child gets NONE here
 * and Expression does not report it.
 */
using CSharpElementType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Shell;

  // roles
  internal class ExpressionStatementStub: 
    StatementBase, IExpressionStatementNode, IExpressionStatement
  {
    /// <summary>
    /// Exposes ChildRole.EXPR under this class's name; GetChildRole returns it for all listed
    /// expression kinds.
    /// </summary>
    public const ChildRole EXPR = ChildRole.EXPR;
    /// <summary>
    /// Exposes ChildRole.CSHARP_SEMICOLON under this class's name; GetChildRole returns it only for
    /// a SEMICOLON token.
    /// </summary>
    public const ChildRole CSHARP_SEMICOLON = ChildRole.CSHARP_SEMICOLON;

    /// <summary>
    /// Passing EXPRESSION_STATEMENT to the StatementBase constructor fixes this node's element
    /// type.
    /// </summary>
    internal ExpressionStatementStub()
      : base(CSharpElementType.EXPRESSION_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      // The ElementVisitor overload visits the statement through its IExpressionStatement view.
      visitor.VisitExpressionStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      // The TreeNodeVisitor overload visits the same object through its IExpressionStatementNode
      // view.
      visitor.VisitExpressionStatementNode(this);
    }

    /// <summary>
    /// The semicolon gets its own role; all the listed expression types share EXPR, and anything
    /// else is NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      // Example: for the statement x = 1; the ASSIGNMENT_EXPRESSION child maps to EXPR and the
      // SEMICOLON token maps to CSHARP_SEMICOLON, while any other child type returns NONE.
      switch (child.type)
      {
        default:
          return ChildRole.NONE;
        // SEMICOLON comes from CSharpTokenType, the lexer token types imported at the top, not
        // from the element-type alias used by the other cases.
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
        case CSharpElementType.UNSAFE_CODE_SIZE_OF_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.THIS_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.POSTFIX_OPERATOR_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.UNARY_OPERATOR_EXPRESSION:
          return ChildRole.EXPR;
        // The ten binary-operator kinds share this one case line and its EXPR result.
        case CSharpElementType.ADDITIVE_EXPRESSION: case CSharpElementType.MULTIPLICATIVE_EXPRESSION: case CSharpElementType.SHIFT_EXPRESSION: case CSharpElementType.RELATIONAL_EXPRESSION: case CSharpElementType.EQUALITY_EXPRESSION: case CSharpElementType.BITWISE_AND_EXPRESSION: case CSharpElementType.BITWISE_EXCLUSIVE_OR_EXPRESSION: case CSharpElementType.BITWISE_INCLUSIVE_OR_EXPRESSION: case CSharpElementType.CONDITIONAL_AND_EXPRESSION: case CSharpElementType.CONDITIONAL_OR_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.CONDITIONAL_TERNARY_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.CAST_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.ARRAY_CREATION_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.OBJECT_CREATION_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.UNSAFE_CODE_POINTER_INDIRECTION_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.INVOCATION_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.PARENTHESIZED_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.ASSIGNMENT_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.UNSAFE_CODE_POINTER_ACCESS_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.ELEMENT_ACCESS_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.AS_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.IS_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.UNSAFE_CODE_ADDRESS_OF_EXPRESSION:
          // This case is the last one in the switch, so ANONYMOUS_METHOD_EXPRESSION and any other
          // unlisted kind reach the default and get NONE.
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
        // The explicit cast needs every EXPR child to implement IExpression; a null search result
        // passes through as null.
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
        // The result is cast to ITokenNode, so the SEMICOLON child must be a token node.
        return (ITokenNode) this.FindChildByRole(ChildRole.CSHARP_SEMICOLON);
      }
    }

    /// <summary>
    /// Same edit pattern as the initializer setter: only the first filtered child is inspected, so
    /// the expression must come before the semicolon for replacement to work.
    /// </summary>
    public virtual IExpression SetExpression(IExpression param)
    {
      // Disposing the cookie at the end of the using block ends the edit scope on every path out,
      // including exceptions from ModifyUtil.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // A null starting anchor makes the first lookup return the first filtered child and gives
        // AddChildAfter a null position on the empty path.
        TreeElement anchor = null;
        // result stays null on the delete path, so SetExpression(null) returns null.
        TreeElement result = null;
        // oldChild is bound inside the condition below, and every branch then works on that same
        // child.
        TreeElement oldChild;
        // In an empty statement param is appended as the only child.
        if ((oldChild = GetNextFilteredChild(anchor)) == null)
          result = anchor = (TreeElement) ModifyUtil.AddChildAfter(this, anchor, (ITreeNode) param);
        else if (oldChild.type == CSharpElementType.PARENTHESIZED_EXPRESSION
                  || oldChild.type == CSharpElementType.POSTFIX_OPERATOR_EXPRESSION
                  || oldChild.type == CSharpElementType.ARRAY_CREATION_EXPRESSION
                  || oldChild.type == CSharpElementType.OBJECT_CREATION_EXPRESSION
                  || oldChild.type == CSharpElementType.UNSAFE_CODE_POINTER_INDIRECTION_EXPRESSION
                  || oldChild.type == CSharpElementType.UNARY_OPERATOR_EXPRESSION
                  || ElementBitsets.BINARY_EXPRESSION_BIT_SET[oldChild.type]
                  || oldChild.type == CSharpElementType.ASSIGNMENT_EXPRESSION
                  || oldChild.type == CSharpElementType.UNSAFE_CODE_POINTER_ACCESS_EXPRESSION
                  || oldChild.type == CSharpElementType.ELEMENT_ACCESS_EXPRESSION
                  || oldChild.type == CSharpElementType.CAST_EXPRESSION
                  || oldChild.type == CSharpElementType.AS_EXPRESSION
                  || oldChild.type == CSharpElementType.IS_EXPRESSION
                  || oldChild.type == CSharpElementType.LITERAL_EXPRESSION
                  || oldChild.type == CSharpElementType.THIS_EXPRESSION
                  || oldChild.type == CSharpElementType.BASE_EXPRESSION
                  || oldChild.type == CSharpElementType.UNSAFE_CODE_ADDRESS_OF_EXPRESSION
                  || oldChild.type == CSharpElementType.CHECKED_EXPRESSION
                  || oldChild.type == CSharpElementType.UNCHECKED_EXPRESSION
                  || oldChild.type == CSharpElementType.TYPEOF_EXPRESSION
                  || oldChild.type == CSharpElementType.UNSAFE_CODE_SIZE_OF_EXPRESSION
                  || oldChild.type == CSharpElementType.CONDITIONAL_TERNARY_EXPRESSION
                  || oldChild.type == CSharpElementType.INVOCATION_EXPRESSION
                  || oldChild.type == CSharpElementType.REFERENCE_EXPRESSION
        )
        {
          // A non-null param replaces the old expression in place; null deletes it and leaves the
          // semicolon.
          if (param != null)
            result = anchor = (TreeElement) ModifyUtil.ReplaceChild(oldChild, (ITreeNode) param);
          else
          {
            // The following filtered child, typically the semicolon, is looked up before oldChild
            // is detached.
            anchor = GetNextFilteredChild(oldChild);
            // Removing only oldChild leaves the semicolon in place. For example, x = 1; becomes a
            // statement with just ; as its child.
            ModifyUtil.DeleteChild(oldChild);
          }
        }
        else
          result = (TreeElement) ModifyUtil.AddChildBefore(oldChild, (ITreeNode) param);
        // If the first filtered child is the semicolon, which is not an accepted type, param was
        // inserted before it, and the node returned by ModifyUtil is what comes back here.
        return (IExpression) result;
      }
    }

    public override string ToString()
    {
      // Returns a fixed label naming the interface, not the statement's text.
      return "IExpressionStatement";
    }
  }
}
