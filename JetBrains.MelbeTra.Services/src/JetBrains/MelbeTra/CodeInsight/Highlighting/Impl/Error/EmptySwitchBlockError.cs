/*
 * Marks an empty switch block as dead code and can offer a fix that generates switch labels. The
 * block is the only input: it supplies the range and seeds the fix. The fix list is built lazily
 * on first read and cached.
 */
using System;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class EmptySwitchBlockError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Empty switch block";
    /// <summary>
    /// Null until QuickFixes is first read; after that it holds the cached array.
    /// </summary>
    private IQuickFix[] myQuickFixes;

    private readonly IBlock mySwitchBlock;
    private readonly string myMessage;

    public EmptySwitchBlockError(IBlock switchBlock)
    {
      mySwitchBlock = switchBlock;
      myMessage = string.Format(MESSAGE);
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
        // Unlike the other highlights here, the kind is UNREACHABLE_CODE, paired with the DEADCODE
        // type.
        return WarningHighlightingKind.UNREACHABLE_CODE;
      }
    }

    public override TextRange OriginalRange
    {
      get
      {
        return SwitchBlock.ToTreeNode().GetRange();
      }
    }

    public IBlock SwitchBlock
    {
      get
      {
        return mySwitchBlock;
      }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        if (myQuickFixes == null)
        {
          var list = new System.Collections.ArrayList();
          // The single candidate fix is kept only if IsAvailable returns true. Otherwise the
          // cached array is empty, not null, and later reads return it unchanged.
          IQuickFix quickFix = new GenerateSwitchLabelsFix(SwitchBlock);
          if (quickFix.IsAvailable())
            list.Add(quickFix);
          myQuickFixes = (IQuickFix[]) list.ToArray(typeof(IQuickFix));
        }
        return myQuickFixes;
      }
    }

    public override HighlightInfoType Type
    {
      get
      {
        return HighlightInfoType.DEADCODE;
      }
    }
  }
}
