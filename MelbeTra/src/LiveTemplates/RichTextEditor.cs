/*
 * Adapts an ExtendedRichText control to ITextEditor. Text edits are forwarded as TextChanged
 * through a debouncing Alarm, and mouse moves are forwarded as MouseMove with this editor as
 * sender. SetColor and SetFlags format a range by briefly moving the control's selection and then
 * restoring it. BeginHighlight and EndHighlight share myWasFocused to drop focus during
 * highlighting and restore it afterwards, so the two calls must be made in pairs and not nested.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using JetBrains.MelbeTra.Util;

namespace MelbeTra.LiveTemplates
{
  /// <summary>
  /// Implements ITextEditor inteface over ExtendedRichText.
  /// </summary>
  public class RichTextEditor : ITextEditor
  {
    private ExtendedRichText myRichTextBox;
    private bool myWasFocused;
    /// <summary>
    /// Delays TextChanged notification after typing.
    /// </summary>
    private Alarm myAlarm = new Alarm();

    public RichTextEditor(ExtendedRichText richTextBox) 
    {
	    myRichTextBox = richTextBox;
	    myRichTextBox.TextChanged += new EventHandler(OnTextChanged);
	    myRichTextBox.MouseMove += new MouseEventHandler(OnMouseMoved);
    }

    private void OnMouseMoved(object sender, MouseEventArgs e)
    {
    	InvokeMouseMove(e);
    }

    private void OnTextChanged(object sender, EventArgs e)
    {
      // Each edit cancels any queued request and queues a new one with a delay of 100. The request
      // queued by the last edit of a burst is the one that raises TextChanged.
      myAlarm.CancelAllRequests();
      myAlarm.AddRequest(new AlarmRequest(InvokeTextChanged), 100);
    }

    #region ITextEditor Members

    public event EventHandler TextChanged;

    public event MouseEventHandler MouseMove;

    public string GetText()
    {
      return myRichTextBox.Text;
    }

    public void SetText(string text)
    {
      myRichTextBox.Text = text;
    }

    public void SetColor(TextRange textRange, Color color)
    {
      // The user's selection is saved and restored around the change, because colouring works by
      // selecting the range.
      int selectionStart = myRichTextBox.SelectionStart;
      int selectionLength = myRichTextBox.SelectionLength;
      
      myRichTextBox.SelectionStart = textRange.StartOffset;
      myRichTextBox.SelectionLength = textRange.Length;
      myRichTextBox.SelectionColor = color;

      myRichTextBox.SelectionStart = selectionStart;
      myRichTextBox.SelectionLength = selectionLength;
    }

    public void SetFlags(TextRange textRange, bool underline)
    {
      int selectionStart = myRichTextBox.SelectionStart;
      int selectionLength = myRichTextBox.SelectionLength;
      
      myRichTextBox.SelectionStart = textRange.StartOffset;
      myRichTextBox.SelectionLength = textRange.Length;
      // Replaces the range's font with the box's base font in either underline or regular style.
      // This clears any other style on that range.
      myRichTextBox.SelectionFont = new Font(myRichTextBox.Font, underline ? FontStyle.Underline : FontStyle.Regular);

	    // Restores the saved selection only when the saved start and length are non-negative.
	    if (selectionStart >= 0)
	    myRichTextBox.SelectionStart = selectionStart;
	    if (selectionLength >= 0)
    	myRichTextBox.SelectionLength = selectionLength;
    }

    #endregion

    private void InvokeTextChanged()
    {
      if (TextChanged != null)
        TextChanged(this, EventArgs.Empty);
    }

    private void InvokeMouseMove(MouseEventArgs args)
    {
    	if (MouseMove != null)
    		MouseMove(this, args);
    }

    public void BeginHighlight()
    {
      // Remembers whether the box had focus, so EndHighlight gives focus back only when it was
      // taken away here.
      myWasFocused = myRichTextBox.Focused;
      if (myWasFocused) 
        myRichTextBox.RemoveFocus();
    }

    public void EndHighlight()
    {
      if (myWasFocused)
        myRichTextBox.GetFocus();
    }
  }
}
