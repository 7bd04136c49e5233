/*
 * Adapts a WinForms TextBox to IPsiTextEditor, caching its text and translating offsets between
 * the box and the document by the number of '\n' characters before them. The cache is cleared on
 * every TextBox change, just before TextChanged is raised.
 */
using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;

namespace MelbeTra
{
  internal class TextBoxPsiTextEditor: IPsiTextEditor, IDisposable
	{
    private TextBox myTextBox;
    
    /// <summary>
    /// Null means stale, and GetText rebuilds it on the next call.
    /// </summary>
    private string myCachedText = null;
    
    public TextBoxPsiTextEditor(TextBox textBox)
    {
      myTextBox = textBox;
      myTextBox.TextChanged += new EventHandler(myTextBox_TextChanged);
    }

    public void Dispose()
    {
      // Only detaches the handler; the TextBox itself is not disposed here.
      myTextBox.TextChanged -= new EventHandler(myTextBox_TextChanged);
    }

    /// <summary>
    /// Gets current document contents.
    /// </summary>
    /// <returns>Document contents.</returns>
    public string GetText()
    {
      if (myCachedText == null)
        myCachedText = new TextStringReader(myTextBox.Text).ReadToEnd();
      
      return myCachedText;
    }

    private int GetLineNumByOffset(string text, int offset)
    {
      int line = 0;
      // Counts '\n' at indices 0 through offset inclusive, so for "a\nb\nc" offset 2 gives 1 and
      // offset 3 gives 2.
      for (int i=0; i < text.Length && i <= offset; i++)
      {
        if (text[i] == '\n')
          line++;
      }
      return line;
    }

    /// <summary>
    /// Gets the selected part of the document.
    /// </summary>
    /// <returns>Selection.</returns>
    public TextRange GetSelection()
    {
      int caretOff = myTextBox.SelectionStart;
      int line = GetLineNumByOffset(myTextBox.Text, caretOff);
      int endLine = GetLineNumByOffset(myTextBox.Text, caretOff + myTextBox.SelectionLength);
      // Subtracts one per line break, so for box text "ab\r\ncd" with SelectionStart 4, the '\n'
      // at index 3 gives a start of 3.
      return new TextRange(caretOff - line, caretOff + myTextBox.SelectionLength - endLine);
    }

    /// <summary>
    /// Selects a given segment of text.
    /// </summary>
    /// <param name="tr">Text that should be selected.</param>
    public void Select(TextRange tr)
    {
      // Maps the other way by adding the line breaks found in the cached text before the start and
      // before the end.
      int line = GetLineNumByOffset(GetText(), tr.StartOffset - 1);
      int endLine = GetLineNumByOffset(GetText(), tr.StartOffset + tr.Length - 1);
      myTextBox.Select(tr.StartOffset + line, tr.Length + endLine - line);
      myTextBox.ScrollToCaret();
    }
    
    public event TextChangeHandler TextChanged;
    

    private void myTextBox_TextChanged(object sender, EventArgs e)
    {
      myCachedText = null;
      TextChangeHandler handler = TextChanged;
      if (handler != null)
        handler();
    }
	}
}
