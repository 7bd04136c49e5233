/*
 * Flags a case label placed outside a switch statement as an underlined error, keeping the label
 * so the highlight range can be read from its tree node.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class CaseLabelOutsideSwitchError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Case label can be used in switch statement only";

    private readonly ISwitchLabelStatement myLabel;
    private readonly string myMessage;

    public CaseLabelOutsideSwitchError(ISwitchLabelStatement label)
    {
      myLabel = label;
      // The constant has no placeholders, so formatting it with no arguments returns the text
      // unchanged.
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
        // The range spans the entire label statement node and is looked up again on each read.
        return Label.ToTreeNode().GetRange();
      }
    }

    public ISwitchLabelStatement Label
    {
      get
      {
        return myLabel;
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
