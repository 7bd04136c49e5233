/*
 * Adapts a text control to IPsiTextEditor. It reads the document text and the selection model's
 * range directly, with no offset conversion, and relays document changes as TextChanged.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MelbeTra.PsiViewer
{
    internal class TextControlPsiTextEditor : IPsiTextEditor
    {
        private ITextControl myTextControl;

        public TextControlPsiTextEditor(ITextControl textControl)
        {
            myTextControl = textControl;
            // The subscription lasts until Dispose, which the viewer model calls when it replaces
            // this editor.
            myTextControl.Document.DocumentChanged += OnDocumentChanged;
        }

        private void OnDocumentChanged(DocumentChangeEventArgs obj)
        {
            if (TextChanged != null)
                TextChanged();
        }

        public string GetText()
        {
            return myTextControl.Document.GetText();
        }

        public TextRange GetSelection()
        {
            return myTextControl.SelectionModel.Range;
        }

        public void Select(TextRange tr)
        {
           myTextControl.SelectionModel.SetRange(tr);
        }

        public event TextChangeHandler TextChanged;

        public void Dispose()
        {
            myTextControl.Document.DocumentChanged -= OnDocumentChanged;
        }
    }
}
