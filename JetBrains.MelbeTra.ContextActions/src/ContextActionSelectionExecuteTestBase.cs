/*
 * Sets the editor selection for context-action tests that act on a selected span, and defines a
 * pair of a caret position with a parameter string. InitTextControl selects the span between the
 * "selb" and "sele" markers of the test data, after GetSelectionRange has checked that each marker
 * occurs exactly once.
 */
using System;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions
{
  public abstract class ContextActionSelectionExecuteTestBase : ContextActionExecuteTestBase {
    protected override String InitTextControl(ITextControl control) {
      control.SelectionModel.SetRange(GetSelectionRange());
      return null;
    }

    private TextRange GetSelectionRange() {
      var selStart = GetNamedPosition("selb");
      Assert.AreEqual(selStart.Count, 1, "Only one position begin");
      var selEnd = GetNamedPosition("sele");
      Assert.AreEqual(selEnd.Count, 1, "Only one position end");
      // Both markers are cast to ParametrisedCaretPosition to read their offsets; e.g. selb at 10
      // and sele at 25 give a range of length 15.
      var selRange = new TextRange(((ParametrisedCaretPosition)(selStart[0])).Position.Offset, ((ParametrisedCaretPosition)(selEnd[0])).Position.Offset);
      // Equal marker offsets give length 0 and fail here, so the selection is never empty.
      Assert.IsTrue(selRange.IsValid && selRange.Length > 0, "Invalid range");
      return selRange;
    }
  }

  public class ParametrisedCaretPosition {
    private readonly CaretPosition myPosition;
    private readonly string myParameter;

    public ParametrisedCaretPosition(CaretPosition position, string parameter) {
      this.myPosition = position;
      this.myParameter = parameter;
    }

    public CaretPosition Position {
      get { return myPosition; }
    }

    public string Parameter {
      get { return myParameter; }
    }
  }
}
