/*
 * Reports a conditional expression whose branch types have no implicit conversion between them,
 * underlining the whole expression. The tooltip is formatted once from the then and else types,
 * and QuickFixes lazily offers a fix that casts to a common type.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class CannotDetermineTernaryExpressionTypeError : Error
  {
    #region MESSAGE
    private const string MESSAGE = "There is no implicit conversion between '{0}' and '{1}'";
    #endregion

    private IQuickFix[] myQuickFixes;
    private readonly IConditionalTernaryExpression myExpression;
    private readonly IType myThenType;
    private readonly IType myElseType;
    private readonly string myMessage;

    public CannotDetermineTernaryExpressionTypeError(IConditionalTernaryExpression expression, IType thenType, IType elseType)
    {
      myExpression = expression;
      myThenType = thenType;
      myElseType = elseType;
      // ThenType fills {0} and ElseType fills {1}, so with types A and B the tooltip names 'A' and
      // then 'B'; both types must be non-null.
      myMessage = string.Format(MESSAGE, ThenType.PresentableName, ElseType.PresentableName);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

		public override TextRange OriginalRange { get { return Expression.ToTreeNode().GetRange(); } }
    public IConditionalTernaryExpression Expression { get { return myExpression; } }
    public IType ThenType { get { return myThenType; } }
    public IType ElseType { get { return myElseType; } }
    public override IQuickFix[] QuickFixes
    {
      get
      {
        // CastToCommonTypeFix sees only the expression; its availability is decided once, and the
        // cached array is empty when it is unavailable.
        if (myQuickFixes == null)
        {
          ArrayList arrayList = new ArrayList();

          IQuickFix quickFix = new CastToCommonTypeFix(Expression);
          if (quickFix.IsAvailable())
            arrayList.Add(quickFix);

          myQuickFixes = (IQuickFix[]) arrayList.ToArray(typeof(IQuickFix));
        }

        return myQuickFixes;
      }
    }

    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
