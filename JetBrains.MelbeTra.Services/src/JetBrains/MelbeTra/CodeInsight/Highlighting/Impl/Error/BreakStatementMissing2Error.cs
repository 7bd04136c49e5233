/*
 * Flags a missing break in a switch statement and places the underline on the closing brace of the
 * switch block rather than on any one case. It offers AddBreakFix for the whole statement when
 * that fix is available.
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
  internal class BreakStatementMissing2Error : Error
  {
    #region MESSAGE
    private const string MESSAGE = "Break statement is missing";
    #endregion

    private IQuickFix[] myQuickFixes;
    private readonly ISwitchStatement mySwitchStatement;
    private readonly string myMessage;

    public BreakStatementMissing2Error(ISwitchStatement switchStatement)
    {
      mySwitchStatement = switchStatement;
      myMessage = string.Format(MESSAGE);
    }

    protected override string ToolTip { get { return myMessage; } }

    public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

		/// <summary>
		/// The Block's tree node must be an IBlockNode with an RBrace; the range is just that brace
		/// token and is recomputed on each read.
		/// </summary>
		public override TextRange OriginalRange { get { return ((IBlockNode) SwitchStatement.Block.ToTreeNode()).RBrace.GetRange(); } }
    public ISwitchStatement SwitchStatement { get { return mySwitchStatement; } }
    public override IQuickFix[] QuickFixes
    {
      get
      {
        // The single fix is checked once and cached; when it is unavailable, the result is an
        // empty array.
        if (myQuickFixes == null)
        {
          ArrayList arrayList = new ArrayList();

          IQuickFix quickFix = new AddBreakFix(SwitchStatement);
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
