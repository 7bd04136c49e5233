/*
 * Reports a duplicated case label value with the same message, inputs and range as
 * DuplicateCaseLabelError, but with WARNING type instead of an underlined error.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class DuplicateCaseLabelWarningError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Duplicate case label {0}";

    private readonly ISwitchLabelStatement myLabel;
    private readonly ConstantValue myValue;
    private readonly string myMessage;

    public DuplicateCaseLabelWarningError(ISwitchLabelStatement label, ConstantValue value)
    {
      myLabel = label;
      myValue = value;
      // The value is formatted once here; a null value formats as an empty string, which leaves
      // "Duplicate case label " with a trailing space.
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
        // The whole label statement is marked, not only its value.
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
        return HighlightInfoType.WARNING;
      }
    }
  }
}
