/*
 * Reports a switch section that lacks a break, underlining the whole label node and offering at
 * most one quick fix that adds the break. The label passed to the constructor is the only input:
 * the tooltip is fixed text, and the fix list is built on the first QuickFixes read and then
 * reused.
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
  /// <summary>
  /// Highlights a switch label whose section falls through without a break; the whole label is
  /// underlined.
  /// </summary>
  internal class BreakStatementMissing1Error : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Break statement is missing";
    #endregion

    private IQuickFix[] myQuickFixes;
    private readonly ISwitchLabelStatement mySwitchLabel;
    private readonly string myMessage;

    public BreakStatementMissing1Error(ISwitchLabelStatement switchLabel)
    {
      mySwitchLabel = switchLabel;
      myMessage = string.Format(MESSAGE);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

    public override TextRange OriginalRange { get { return SwitchLabel.ToTreeNode().GetRange(); } }
    public ISwitchLabelStatement SwitchLabel { get { return mySwitchLabel; } }
    public override IQuickFix[] QuickFixes
    {
      get
      {
        // The fix is created and checked only once, so if it later becomes available, the cached
        // array does not show it.
        if (myQuickFixes == null)
        {
          ArrayList arrayList = new ArrayList();

          // The single fix is built for the label.
          IQuickFix quickFix = new AddBreakFix(SwitchLabel);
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
