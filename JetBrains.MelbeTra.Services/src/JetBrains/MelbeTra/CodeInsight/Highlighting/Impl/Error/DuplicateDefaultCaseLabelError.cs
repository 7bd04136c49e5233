/*
 * Flags a second default label in a switch as an underlined error, marking the full label
 * statement under a message with no placeholders.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class DuplicateDefaultCaseLabelError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Duplicate default case label";

    /// <summary>
    /// The only input; the highlight range is derived from this label, and the tooltip comes from
    /// the constant message.
    /// </summary>
    private readonly ISwitchLabelStatement myLabel;
    private readonly string myMessage;

    public DuplicateDefaultCaseLabelError(ISwitchLabelStatement label)
    {
      myLabel = label;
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
        // The range is recomputed from the label's tree node on every read rather than stored.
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
