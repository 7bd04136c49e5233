/*
 * Represents an expression initializer as a composite tree node whose expression child is found by
 * role, not by position. GetChildRole maps each child's element type to EXPR or NONE, and the
 * Value getter depends on that mapping through FindChildByRole, so a child type left out of the
 * switch is invisible to Value. SetValue edits the children inside a WriteLockCookie created from
 * IsPhysical(). It looks only at the first filtered child to choose between appending, replacing,
 * deleting and inserting before it. The two Accept overloads send each visitor kind to its own
 * initializer-specific visit method.
 */
using CSharpElementType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Shell;

  // roles
  internal class ExpressionInitializerStub: CompositeElement, IExpressionInitializerNode, IExpressionInitializer
  {
    /// <summary>
    /// Exposes ChildRole.EXPR under this class's name; it is the same value GetChildRole returns
    /// for every accepted expression child.
    /// </summary>
    public const ChildRole EXPR = ChildRole.EXPR;

    /// <summary>
    /// Passing EXPRESSION_INITIALIZER to the base fixes this node's element type for its whole
    /// life, and the internal constructor keeps creation inside this assembly.
    /// </summary>
    internal ExpressionInitializerStub()
      : base(CSharpElementType.EXPRESSION_INITIALIZER)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      // The ElementVisitor overload reaches the initializer through its IExpressionInitializer
      // view.
      visitor.VisitExpressionInitializer(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      // The TreeNodeVisitor overload reaches the same object through its
      // IExpressionInitializerNode view.
      visitor.VisitExpressionInitializerNode(this);
    }

    /// <summary>
    /// Every listed expression type, including CUSTOM_ATTRIBUTE, takes the EXPR role, so Value
    /// finds whichever of them comes first; other types get NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      // Example: a LITERAL_EXPRESSION child such as 5 maps to EXPR, while a token child of any
      // type not listed below falls to the default and gets NONE.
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
        case CSharpElementType.UNSAFE_CODE_SIZE_OF_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.THIS_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.POSTFIX_OPERATOR_EXPRESSION:
          return ChildRole.EXPR;
        case CSharpElementType.UNARY_OPERATOR_EXPRESSION:
          return ChildRole.EXPR;
        // These ten binary-operator kinds are stacked on one case, so all of them share the single
        // EXPR return.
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
          return ChildRole.EXPR;
        // This case is written with ElementType, which the alias at the top makes the same type as
        // CSharpElementType. SetValue's type test does not list this kind, so when it is the first
        // filtered child, SetValue inserts param before it and does not replace it.
        case ElementType.ANONYMOUS_METHOD_EXPRESSION:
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
        // The explicit cast assumes that every child mapped to EXPR implements IExpression; a
        // non-null child that does not would throw InvalidCastException here, while a null result
        // passes through unchanged.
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
      // The using block disposes the cookie on every exit from the edit, including the early
      // return value and any exception thrown by ModifyUtil.
      using (WriteLockCookie.Create(IsPhysical()))
      {
        // Because anchor starts as null, the first GetNextFilteredChild call starts from the
        // beginning, and AddChildAfter receives a null anchor on the empty path.
        TreeElement anchor = null;
        // On the delete path result is never assigned, which is why SetValue(null) returns null.
        TreeElement result = null;
        // oldChild is assigned inside the if condition, so every branch below sees the same first
        // filtered child.
        TreeElement oldChild;
        // With no children, param is added even when null is passed; what ModifyUtil does with a
        // null node is up to it.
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
          // The return value is the inserted node; after deletion it stays null.
          if (param != null)
            result = anchor = (TreeElement) ModifyUtil.ReplaceChild(oldChild, (ITreeNode) param);
          else
          {
            // The following filtered child is looked up while oldChild is still attached to this
            // node.
            anchor = GetNextFilteredChild(oldChild);
            // Only oldChild is removed; any later children stay in place.
            ModifyUtil.DeleteChild(oldChild);
          }
        }
        else
          result = (TreeElement) ModifyUtil.AddChildBefore(oldChild, (ITreeNode) param);
        // The returned node is whatever ModifyUtil handed back, so callers should keep using it
        // rather than param.
        return (IExpression) result;
      }
    }

    public override string ToString()
    {
      // Returns a fixed label naming the interface rather than the node's source text.
      return "IExpressionInitializer";
    }
  }
}
