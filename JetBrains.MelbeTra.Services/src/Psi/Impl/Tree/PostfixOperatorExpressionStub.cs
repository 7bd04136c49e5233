/*
 * Tree node for a postfix increment or decrement, such as x++. GetChildRole gives each child the
 * operator role, the operand role or none, and the Operand and OperatorSign getters find children
 * through those roles. SetOperand edits the operand in place under a write lock.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// <c>x++</c>, <c>x--</c>
  /// </summary>
  internal abstract class PostfixOperatorExpressionStub : ExpressionBase
  {
    /// <summary>
    /// Role numbers are local to the parent type: PredefinedTypeReferenceStub also uses 35, for its
    /// keyword, so a role means something only together with its parent node.
    /// </summary>
    public const ChildRole OPERAND = (ChildRole)35;
    public const ChildRole OPERATOR = (ChildRole)36;
    public PostfixOperatorExpressionStub ()
      : base (ElementType.POSTFIX_OPERATOR_EXPRESSION)
    {
    }


    /// <summary>
    /// The ++ and -- tokens are the operator and the fifteen listed expression kinds are the
    /// operand; any other child gets NONE and is passed over by role lookups.
    /// </summary>
    public override ChildRole GetChildRole (TreeElement child)
    {
      switch (child.type) {
      case (short)CSharpTokenType.PLUSPLUS:
      case (short)CSharpTokenType.MINUSMINUS:
        return OPERATOR;
      case (short)ElementType.ARRAY_CREATION_EXPRESSION:
      case (short)ElementType.BASE_EXPRESSION:
      case (short)ElementType.CHECKED_EXPRESSION:
      case (short)ElementType.ELEMENT_ACCESS_EXPRESSION:
      case (short)ElementType.INVOCATION_EXPRESSION:
      case (short)ElementType.LITERAL_EXPRESSION:
      case (short)ElementType.OBJECT_CREATION_EXPRESSION:
      case (short)ElementType.PARENTHESIZED_EXPRESSION:
      case (short)ElementType.POSTFIX_OPERATOR_EXPRESSION:
      case (short)ElementType.REFERENCE_EXPRESSION:
      case (short)ElementType.UNSAFE_CODE_SIZE_OF_EXPRESSION:
      case (short)ElementType.THIS_EXPRESSION:
      case (short)ElementType.TYPEOF_EXPRESSION:
      case (short)ElementType.UNCHECKED_EXPRESSION:
      case (short)ElementType.UNSAFE_CODE_POINTER_ACCESS_EXPRESSION:
        return OPERAND;
      default:
        return ChildRole.NONE;
      }
    }


    public IExpression Operand {
      get { return (IExpression)FindChildByRole (OPERAND); }
    }


    public ITokenNode OperatorSign {
      get { return (ITokenNode)FindChildByRole (OPERATOR); }
    }


    /// <summary>
    /// Treats the first filtered child as the operand slot. Example: with children x and ++, x is
    /// an operand kind, so x is replaced by param; with ++ alone, param is inserted before the
    /// token. Returns the inserted node, or null after a deletion.
    /// </summary>
    public virtual IExpression SetOperand (IExpression param)
    {
      using (WriteLockCookie.Create (IsPhysical ()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        TreeElement firstChild = GetNextFilteredChild (anchor);
        // No children yet, so param becomes the first child.
        if (firstChild == null) {
          last = anchor = (TreeElement)ModifyUtil.AddChildAfter (this, anchor, param);
        }
          // remove old, add new
        else if (firstChild.type == ElementType.BASE_EXPRESSION                  || firstChild.type == ElementType.UNSAFE_CODE_SIZE_OF_EXPRESSION           || firstChild.type == ElementType.REFERENCE_EXPRESSION       || 
                 firstChild.type == ElementType.UNCHECKED_EXPRESSION             || firstChild.type == ElementType.THIS_EXPRESSION             || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION ||  
                 firstChild.type == ElementType.PARENTHESIZED_EXPRESSION         || firstChild.type == ElementType.CHECKED_EXPRESSION          || firstChild.type == ElementType.TYPEOF_EXPRESSION          || 
                 firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION        || firstChild.type == ElementType.UNSAFE_CODE_POINTER_ACCESS_EXPRESSION || firstChild.type == ElementType.ELEMENT_ACCESS_EXPRESSION || 
                 firstChild.type == ElementType.INVOCATION_EXPRESSION            || firstChild.type == ElementType.LITERAL_EXPRESSION          || firstChild.type == ElementType.POSTFIX_OPERATOR_EXPRESSION) {
          // The type test above must match the OPERAND cases in GetChildRole: a kind listed there
          // but not here would get a second operand inserted in front of it instead of being
          // replaced.
          if (param != null)
            last = anchor = (TreeElement)ModifyUtil.ReplaceChild (firstChild, param);
          else {
            anchor = GetNextFilteredChild (firstChild);
            ModifyUtil.DeleteChild (firstChild);
          }
        } else {
          last = (TreeElement)ModifyUtil.AddChildBefore (firstChild, param);
          anchor = firstChild;
        }
        return (IExpression)last;
      }
    }


    public override string ToString ()
    {
      return "IPostfixOperatorExpression";
    }
  }
}
