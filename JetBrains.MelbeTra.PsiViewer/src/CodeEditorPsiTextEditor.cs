/*
 * Tracks whichever editor text control the editor manager reports as opened or focused, and
 * exposes that control's text, selection and change notifications. The constructor subscribes to
 * three editor manager events and binds the currently active control, and Dispose removes those
 * subscriptions along with the document handler. At most one control is bound at a time, and its
 * document's change event is forwarded as TextChanged. Rebinding to another control also raises
 * TextChanged, so listeners reread the text from the new source.
 */
using System;
using JetBrains.MelbeTra.EditorManager;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.PsiViewer
{
  class CodeEditorPsiTextEditor : IPsiTextEditor, IDisposable
  {
    private ITextControl myBoundTextControl;
    private ISolution mySolution;
    public CodeEditorPsiTextEditor(ISolution solution)
		{
			mySolution = solution;
			EditorManager.EditorManager editorManager = EditorManager.EditorManager.GetInstance(solution);
			editorManager.TextControlOpened += AttachToEditor;
			editorManager.TextControlClosing += DetachFromEditor;
			editorManager.TextControlGotFocus += AttachToEditor;
			BindTextControl(editorManager.GetActiveTextControl());
		}

		private void BindTextControl(ITextControl control)
		{
			// Unbinding first keeps the handler on one document only. Refocusing the bound control
			// unbinds and rebinds it, so the handler is never added twice.
			UnbindTextControl();
			if (control != null)
			{
				myBoundTextControl = control;
				myBoundTextControl.Document.DocumentChanged += OnDocumentChanged;
			}
		}

    private void OnDocumentChanged(DocumentChangeEventArgs d)
    {
      if (myTextChanged != null)
      {
        myTextChanged();
      }
    }

		private void UnbindTextControl()
		{
			if (myBoundTextControl != null)
			{
				myBoundTextControl.Document.DocumentChanged -= OnDocumentChanged;
				this.myBoundTextControl = null;
			}
		}

    public void Dispose()
    {
      EditorManager.EditorManager editorManager = EditorManager.EditorManager.GetInstance(mySolution);
      editorManager.TextControlOpened -= AttachToEditor;
      editorManager.TextControlClosing -= DetachFromEditor;
      editorManager.TextControlGotFocus -= AttachToEditor;
      UnbindTextControl();
    }

    public string GetText()
    {
      if (myBoundTextControl != null)
      {
        return myBoundTextControl.Document.GetText();
      }
      // Null when no control is bound, for example when none was active at construction and none
      // has opened or gained focus since.
      return null;
    }

    private TextChangeHandler myTextChanged;
    public event TextChangeHandler TextChanged
    {
      // Synchronized makes add and remove lock on this instance.
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      add
      {
        myTextChanged += value;
      }
      [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
      remove
      {
        myTextChanged -= value;
      }
    }

    private void AttachToEditor(ITextControl editor)
		{
			BindTextControl(editor);
			if (myTextChanged != null)
			{
				myTextChanged();
			}
		}

		private void DetachFromEditor(ITextControl editor)
		{
			// Closing any other control leaves the current binding in place.
			if (editor == myBoundTextControl)
				UnbindTextControl();
		}

    public TextRange GetSelection()
    {
			TextRange range = myBoundTextControl.SelectionModel.Range;
			if (range != TextRange.InvalidRange)
			{
				return range;
			}
			// selection empty, construct a range by caret position
			return new TextRange(myBoundTextControl.CaretModel.Offset);
		}

    public void Select(TextRange tr)
    {
      myBoundTextControl.SelectionModel.SetRange(tr);
    }
  }
}
