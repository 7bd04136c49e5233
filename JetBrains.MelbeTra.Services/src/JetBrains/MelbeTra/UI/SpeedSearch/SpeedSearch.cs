using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UI.SpeedSearch
{
  /// <summary>
  /// Typing in a control looks through its elements: each character typed is added to the text shown at the control's
  /// top, and the first element from the selected one on (round to the start) that matches it is selected. While the
  /// text is shown, Down and Up go to the next and previous match, Backspace takes a character off; Escape, any other
  /// key and losing the focus end the search.
  /// </summary>
  public class SpeedSearch
  {
    private readonly Control myControl;
    private readonly TreeSpeedSearchProvider myProvider;
    private readonly Label myLabel = new Label();
    private string myText = "";

    public SpeedSearch(Control control, TreeSpeedSearchProvider provider)
    {
      myControl = control;
      myProvider = provider;
      myLabel.AutoSize = true;
      myLabel.BorderStyle = BorderStyle.FixedSingle;
      myLabel.BackColor = SystemColors.Info;
      myLabel.ForeColor = SystemColors.InfoText;
      myLabel.Visible = false;
      myControl.Controls.Add(myLabel);
      myControl.KeyPress += new KeyPressEventHandler(OnKeyPress);
      myControl.KeyDown += new KeyEventHandler(OnKeyDown);
      myControl.LostFocus += new EventHandler(OnLostFocus);
    }

    private void OnKeyPress(object sender, KeyPressEventArgs e)
    {
      if (Char.IsControl(e.KeyChar) || (myText.Length == 0 && Char.IsWhiteSpace(e.KeyChar)))
        return;
      SetText(myText + e.KeyChar);
      Find(0, 1);
      e.Handled = true;
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
      if (myText.Length == 0)
        return;
      switch (e.KeyCode)
      {
        case Keys.Down:
          Find(1, 1);
          break;
        case Keys.Up:
          Find(-1, -1);
          break;
        case Keys.Back:
          SetText(myText.Substring(0, myText.Length - 1));
          if (myText.Length > 0)
            Find(0, 1);
          break;
        case Keys.Escape:
          SetText("");
          break;
        case Keys.ShiftKey:
          return;
        default:
          SetText("");
          return;
      }
      e.Handled = true;
    }

    private void OnLostFocus(object sender, EventArgs e)
    {
      SetText("");
    }

    private void SetText(string text)
    {
      myText = text;
      myLabel.Text = text;
      myLabel.Visible = text.Length > 0;
      if (myLabel.Visible)
        myLabel.BringToFront();
    }

    /// <summary>
    /// Selects the first match from the element start places after the selected one, going the way step says.
    /// </summary>
    private void Find(int start, int step)
    {
      IList elements = myProvider.GetElements();
      if (elements.Count == 0)
        return;
      int selected = Math.Max(elements.IndexOf(myProvider.SelectedElement), 0);
      for (int i = 0; i < elements.Count; i++)
      {
        object element = elements[((selected + start + i * step) % elements.Count + elements.Count) % elements.Count];
        if (myProvider.IsMatch(element, myText))
        {
          myProvider.SelectedElement = element;
          return;
        }
      }
    }
  }
}
