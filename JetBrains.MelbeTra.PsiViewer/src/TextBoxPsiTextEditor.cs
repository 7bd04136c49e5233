/*
 * Adapts a WinForms TextBox to IPsiTextEditor. Offsets are converted between the TextBox's own
 * positions and positions in the text that GetText returns, shifting by one position for each '\n'
 * before the offset. That text is cached until the box raises TextChanged.
 */
using System;
using System.Windows.Forms;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MelbeTra.PsiViewer
{
    internal class TextBoxPsiTextEditor : IPsiTextEditor
    {
        private TextBox myTextBox;
        /// <summary>
        /// Null means the cache must be rebuilt. It is cleared on every TextChanged.
        /// </summary>
        private String myCachedText;

        public TextBoxPsiTextEditor(TextBox textBox)
        {
            myTextBox = textBox;
            myTextBox.TextChanged += myTextBox_TextChanged;
        }

        public void Dispose()
        {
            myTextBox.TextChanged -= myTextBox_TextChanged;
        }

        public String GetText()
        {
            if (myCachedText == null)
            {
                myCachedText = new TextStringReader(myTextBox.Text).ReadToEnd();
            }

            return myCachedText;
        }

        /// <summary>
        /// Counts '\n' characters at indices 0 through offset inclusive, stopping at the end of the
        /// text. A negative offset gives 0.
        /// </summary>
        private int GetLineNumByOffset(String text, int offset)
        {
            int lineNum = 0;
            for (int i = 0; (i < text.Length) && (i <= offset); i++)
                if (text[i] == '\n')
                    lineNum++;

            return lineNum;
        }

        public TextRange GetSelection()
        {
            int offset = myTextBox.SelectionStart;
            int startLineNum = GetLineNumByOffset(myTextBox.Text, offset);
            int endLineNum = GetLineNumByOffset(myTextBox.Text, offset + myTextBox.SelectionLength);
            // With a '\n' at index 3 and SelectionStart 5, one newline is counted, so the returned
            // start is 4.
            return new TextRange(offset - startLineNum,
                                 offset + myTextBox.SelectionLength - endLineNum);
        }

        public void Select(TextRange tr)
        {
            // Counting up to StartOffset - 1 includes only the newlines strictly before the start.
            int startLineNum = GetLineNumByOffset(GetText(), tr.StartOffset - 1);
            int endLineNum = GetLineNumByOffset(GetText(), tr.StartOffset + tr.Length - 1);
            // The reverse of GetSelection. Offset 3 in "ab\ncd" has one '\n' before it, so
            // the TextBox selection starts at 4.
            myTextBox.Select(tr.StartOffset + startLineNum, tr.Length + endLineNum - startLineNum);
            myTextBox.ScrollToCaret();
        }

        public event TextChangeHandler TextChanged;
        private void myTextBox_TextChanged(object sender, EventArgs e)
        {
            myCachedText = null;
            if (TextChanged != null)
                TextChanged();
        }
    }
}
