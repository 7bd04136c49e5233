using System;

namespace JetBrains.MelbeTra.Psi.ExpectedTypes
{
  /// <summary>
  /// What accepts a value of some type: IsAccepted tests a type, GetDefaultType is the type to
  /// suggest and GetTypesEffectively all the types that the constraint names.
  /// </summary>
  public interface IExpectedTypeConstraint
  {
    bool IsAccepted(IType type);
    IType GetDefaultType();
    IType[] GetTypesEffectively();
  }

  /// <summary>
  /// What the expected expression must be besides its type.
  /// </summary>
  public enum ExpectedTypeModifiers
  {
    None,
    LValue,
    InitializedLValue,
    Constant
  }

  /// <summary>
  /// The keyword that goes before the expected expression (an argument to a ref or out parameter).
  /// </summary>
  public enum HeadType
  {
    None,
    Ref,
    Out
  }

  /// <summary>
  /// The text that completion puts after the expected expression.
  /// </summary>
  public enum TailType
  {
    None,
    Semicolon,
    Comma,
    Space,
    Colon,
    ColonWithSpaces,
    RightParenthesis,
    RightParenthesisWithSemicolon,
    RightBracket,
    RightBrace,
    Parenthesis,
    Parentheses,
    ParenthesesAndLeaveCaretWithin
  }
}
