/*
 * Flags a case label whose constant duplicates another label's value as an underlined error. The
 * tooltip names the value, and the whole label statement is underlined.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class DuplicateCaseLabelError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Duplicate case label {0}";

    private readonly ISwitchLabelStatement myLabel;
    private readonly ConstantValue myValue;
    private readonly string myMessage;

    public DuplicateCaseLabelError(ISwitchLabelStatement label, ConstantValue value)
    {
      myLabel = label;
      myValue = value;
      // The ConstantValue is inserted through its string conversion, so the tooltip shows whatever
      // its ToString produces; a value that prints as 3 gives "Duplicate case label 3".
      myMessage = string.Format(MESSAGE, Value);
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

    public ConstantValue Value
    {
      get
      {
        return myValue;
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
