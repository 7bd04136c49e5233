/*
 * Hosts an IActiveText in a plain Windows Forms control. Painting is passed to the text object,
 * and mouse moves set the cursor to a hand over anchored text. The last mouse position is stored
 * because Click carries no coordinates, and a click on an anchor shows the anchor string in a
 * message box.
 */
using System;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText
{
  public class ActiveTextControl : Control
  {
    private readonly IActiveText myActiveText;
    private System.Drawing.Point myLastMousePoint;

    public ActiveTextControl(IActiveText activeText)
    {
      if (activeText == null)
        throw new ArgumentNullException("activeText");

      myActiveText = activeText;

      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.UserPaint, true);
      // Resizing forces a full repaint, which the text needs because it is laid out to the client
      // size.
      SetStyle(ControlStyles.ResizeRedraw, true);
      SetStyle(ControlStyles.DoubleBuffer, true);

      // The control is not selectable, so clicking it never gives it focus.
      SetStyle(ControlStyles.Selectable, false);

    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      // Passes the client rectangle rather than the clip rectangle, so the text is always laid out for the whole
      // control.
      myActiveText.Paint(new PaintEventArgs(e.Graphics, ClientRectangle));
    }

    protected override void OnClick(EventArgs e)
    {
      base.OnClick(e);

      string anchor = myActiveText.GetAnchor(myLastMousePoint);
      if (anchor != null)
      {
        MessageBox.Show(anchor);
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      myLastMousePoint = new System.Drawing.Point(e.X, e.Y);

      myActiveText.NotifyMouseMove(e);

      if (myActiveText.GetAnchor(myLastMousePoint) != null)
        Cursor = Cursors.Hand;
      else
        Cursor = Cursors.Arrow;

      // Refresh repaints synchronously on every mouse move.
      Refresh();
    }
  }
}
