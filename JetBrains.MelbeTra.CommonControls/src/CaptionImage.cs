/*
 * Draws an optional image on behalf of a parent control: as is while the parent is enabled, greyed
 * out with BackColor while it is disabled. The rectangle overload hands same-size drawing to the
 * point overload.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace JetBrains.MelbeTra.CommonControls
{
  public class CaptionImage
  {
    public Image Image { get { return myImage; } set { myImage = value; } }

    private Control myParentControl;
    private Image myImage;
    private Color myBackColor;

    public CaptionImage(Image image, Control myParentControl)
    {
      this.myParentControl = myParentControl;
      // BackColor is copied from the parent once, at construction.
      BackColor = myParentControl.BackColor;
      myImage = image;
      myParentControl.EnabledChanged += OnParentEnabledChanged;
    }

    private void OnParentEnabledChanged(object sender, EventArgs e)
    {
    }

    public Color BackColor
    {
      get { return myBackColor; }
      set { myBackColor = value; }
    }

    public bool HasImage { get { return myImage != null; } }

    // Draws the image at the point
    public void Draw(Graphics g, Point p)
    {
      if (myImage == null)
        return;
      if (myParentControl.Enabled)
        g.DrawImageUnscaled(myImage, p);
      else
        ControlPaint.DrawImageDisabled(g, myImage, p.X, p.Y, BackColor);
    }

    // Draws the image in the rectangle (scaled if necessary)
    public void Draw(Graphics g, Rectangle r)
    {
      if (myImage == null)
        return;
      // An image that matches the rectangle, for example 16x16 in 16x16, is drawn unscaled at its
      // top-left corner.
      if (myImage.Size == r.Size)
      {
        Draw(g, r.Location);
        return;
      }
      if (myParentControl.Enabled)
        g.DrawImage(myImage, r);
      else
      {
        // The ImageList resizes the image to the rectangle, because DrawImageDisabled takes only a
        // position and would draw at the original size.
        ImageList il = new ImageList();
        il.ImageSize = new Size(r.Width, r.Height);
        il.Images.Add(myImage);
        ControlPaint.DrawImageDisabled(
          g, il.Images[0],
          r.Left,
          r.Top,
          BackColor);
      }
    }
  }
}
