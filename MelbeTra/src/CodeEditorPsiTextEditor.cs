/*
 * Keeps an IPsiTextEditor view on whichever code editor the shell's editor manager reports as
 * opened or activated, holding at most one bound editor at a time. The constructor subscribes to
 * the manager's open, closing and activate events and binds the current active editor. Each rebind
 * detaches from the old document's DocumentChanged before attaching to the new one, and document
 * changes are re-raised as TextChanged. Dispose must be called to drop the manager subscriptions.
 */
using System;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace MelbeTra
{
  internal class CodeEditorPsiTextEditor: IPsiTextEditor, IDisposable
	{    
    /// <summary>
    /// Null whenever no editor is bound, in which case GetText returns null.
    /// </summary>
    private IEditor myBoundEditor = null;
    
    // bind editor to receive change notifications 
    private void BindEditor(IEditor editor)
    {
      // Unbinding first keeps exactly one DocumentChanged subscription, so rebinding to the same
      // editor does not double the events.
      UnbindEditor();
      
      if (editor != null)
      {
        myBoundEditor = editor;
        myBoundEditor.Document.DocumentChanged += new DocumentChangedEventHandler(CodeEditorPsiTextEditor_DocumentChanged);
      }
    }
    
    private void UnbindEditor()
    {
      if (myBoundEditor != null)
      {
        // Removing a freshly created delegate works because delegates compare equal by target and
        // method.
        myBoundEditor.Document.DocumentChanged -= new DocumentChangedEventHandler(CodeEditorPsiTextEditor_DocumentChanged);
        myBoundEditor = null;
      }
    }

    /// <summary>
    /// Gets current document contents.
    /// </summary>
    /// <returns>Document contents.</returns>
    public string GetText()
    {
      return myBoundEditor != null ? myBoundEditor.Document.GetText() : null;
    }
    
    #region Construction/Destruction
    public CodeEditorPsiTextEditor()
    {
      Shell.Instance.EditorManager.EditorOpened += new EditorOpenedEventHandler(Editor_EditorOpened);
      Shell.Instance.EditorManager.EditorClosing += new EditorClosingEventHandler(Editor_EditorClosing);
      Shell.Instance.EditorManager.EditorActivated += new EditorActivatedEventHandler(Editor_EditorActivated);
      
      BindEditor(Shell.Instance.EditorManager.GetActiveEditor());
    }
    
    public void Dispose()
    {
      Shell.Instance.EditorManager.EditorOpened -= new EditorOpenedEventHandler(Editor_EditorOpened);
      Shell.Instance.EditorManager.EditorClosing -= new EditorClosingEventHandler(Editor_EditorClosing);
      Shell.Instance.EditorManager.EditorActivated -= new EditorActivatedEventHandler(Editor_EditorActivated);
      
      UnbindEditor();
    }
    #endregion
    
    /// <summary>
    /// Gets the selected part of the document.
    /// </summary>
    /// <returns>Selection.</returns>
    public TextRange GetSelection()
    {
      return myBoundEditor.SelectionModel.GetSelection();
    }

    /// <summary>
    /// Selects a given segment of text.
    /// </summary>
    /// <param name="tr">Text that should be selected.</param>
    public void Select(TextRange tr)
    {
      myBoundEditor.SelectionModel.SelectText(tr);
    }
    
    public event TextChangeHandler TextChanged;
    
    private void CodeEditorPsiTextEditor_DocumentChanged(DocumentChangeEventArgs args)
    {
      if (TextChanged != null) TextChanged();
    }

    private void Editor_EditorOpened(IEditor editor)
    {
      BindEditor(editor);
      // Raised after rebinding so listeners re-read the text of the newly bound document.
      if (TextChanged != null) TextChanged();
    }

    private void Editor_EditorClosing(IEditor editor)
    {
      // Closing a different editor leaves the binding alone, and no TextChanged is raised here.
      if (editor == myBoundEditor)
        UnbindEditor();
    }

    private void Editor_EditorActivated(IEditor editor)
    {
      BindEditor(editor);
      if (TextChanged != null) TextChanged();
    }
	}
}
