/*
 * Flags a switch block that lacks a case label as an underlined error, keeping the block and a
 * fixed message.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class CaseLabelIsMissingError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Case label is missing";

    private readonly IBlock mySwitchBlock;
    private readonly string myMessage;

    public CaseLabelIsMissingError(IBlock switchBlock)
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
        return WarningHighlightingKind.NONE;
      }
    }

    public override TextRange OriginalRange
    {
      get
      {
        // Only the block's opening brace is marked, not the whole body. The cast assumes the
        // block's tree node implements IBlockNode and throws InvalidCastException if it does not.
        return ((IBlockNode)SwitchBlock.ToTreeNode()).LBrace.GetRange();
      }
    }

    public IBlock SwitchBlock
    {
      get
      {
        return mySwitchBlock;
      }
    }

    public override HighlightInfoType Type
    {
      get
      {
        return HighlightInfoType.ERROR_UNDERLINED;
      }
    }
  }
}
