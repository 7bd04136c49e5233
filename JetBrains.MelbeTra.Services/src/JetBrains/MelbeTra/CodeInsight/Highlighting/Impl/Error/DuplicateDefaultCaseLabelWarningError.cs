/*
 * Reports a duplicated default label in the same way as DuplicateDefaultCaseLabelError, building
 * the tooltip and range identically, but with WARNING type rather than an underlined error.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class DuplicateDefaultCaseLabelWarningError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Duplicate default case label";

    private readonly ISwitchLabelStatement myLabel;
    private readonly string myMessage;

    public DuplicateDefaultCaseLabelWarningError(ISwitchLabelStatement label)
    {
      myLabel = label;
      // The constant has no placeholders, so the message is the same for every instance.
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
        // The full label statement is marked, looked up through its tree node on each read.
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
        // Only this value differs from the error variant; the message, range and warning kind all
        // match it.
        return HighlightInfoType.WARNING;
      }
    }
  }
}
