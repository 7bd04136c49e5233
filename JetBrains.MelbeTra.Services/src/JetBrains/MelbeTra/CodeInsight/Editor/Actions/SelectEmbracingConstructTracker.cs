/*
 * Records a stack of selection expansions as pairs of the range before and after each step, so the
 * steps can be undone one at a time. A caller stores the current range with
 * StartSelectEmbracingConstruct, and FinishSelectEmbracingConstruct then pushes it together with
 * the expanded range. Pop gives back the earlier range only while the editor still shows the range
 * from the top entry. Switching editors, editing the document or changing the visible area clears
 * the history, as does any caret or selection change that does not match the top entry.
 */
using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
  public class SelectEmbracingConstructTracker : IShellComponent, IActiveEditorTracker
  {
    private struct TrackedSelection
    {
      public TextRange oldSelection, newSelection;

      public TrackedSelection(TextRange oldSelection, TextRange newSelection)
      {
        this.oldSelection = oldSelection;
        this.newSelection = newSelection;
      }
    }

    /// <summary>
    /// Holds TrackedSelection values, with the most recent expansion on top.
    /// </summary>
    Stack myConstructs = new Stack();
    TextRange myOldSelection = TextRange.InvalidRange;

    public static SelectEmbracingConstructTracker GetInstance()
    {
      return (SelectEmbracingConstructTracker)Shell.Shell.Instance.GetComponent(typeof(SelectEmbracingConstructTracker));
    }

    private void Reset()
    {
      myConstructs.Clear();
    }

    public void StartSelectEmbracingConstruct(TextRange oldRange)
    {
      myOldSelection = oldRange;
    }

    public void FinishSelectEmbracingConstruct(TextRange newRange)
    {
      // Pairs the new range with whatever the last Start call stored, so Start must come first;
      // otherwise the old range is stale or TextRange.InvalidRange.
      myConstructs.Push( new TrackedSelection(myOldSelection, newRange) );
    }

    public TextRange Pop(TextRange curRange)
    {
      if (myConstructs.Count == 0)
        return TextRange.InvalidRange;

      TrackedSelection construct = (TrackedSelection)myConstructs.Pop();
      // The entry has already been popped here. If the current range differs from what was
      // recorded, the selection was changed by something else, so the whole history is dropped.
      if (construct.newSelection != curRange) {
        Reset();
        return TextRange.InvalidRange;
      }

      return construct.oldSelection;
    }

    public bool IsAvailable() { 
      return myConstructs.Count > 0;
    }

    #region IActiveEditorTracker implementation

    public void Init()
    {
      ActiveEditorTrackerManager.GetInstance().RegisterTracker(this);
    }

    public void OnShellStartup()
    {}
    public void Dispose()
    {}

    public void OnEditorChanged(IEditor editor)
    {
      Reset();
    }

    public void OnCaretMoved(CaretMovedEventArgs args)
    {
      if (myConstructs.Count > 0) {
        TrackedSelection construct = (TrackedSelection)myConstructs.Peek();
        // Only a caret move to the start offset of the latest expanded range keeps the history; a
        // move to any other offset clears it.
        if (construct.newSelection.StartOffset == args.NewOffset) {
          return;
        }
        Reset();
      }
    }

    public void OnDocumentModified(DocumentChangeEventArgs args)
    {
      Reset();
    }

    public void OnVisibleAreaChanged(VisibleAreaChangedEventArgs args)
    {
      Reset();
    }

    public void OnSelectionChanged(SelectionChangedEventArgs args)
    {
      if (myConstructs.Count > 0) {
        TrackedSelection construct = (TrackedSelection)myConstructs.Peek();
        // A selection change that goes to or from the latest tracked range leaves the history
        // intact.
        if (construct.newSelection == args.NewSelection || construct.newSelection == args.OldSelection) {
          return;
        }
        Reset();
      }
    }

    #endregion
  }
}
