/*
 * Reports a compound assignment whose source type cannot be converted to its target type, using
 * the same message text as the plain assignment error. The whole assignment expression is
 * highlighted. Unlike IncorrectAssignmentTypeError, this class offers no quick fixes of its own.
 */
using System;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectCompoundAssignmentTypeError : Error
  {
    private const string MESSAGE = "Cannot convert source type '{0}' to target type '{1}'";

    private readonly JetBrains.MelbeTra.Psi.IAssignmentExpression myExpression;
    private readonly JetBrains.MelbeTra.Psi.IType mySourceType;
    private readonly JetBrains.MelbeTra.Psi.IType myTargetType;
    private readonly string myMessage;

    public IncorrectCompoundAssignmentTypeError(JetBrains.MelbeTra.Psi.IAssignmentExpression expression, JetBrains.MelbeTra.Psi.IType sourceType, JetBrains.MelbeTra.Psi.IType targetType)
    {
      myExpression = expression;
      mySourceType = sourceType;
      myTargetType = targetType;

      // Both types come from the caller rather than from Expression, so the message shows exactly
      // the pair the caller checked, with the source type first.
      myMessage = String.Format(MESSAGE, SourceType.GetLongPresentableName(), TargetType.GetLongPresentableName());
    }

    protected override string ToolTip
    {
      get { return myMessage; }
    }

    public override WarningHighlightingKind WarningKind
    {
      get { return WarningHighlightingKind.NONE; }
    }

    public override JetBrains.MelbeTra.Util.TextRange OriginalRange
    {
      // The range is the whole compound assignment node, operator and both operands included.
      get { return Expression.ToTreeNode().GetRange(); }
    }

    public JetBrains.MelbeTra.Psi.IAssignmentExpression Expression
    {
      get { return myExpression; }
    }

    public JetBrains.MelbeTra.Psi.IType SourceType
    {
      get { return mySourceType; }
    }

    public JetBrains.MelbeTra.Psi.IType TargetType
    {
      get { return myTargetType; }
    }


    public override JetBrains.MelbeTra.Editor.HighlightInfoType Type
    {
      get { return JetBrains.MelbeTra.Editor.HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
