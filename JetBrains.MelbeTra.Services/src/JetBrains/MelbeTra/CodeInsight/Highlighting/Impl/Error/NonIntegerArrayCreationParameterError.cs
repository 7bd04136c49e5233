/*
 * Produces an underlined error over an array-creation size expression, with a fixed tooltip about
 * the permitted integer types. The message is fixed at construction, and the range is taken from
 * the expression's tree node.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System;

  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Psi;

  internal class NonIntegerArrayCreationParameterError : Error
  {
    private const string MESSAGE = "Array creation expression parameter type should be 'int', 'uint', 'long' or 'ulong'";

    private readonly IExpression myExpression;
    private readonly string myMessage;

    public NonIntegerArrayCreationParameterError(IExpression expression)
    {
      myExpression = expression;

      // With no arguments, string.Format returns the template unchanged because it has no
      // placeholders; adding a brace to the template would make this line throw FormatException.
      myMessage = string.Format(MESSAGE);
    }

    protected override string ToolTip
    {
      get
      {
        return myMessage;
      }
    }

    public override WarningHighlightingKind WarningKind
    {
      get
      {
        return WarningHighlightingKind.NONE;
      }
    }

    public override TextRange OriginalRange
    {
      get
      {
        // The whole expression node's range is underlined, not just a part of it.
        return Expression.ToTreeNode().GetRange();
      }
    }

    public IExpression Expression
    {
      get
      {
        return myExpression;
      }
    }

    public override HighlightInfoType Type
    {
      get
      {
        return HighlightInfoType.ERROR_UNDERLINED;
      }
    }
  }
}
