/*
 * Reports a read of an out parameter that might not be initialized. The tooltip quotes the
 * expression's source text, and the underline covers the expression's reference.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  using System;
  using JetBrains.MelbeTra.Editor;

  using JetBrains.MelbeTra.Util;

  using JetBrains.MelbeTra.Psi;

  internal class NotInitializedOutParameterError : Error
  {
    private const string MESSAGE = "Out parameter '{0}' might be not initialized before accessing";

    private readonly IReferenceExpression myExpression;
    private readonly string myMessage;

    public NotInitializedOutParameterError(IReferenceExpression expression)
    {
      myExpression = expression;

      // The quoted name is the expression node's source text; e.g. reading an out parameter
      // written as "value" gives "Out parameter 'value' might be not initialized before
      // accessing".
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
        // The underline follows the reference range, read fresh on each call.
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
