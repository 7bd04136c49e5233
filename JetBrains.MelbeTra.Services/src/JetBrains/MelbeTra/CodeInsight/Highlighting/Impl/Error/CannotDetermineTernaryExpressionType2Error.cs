/*
 * Reports a conditional expression whose two branch types each convert implicitly to the other, so
 * neither is picked as the result type. The whole expression is underlined, and no fix is attached
 * here.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class CannotDetermineTernaryExpressionType2Error : Error
  {
    #region MESSAGE
    private const string MESSAGE = "There exist both implicit conversions from '{0}' to '{1}' and from '{1}' to '{0}'";
    #endregion

    private readonly IConditionalTernaryExpression myExpression;
    private readonly IType myThenType;
    private readonly IType myElseType;
    private readonly string myMessage;

    public CannotDetermineTernaryExpressionType2Error(IConditionalTernaryExpression expression, IType thenType, IType elseType)
    {
      myExpression = expression;
      myThenType = thenType;
      myElseType = elseType;
      // Each type name appears twice in the text: with then-type A and else-type B, the tooltip
      // reads There exist both implicit conversions from 'A' to 'B' and from 'B' to 'A'.
      myMessage = string.Format(MESSAGE, ThenType.PresentableName, ElseType.PresentableName);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

		public override TextRange OriginalRange { get { return Expression.ToTreeNode().GetRange(); } }
    public IConditionalTernaryExpression Expression { get { return myExpression; } }
    public IType ThenType { get { return myThenType; } }
    public IType ElseType { get { return myElseType; } }
    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
