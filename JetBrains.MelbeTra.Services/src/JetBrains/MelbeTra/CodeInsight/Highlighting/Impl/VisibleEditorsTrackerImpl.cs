/*
 * Keeps a cached array of the editors treated as visible: the active editor first, then every
 * other opened editor. The tracker subscribes to the shell editor manager's activation, opening,
 * closing and focus-loss events. On each event it rebuilds the array and then raises
 * VisibleEditorsChanged, so handlers read the refreshed array through GetVisibleEditors. An editor
 * that is closing is left out through a field that is set only while that one rebuild runs.
 */
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
  public class VisibleEditorsTrackerImpl : IVisibleEditorsTracker
  {
    public VisibleEditorsTrackerImpl()
    {
      Shell.Shell.Instance.EditorManager.EditorActivated += new EditorActivatedEventHandler(EditorManager_EditorActivated);
      Shell.Shell.Instance.EditorManager.EditorOpened += new EditorOpenedEventHandler(EditorManager_EditorOpened);
      Shell.Shell.Instance.EditorManager.EditorClosing += new EditorClosingEventHandler(EditorManager_EditorClosing);
      Shell.Shell.Instance.EditorManager.EditorLostFocus += new EditorLostFocusEventHandler(EditorManager_EditorLostFocus);
      // Fills the cache at once; otherwise GetVisibleEditors would return the empty initial array
      // until the first editor event.
      FindVisibleEditors();
    }
    private void FindVisibleEditors()
    {
      System.Collections.ArrayList list = new System.Collections.ArrayList();
      IEditorManager manager = Shell.Shell.Instance.EditorManager;
      IEditor activeEditor = manager.GetActiveEditor();
      // The active editor goes first, so it is at index 0 whenever it is listed; a closing editor
      // is left out even if it is still active.
      if (activeEditor != null && activeEditor != myClosingEditor)
        list.Add(activeEditor);
      foreach (IEditor editor in manager.GetAllEditors())
      {
        // Skipping the active editor here stops it from being listed twice.
        if (editor != activeEditor)
        {
          if (editor.IsOpened && editor != myClosingEditor)
            list.Add(editor);
        }
      }
      // Replaces the array rather than changing it, so an array already returned by
      // GetVisibleEditors stays as it was.
      myVisibleEditors = (IEditor[]) list.ToArray(typeof(IEditor));
    }

    IEditor[] myVisibleEditors = new IEditor[0];
    private IEditor myClosingEditor;
    private VisibleEditorsChangedHandler myVisibleEditorsChangedEvent;
    private void RaiseVisibleEditorsChanged()
    {
      FindVisibleEditors();
      if (myVisibleEditorsChangedEvent != null)
        myVisibleEditorsChangedEvent(this, System.EventArgs.Empty);
    }
    public IEditor[] GetVisibleEditors()
    {
      return myVisibleEditors;
    }

    public event VisibleEditorsChangedHandler VisibleEditorsChanged
    {
      // Synchronized locks the instance during add and remove, so concurrent subscribers cannot
      // lose an update to the delegate field.
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        myVisibleEditorsChangedEvent += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        myVisibleEditorsChangedEvent -= value;
      }
    }

    private void EditorManager_EditorActivated(IEditor editor)
    {
      RaiseVisibleEditorsChanged();
    }

    private void EditorManager_EditorOpened(IEditor editor)
    {
      RaiseVisibleEditorsChanged();
    }

    private void EditorManager_EditorClosing(IEditor editor)
    {
      // A closing editor may still report itself as open, so it is marked here and filtered out
      // during the rebuild; the finally clears the mark even if a handler throws.
      myClosingEditor = editor;
      try
      {
        RaiseVisibleEditorsChanged();
      }
      finally
      {
        myClosingEditor = null;
      }
    }

    private void EditorManager_EditorLostFocus(IEditor editor)
    {
      RaiseVisibleEditorsChanged();
    }
  }
}
