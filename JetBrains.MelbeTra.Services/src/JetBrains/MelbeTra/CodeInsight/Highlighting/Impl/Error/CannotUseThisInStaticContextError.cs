/*
 * Reports an expression that may not appear in a static context as an underlined error. The
 * constructor builds the tooltip once from the expression's source text, and the range override
 * reads the stored expression again on each call.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class CannotUseThisInStaticContextError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Cannot use '{0}' in static context";

    private readonly IExpression myExpression;
    private readonly string myMessage;

    public CannotUseThisInStaticContextError(IExpression expression)
    {
      myExpression = expression;
      // The tooltip text is fixed here, at construction; for an expression whose text is this, it
      // reads "Cannot use 'this' in static context".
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
