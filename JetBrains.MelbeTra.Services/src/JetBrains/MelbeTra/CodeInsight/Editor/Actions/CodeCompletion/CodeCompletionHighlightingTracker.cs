/*
 * Keeps a completion replace-range highlight in an editor while a lookup item is selected. The
 * range runs from the caret to the end of the item's visual replace range. AddHighlighter adds it
 * and starts listening for caret moves, each of which rebuilds the highlight for the new caret
 * position, and RemoveHighlighter takes it down and stops listening.
 */
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;

using MelbeTra;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
  public class CodeCompletionHighlightingTracker {
    public IEditor Editor {
      get {
        return myEditor;
      }
    }

    private IEditor myEditor;
    private ILookupItem myLookupItem;
    /// <summary>
    /// Null while no highlight is shown; the caret handler uses this to decide whether to rebuild.
    /// </summary>
    private IRangeHighlighter myHighlighter;
    private PrefixTracker myPrefixTracker;

    public CodeCompletionHighlightingTracker(IEditor editor, ILookupItem lookupItem, PrefixTracker tracker) {
      Logger.Assert(editor != null);
      Logger.Assert(lookupItem != null);
      Logger.Assert(tracker != null);

      myEditor = editor;
      myLookupItem = lookupItem;
      myPrefixTracker = tracker;
    }

    /// <summary>
    /// Must not be called twice without RemoveHighlighter; the caret handler is subscribed only
    /// when a highlight was added, and removal unsubscribes it even when a caret move has dropped
    /// the highlight.
    /// </summary>
    public void AddHighlighter() {
      Logger.Assert(myHighlighter == null);
      TextRange range = EvaluateTextRange();
      if (range == TextRange.InvalidRange) {
        return;
      }
      myHighlighter = myEditor.HighlightModel.AddHighlighter(range, HighlightInfoType.COMPLETION_REPLACE_RANGE);
      myEditor.CaretModel.CaretMoved += new CaretMovedEventHandler(CaretModel_CaretMoved);
    }
    public void RemoveHighlighter() {
      if (myHighlighter != null) {
        myEditor.HighlightModel.RemoveHighlighter(myHighlighter);
        myHighlighter = null;
      }
      // A new delegate built from the same method on the same object compares equal, so this
      // unsubscribes the handler added earlier; if none was added, nothing changes.
      myEditor.CaretModel.CaretMoved -= new CaretMovedEventHandler(CaretModel_CaretMoved);
    }

    /// <summary>
    /// Example: caret at 12 and a replace range ending at 18 give the range 12 to 18; a caret past
    /// the end gives a negative length and the invalid range.
    /// </summary>
    private TextRange EvaluateTextRange() {
      TextRange replaceRange = myLookupItem.GetVisualReplaceRange(Editor, myPrefixTracker.PrefixRange);
      TextRange range = new TextRange(Editor.CaretModel.GetOffset(), replaceRange.EndOffset);
      if (range.Length < 0) {
        return TextRange.InvalidRange;
      }
      return range;
    }

    /// <summary>
    /// The highlight is re-added only for a positive length, so a caret at or past the range end
    /// leaves no highlight, and later caret moves do nothing until the next AddHighlighter.
    /// </summary>
    private void CaretModel_CaretMoved(CaretMovedEventArgs e) {
      if(myHighlighter != null) {
        myEditor.HighlightModel.RemoveHighlighter(myHighlighter);
        myHighlighter = null;
        TextRange range = EvaluateTextRange();
        if (range.Length > 0) {
          myHighlighter = myEditor.HighlightModel.AddHighlighter(range, HighlightInfoType.COMPLETION_REPLACE_RANGE);
          Logger.Assert(myHighlighter != null);
        }
      }
    }
  }
}
