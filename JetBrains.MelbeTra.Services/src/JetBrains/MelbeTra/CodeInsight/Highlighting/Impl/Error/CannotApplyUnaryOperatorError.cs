/*
 * Reports a unary operator that cannot be applied to its operand type, underlining the whole unary
 * expression. The tooltip is formatted once in the constructor from the sign and the operand
 * type's presentable name, so the operand type must be non-null when the object is built.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  /// <summary>
  /// Highlights a unary expression whose operand type has no applicable operator. It offers no
  /// quick fixes.
  /// </summary>
  internal class CannotApplyUnaryOperatorError : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Cannot apply operator '{0}' to operand of type '{1}'";
    #endregion

    private readonly IExpression myUnaryExpression;
    private readonly IType myOperandType;
    /// <summary>
    /// Stored as given and inserted verbatim into the message; it is never checked against the
    /// operator actually written in the expression.
    /// </summary>
    private readonly string mySign;
    private readonly string myMessage;

    public CannotApplyUnaryOperatorError(IExpression unaryExpression, IType operandType, string sign)
    {
      myUnaryExpression = unaryExpression;
      myOperandType = operandType;
      mySign = sign;
      // For example, "Cannot apply operator '!' to operand of type 'int'".
      myMessage = string.Format(MESSAGE, Sign, OperandType.PresentableName);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

		/// <summary>
		/// Covers the entire expression, operand included, not only the operator sign.
		/// </summary>
		public override TextRange OriginalRange { get { return UnaryExpression.ToTreeNode().GetRange(); } }
    public IExpression UnaryExpression { get { return myUnaryExpression; } }
    public IType OperandType { get { return myOperandType; } }
    public string Sign { get { return mySign; } }
    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
