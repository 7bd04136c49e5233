/*
 * Reports a read of a local variable that might not be initialized. The tooltip quotes the
 * expression's source text, and the underline covers the expression's reference range.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Util;

  using JetBrains.MelbeTra.Psi;

  internal class NotInitializedLocalVariableError : Error
  {
    private const string MESSAGE = "Local variable '{0}' might be not initialized before accessing";

    private readonly IReferenceExpression myExpression;
    private readonly string myMessage;

    public NotInitializedLocalVariableError(IReferenceExpression expression)
    {
      myExpression = expression;

      // GetText returns the expression node's full source text, so a qualified expression is
      // quoted in full rather than reduced to a name.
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
        // The reference range is what gets underlined; it need not match the full text quoted in
        // the tooltip.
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
