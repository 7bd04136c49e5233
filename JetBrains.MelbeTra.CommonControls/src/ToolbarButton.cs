/*
 * A small hand-drawn image button that tracks two flags: hot while the pointer is over it, and
 * pressed while the left button is held after pressing on it. The mouse handlers set these flags
 * and invalidate. OnPaint reads them to draw a translucent highlight, shift the image by a pixel
 * when it is both pressed and hot, and draw the image through a gamma adjustment when disabled.
 * Standard click handling is turned off, so OnMouseUp raises Click itself.
 */
namespace JetBrains.MelbeTra.CommonControls
{
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.Windows.Forms;

  [DefaultEvent ("Click")]
	public class ToolbarButton : UserControl
	{
    private Image myImage;
    private bool myIsPressed;
    private bool myIsHot;
		
		public Image Image 
    {
      get { return myImage; }
      set
      {
        myImage = value;
        Invalidate();
      }
    }
		
		public ToolbarButton()
		{
			// UserMouse makes the control handle mouse input itself. With StandardClick off,
			// WinForms does not raise Click on its own, and with Selectable off the button does
			// not take focus.
			SetStyle(ControlStyles.UserPaint 
        | ControlStyles.SupportsTransparentBackColor
        | ControlStyles.DoubleBuffer, true);

			SetStyle(ControlStyles.UserMouse, true);
			SetStyle(ControlStyles.StandardClick | ControlStyles.Selectable, false);
		}

    protected override void OnPaint(PaintEventArgs e)
    {
      Rectangle clip = e.ClipRectangle;
      // The border comes from the clip rectangle, shrunk by one because DrawRectangle covers
      // Width+1 by Height+1 pixels.
      Rectangle borderRect =
        new Rectangle(clip.X, e.ClipRectangle.Y, e.ClipRectangle.Width - 1, e.ClipRectangle.Height - 1);

      if (myIsHot || myIsPressed)
      {
        // Alpha is 200 while pressed with the pointer still over the button, and 128 when only hot
        // or when pressed but dragged off.
        Color highlightColor = Color.FromArgb(
          myIsPressed && myIsHot ? 200 : 128,
          SystemColors.Highlight);
        using (Brush brush = new SolidBrush(highlightColor))
          e.Graphics.FillRectangle(brush, e.ClipRectangle);

        using (Brush brush = new SolidBrush(SystemColors.Highlight))
        using (Pen p = new Pen(brush, 1))
          e.Graphics.DrawRectangle(p, borderRect);
      }

      if (myImage != null)
      {
        // Centres the image. For example, a 20x20 client area and a 16x16 image give (2, 2), or
        // (3, 3) while pressed and hot.
        Size diffSize = ClientSize - myImage.Size;
        Point imageLocation = new Point(diffSize.Width / 2, diffSize.Height / 2);

        if (myIsPressed && myIsHot)
          imageLocation += new Size(1, 1);

        if (!Enabled)
        {
          ImageAttributes attr = new ImageAttributes();
          attr.SetGamma(0.2f);
          e.Graphics.DrawImage(myImage,
            new Rectangle(imageLocation, myImage.Size),
            0, 0, myImage.Width, myImage.Height, GraphicsUnit.Pixel, attr);
        }
        else
          e.Graphics.DrawImageUnscaled(myImage, imageLocation);
      }

      // At design time a black outline shows the button's extent even with no image or highlight.
      if (DesignMode)
        e.Graphics.DrawRectangle(Pens.Black, borderRect);
    }

    protected override Size DefaultSize
    {
      get { return new Size(20, 20); }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Button == MouseButtons.Left)
      {
        // Capturing the mouse keeps MouseMove and MouseUp coming here after the pointer leaves the
        // control while the button is held.
        Capture = true;
        myIsPressed = true;
        Invalidate();
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      if (e.Button == MouseButtons.Left)
      {
        Capture = false;

        bool wasPressed = myIsPressed;
        myIsPressed = false;
        Invalidate();

        // A click needs the press to have started here, the hot flag to still be set and the
        // release point to be inside the client area. Releasing after dragging off the button
        // raises no click.
        if (wasPressed && myIsHot)
          if (ClientRectangle.Contains(e.X, e.Y))
            OnClick(System.EventArgs.Empty);
      }
    }

    protected override void OnEnabledChanged(System.EventArgs e)
    {
      base.OnEnabledChanged(e);
      Invalidate();
    }

    protected override void OnMouseLeave(System.EventArgs e)
    {
      base.OnMouseLeave(e);
      if (myIsHot)
        LeaveControlArea();
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      // During capture, moves outside the control still arrive here, so hot is cleared as soon as
      // the pointer leaves the client area, without waiting for MouseLeave.
      if (ClientRectangle.Contains(e.X, e.Y))
      {
        if (!myIsHot)
        {
          myIsHot = true;
          // A disabled button is not invalidated when hot changes, so the change only shows at its
          // next repaint.
          if (this.Enabled)
            Invalidate();
        }
      }
      else if (myIsHot)
        LeaveControlArea();
    }

    private void LeaveControlArea()
    {
      myIsHot = false;
      if (Enabled)
        Invalidate();
    }
	}
}
