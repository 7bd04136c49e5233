/*
 * Reports an event used as the target of an assignment outside its containing class. The tooltip
 * is built once from the event's short name, and the highlighted range is recomputed from the
 * assignment's tree node on each request.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
	internal class AssignmentToEventError : Error
	{
    #region MESSAGE
    private const string MESSAGE = "Event '{0}' is used as an assignment target outside of containing class";
    #endregion

    private readonly IAssignmentExpression myAssignment;
    private readonly IDeclaredElement myReferencedEvent;
    private readonly string myMessage;

    public AssignmentToEventError(IAssignmentExpression assignment, IDeclaredElement referencedEvent)
    {
      myAssignment = assignment;
      myReferencedEvent = referencedEvent;
      myMessage = string.Format(MESSAGE, ReferencedEvent.ShortName);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

		public override TextRange OriginalRange
		{
			get
			{
				// The range runs from the start of the assignment up to and including the first
				// character of its operator: for an assignment starting at offset 10 whose
				// operator starts at 12, it is 10 to 13. The cast requires the tree node to be an
				// IAssignmentExpressionNode.
				return
          new TextRange(
            Assignment.ToTreeNode().GetStartOffset(),
            ((IAssignmentExpressionNode) Assignment.ToTreeNode()).Operator.GetStartOffset()+1
          );
			}
		}

    public IAssignmentExpression Assignment { get { return myAssignment; } }
    public IDeclaredElement ReferencedEvent { get { return myReferencedEvent; } }
    public override HighlightInfoType Type
    {
      get
      { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
