/*
 * Reports a struct field read that might happen before initialization. The tooltip quotes the
 * expression text, and the underline covers the range of the expression's reference.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Util;

  using JetBrains.MelbeTra.Psi;

  internal class NotInitializedLocalVariableFieldError : Error
  {
    private const string MESSAGE = "Struct field '{0}' might be not initialized before accessing";

    private readonly IReferenceExpression myExpression;
    private readonly string myMessage;

    public NotInitializedLocalVariableFieldError(IReferenceExpression expression)
    {
      myExpression = expression;

      // The quoted text is the expression node's raw source, so a field read like "p.X" appears in
      // the tooltip as written.
      myMessage = string.Format(MESSAGE, Expression.ToTreeNode().GetText());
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
        // Underlines the reference range, which can be narrower than the expression text in the
        // message.
        return Expression.Reference.GetRange();
      }
    }

    public IReferenceExpression Expression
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
