/*
 * Reports a binary operator applied to operand types it does not accept, underlining the whole
 * expression. The constructor keeps the expression, both operand types and the operator text, and
 * formats the tooltip from them once. QuickFixes lazily offers a cast fix built from the
 * expression alone.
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
  internal class CannotApplyBinaryOperatorError : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Cannot apply operator '{0}' to operands of type '{1}' and '{2}'";
    #endregion

    private IQuickFix[] myQuickFixes;
    private readonly IExpression myExpression;
    private readonly IType myLeftType;
    private readonly IType myRightType;
    private readonly string mySign;
    private readonly string myMessage;

    public CannotApplyBinaryOperatorError(IExpression expression, IType leftType, IType rightType, string sign)
    {
      myExpression = expression;
      myLeftType = leftType;
      myRightType = rightType;
      mySign = sign;
      // Sign fills {0} and the presentable names fill {1} and {2}: for sign "+", left type A and
      // right type B, the tooltip reads Cannot apply operator '+' to operands of type 'A' and 'B'.
      // Both types must be non-null.
      myMessage = string.Format(MESSAGE, Sign, LeftType.PresentableName, RightType.PresentableName);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

		public override TextRange OriginalRange { get { return Expression.ToTreeNode().GetRange(); } }
    public IExpression Expression { get { return myExpression; } }
    public IType LeftType { get { return myLeftType; } }
    public IType RightType { get { return myRightType; } }
    public string Sign { get { return mySign; } }
    public override IQuickFix[] QuickFixes
    {
      get
      {
        // CastInBinaryFix receives only the expression, not the stored types; its availability is
        // checked once, and the result, possibly empty, is cached.
        if (myQuickFixes == null)
        {
          ArrayList arrayList = new ArrayList();

          IQuickFix quickFix = new CastInBinaryFix(Expression);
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
