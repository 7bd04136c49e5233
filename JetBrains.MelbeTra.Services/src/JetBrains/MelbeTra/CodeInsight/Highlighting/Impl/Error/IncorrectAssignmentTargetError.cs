/*
 * Reports an expression that cannot serve as an assignment target, highlighting the whole
 * destination expression with a fixed message and no quick fixes.
 */
using System;

using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectAssignmentTargetError : Error
  {
    private const string MESSAGE = "This expression cannot be used as an assignment target";

    private readonly JetBrains.MelbeTra.Psi.IExpression myDestination;
    private readonly string myMessage;

    public IncorrectAssignmentTargetError(JetBrains.MelbeTra.Psi.IExpression destination)
    {
      myDestination = destination;
      myMessage = String.Format(MESSAGE);
    }

    protected override string ToolTip
    {
      get { return myMessage; }
    }

    public override WarningHighlightingKind WarningKind
    {
      get { return WarningHighlightingKind.NONE; }
    }

    public override TextRange OriginalRange
    {
      // The range is read from the destination's tree node on each request rather than stored.
      get { return Destination.ToTreeNode().GetRange(); }
    }

    public JetBrains.MelbeTra.Psi.IExpression Destination
    {
      get { return myDestination; }
    }


    public override JetBrains.MelbeTra.Editor.HighlightInfoType Type
    {
      get { return JetBrains.MelbeTra.Editor.HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
