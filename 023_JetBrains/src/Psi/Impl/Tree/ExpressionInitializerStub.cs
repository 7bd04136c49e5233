using CSharpElementType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Shell;

  // roles
  internal class ExpressionInitializerStub: CompositeElement, IExpressionInitializerNode, IExpressionInitializer
  {
    public const ChildRole EXPR = ChildRole.EXPR;

    internal ExpressionInitializerStub()
      : base(CSharpElementType.EXPRESSION_INITIALIZER)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitExpressionInitializer(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitExpressionInitializerNode(this);
    }

    /// <summary>
    /// Every listed expression type, including CUSTOM_ATTRIBUTE, takes the EXPR role, so Value
    /// finds whichever of them comes first; other types get NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        default:
          return ChildRole.NONE;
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
    public IExpression Value
    {
      get
      {
        return (IExpression) this.FindChildByRole(ChildRole.EXPR);
      }
    }


    /// <summary>
    /// Only the first filtered child is looked at. If it is one of the accepted expression types it
    /// is replaced, or deleted when param is null; otherwise param is inserted before it, and an
    /// empty node just gets param appended.
    /// </summary>
    public virtual IExpression SetValue(IExpression param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement anchor = null;
        TreeElement result = null;
        TreeElement oldChild;
        // With no children, param is added even when null is passed; what ModifyUtil does with a
        // null node is up to it.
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
          // The return value is the inserted node; after deletion it stays null.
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
      return "IExpressionInitializer";
    }
  }
}
