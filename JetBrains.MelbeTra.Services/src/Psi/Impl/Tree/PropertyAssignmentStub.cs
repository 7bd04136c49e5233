/*
 * Tree node for a named property assignment such as Prop = value. GetChildRole gives the
 * identifier, the '=' token and the value expression their roles, and the getters read children by
 * role. SetPropertyNameIdentifier and SetSource edit the children under a write lock. SetSource
 * expects the order identifier, '=', value, and writes the value only when the name and the sign
 * come first.
 */
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// An assignment to a named property, like <c>Prop = value</c>
  /// </summary>
  internal abstract class PropertyAssignmentStub : ExpressionBase
  {
    /// <summary>
    /// The name is held as a bare IDENTIFIER token, and any such child gets this role.
    /// </summary>
    public const ChildRole  CSHARP_REFERENCE         = (ChildRole)ChildRole.CSHARP_REFERENCE;
    public const ChildRole  ASSN_SIGN                = (ChildRole)36;
    public const ChildRole  CSHARP_OP2               = ChildRole.CSHARP_OP2;
    public PropertyAssignmentStub () : base (ElementType.PROPERTY_ASSIGNMENT)
    {
    }


    /// <summary>
    /// The thirty-three listed expression kinds map to CSHARP_OP2, the value. SetSource tests the
    /// same kinds. A kind listed here but not there would have param inserted in front of it
    /// instead of being replaced.
    /// </summary>
    public override ChildRole GetChildRole (TreeElement child)
    {
      switch (child.type) {
      case (short)CSharpTokenType.IDENTIFIER:
        return CSHARP_REFERENCE;
      case (short)CSharpTokenType.EQ:
        return ASSN_SIGN;
      case (short)ElementType.ADDITIVE_EXPRESSION:
      case (short)ElementType.ARRAY_CREATION_EXPRESSION:
      case (short)ElementType.AS_EXPRESSION:
      case (short)ElementType.ASSIGNMENT_EXPRESSION:
      case (short)ElementType.BASE_EXPRESSION:
      case (short)ElementType.BITWISE_AND_EXPRESSION:
      case (short)ElementType.BITWISE_EXCLUSIVE_OR_EXPRESSION:
      case (short)ElementType.BITWISE_INCLUSIVE_OR_EXPRESSION:
      case (short)ElementType.CAST_EXPRESSION:
      case (short)ElementType.CHECKED_EXPRESSION:
      case (short)ElementType.CONDITIONAL_AND_EXPRESSION:
      case (short)ElementType.CONDITIONAL_OR_EXPRESSION:
      case (short)ElementType.CONDITIONAL_TERNARY_EXPRESSION:
      case (short)ElementType.ELEMENT_ACCESS_EXPRESSION:
      case (short)ElementType.EQUALITY_EXPRESSION:
      case (short)ElementType.INVOCATION_EXPRESSION:
      case (short)ElementType.IS_EXPRESSION:
      case (short)ElementType.LITERAL_EXPRESSION:
      case (short)ElementType.MULTIPLICATIVE_EXPRESSION:
      case (short)ElementType.OBJECT_CREATION_EXPRESSION:
      case (short)ElementType.PARENTHESIZED_EXPRESSION:
      case (short)ElementType.POSTFIX_OPERATOR_EXPRESSION:
      case (short)ElementType.REFERENCE_EXPRESSION:
      case (short)ElementType.RELATIONAL_EXPRESSION:
      case (short)ElementType.SHIFT_EXPRESSION:
      case (short)ElementType.UNSAFE_CODE_SIZE_OF_EXPRESSION:
      case (short)ElementType.THIS_EXPRESSION:
      case (short)ElementType.UNARY_OPERATOR_EXPRESSION:
      case (short)ElementType.TYPEOF_EXPRESSION:
      case (short)ElementType.UNSAFE_CODE_POINTER_INDIRECTION_EXPRESSION:
      case (short)ElementType.UNCHECKED_EXPRESSION:
      case (short)ElementType.UNSAFE_CODE_ADDRESS_OF_EXPRESSION:
      case (short)ElementType.UNSAFE_CODE_POINTER_ACCESS_EXPRESSION:
        return CSHARP_OP2;
      default:
        return ChildRole.NONE;
      }
    }


    public ITokenNode Operator {
      get { return (ITokenNode)FindChildByRole (ASSN_SIGN); }
    }


    /// <summary>
    /// Writes the name into the first filtered child. If that child is an identifier, it is
    /// replaced, or deleted when param is null. Otherwise param is inserted before it, so with
    /// children '=' and 1 the name lands in front of '='. With no children, param is added as the
    /// only child. Returns the new node, or null after a deletion.
    /// </summary>
    public virtual IIdentifierNode SetPropertyNameIdentifier (IIdentifierNode param)
    {
      // The write lock cookie lives for the using block and is disposed on exit, including when a
      // ModifyUtil call throws.
      using (WriteLockCookie.Create (IsPhysical ()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        TreeElement firstChild = GetNextFilteredChild (anchor);
        if (firstChild == null) {
          last = anchor = (TreeElement)ModifyUtil.AddChildAfter (this, anchor, param);
        }
          // remove old, add new
        else if (firstChild.type == CSharpTokenType.IDENTIFIER) {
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
        return (IIdentifierNode)last;
      }
    }


    public IIdentifierNode PropertyNameIdentifier {
      get { return (IIdentifierNode)FindChildByRole (CSHARP_REFERENCE); }
    }


    /// <summary>
    /// Puts the value after the name and the sign. Example: for Prop = 1, the anchor moves to Prop
    /// and then to '=', and the literal 1 is replaced by param, or deleted when param is null. For
    /// Prop = with no value, param is added after '='. If the first two children are not an
    /// identifier and an EQ token, nothing changes and null is returned.
    /// </summary>
    public virtual IExpression SetSource (IExpression param)
    {
      using (WriteLockCookie.Create (IsPhysical ()))
      {
        TreeElement anchor = null;
        TreeElement last = null;
        // A null anchor makes this read the first filtered child, the expected name.
        TreeElement firstChild = GetNextFilteredChild (anchor);
        if (firstChild == null)
          return (IExpression)last;
        if (firstChild.type == CSharpTokenType.IDENTIFIER)
          anchor = firstChild;
        else
          return (IExpression)last;
        // Each step reads the child after the current anchor, so the checks follow the child
        // order.
        firstChild = GetNextFilteredChild (anchor);
        if (firstChild == null)
          return (IExpression)last;
        if (firstChild.type == CSharpTokenType.EQ)
          anchor = firstChild;
        else
          return (IExpression)last;
        // This is the slot after '='. If there is no child here, the value is missing and param is
        // appended after the sign.
        firstChild = GetNextFilteredChild (anchor);
        if (firstChild == null)
          last = anchor = (TreeElement)ModifyUtil.AddChildAfter (this, anchor, param);
          // remove old, add new
        else if (firstChild.type == ElementType.AS_EXPRESSION                    || firstChild.type == ElementType.BASE_EXPRESSION             || firstChild.type == ElementType.UNSAFE_CODE_SIZE_OF_EXPRESSION               || 
                 firstChild.type == ElementType.UNCHECKED_EXPRESSION             || firstChild.type == ElementType.MULTIPLICATIVE_EXPRESSION   || firstChild.type == ElementType.OBJECT_CREATION_EXPRESSION      ||  
                 firstChild.type == ElementType.CONDITIONAL_TERNARY_EXPRESSION   || firstChild.type == ElementType.CHECKED_EXPRESSION          || firstChild.type == ElementType.ASSIGNMENT_EXPRESSION           ||   
                 firstChild.type == ElementType.ADDITIVE_EXPRESSION              || firstChild.type == ElementType.UNSAFE_CODE_ADDRESS_OF_EXPRESSION       || firstChild.type == ElementType.INVOCATION_EXPRESSION           || 
                 firstChild.type == ElementType.LITERAL_EXPRESSION               || firstChild.type == ElementType.IS_EXPRESSION               || firstChild.type == ElementType.RELATIONAL_EXPRESSION           || 
                 firstChild.type == ElementType.BITWISE_AND_EXPRESSION           || firstChild.type == ElementType.POSTFIX_OPERATOR_EXPRESSION || firstChild.type == ElementType.CONDITIONAL_AND_EXPRESSION || 
                 firstChild.type == ElementType.SHIFT_EXPRESSION                 || firstChild.type == ElementType.UNARY_OPERATOR_EXPRESSION   || firstChild.type == ElementType.EQUALITY_EXPRESSION             || 
                 firstChild.type == ElementType.BITWISE_EXCLUSIVE_OR_EXPRESSION  || firstChild.type == ElementType.UNSAFE_CODE_POINTER_INDIRECTION_EXPRESSION || firstChild.type == ElementType.REFERENCE_EXPRESSION        ||  
                 firstChild.type == ElementType.THIS_EXPRESSION                  || firstChild.type == ElementType.CAST_EXPRESSION             || firstChild.type == ElementType.PARENTHESIZED_EXPRESSION        || 
                 firstChild.type == ElementType.TYPEOF_EXPRESSION                || firstChild.type == ElementType.ELEMENT_ACCESS_EXPRESSION   || firstChild.type == ElementType.UNSAFE_CODE_POINTER_ACCESS_EXPRESSION || 
                 firstChild.type == ElementType.ARRAY_CREATION_EXPRESSION        || firstChild.type == ElementType.BITWISE_INCLUSIVE_OR_EXPRESSION || firstChild.type == ElementType.CONDITIONAL_OR_EXPRESSION) {
          // A deletion moves the anchor to the next child but leaves last null, so a removal
          // returns null.
          if (param != null)
            last = anchor = (TreeElement)ModifyUtil.ReplaceChild (firstChild, param);
          else {
            anchor = GetNextFilteredChild (firstChild);
            ModifyUtil.DeleteChild (firstChild);
          }
        } else {
          // The child after '=' is not a value kind, so param is inserted before it and the old
          // child stays.
          last = (TreeElement)ModifyUtil.AddChildBefore (firstChild, param);
          anchor = firstChild;
        }
        return (IExpression)last;
      }
    }


    /// <summary>
    /// Found by role alone, so unlike SetSource it does not need the name and '=' to come first.
    /// </summary>
    public IExpression Source {
      get { return (IExpression)FindChildByRole (CSHARP_OP2); }
    }


    public override string ToString ()
    {
      return "IPropertyAssignment";
    }
  }
}
