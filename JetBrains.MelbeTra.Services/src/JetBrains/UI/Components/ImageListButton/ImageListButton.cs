/*
 * A control that shows one image from its image list at its top-left corner and changes image with
 * the mouse state. The mouse handlers set the hot and pressed flags and invalidate. OnPaint picks
 * an index through CurrentImageIndex, which prefers pressed, then hot, then normal, and skips a
 * state whose index is -1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.UI.Components.ImageListButton
{
  /// <summary>
  /// A button drawn as an image of its image list: the normal one, the hot one while the mouse is
  /// over it, the pressed one while it is held down.
  /// </summary>
  public class ImageListButton : Control
  {
    private ImageList myImageList;
    /// <summary>
    /// -1 means no image for that state; if the normal index is also -1, nothing is drawn.
    /// </summary>
    private int myNormalImageIndex = -1;
    private int myHotImageIndex = -1;
    private int myPressedImageIndex = -1;
    private bool myHot;
    private bool myPressed;

    public ImageListButton()
    {
      // UserPaint, AllPaintingInWmPaint and DoubleBuffer make painting one buffered pass.
      // SupportsTransparentBackColor must be set before BackColor can be Transparent on the next
      // line.
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.SupportsTransparentBackColor, true);
      BackColor = Color.Transparent;
    }

    public ImageList ImageList
    {
      get { return myImageList; }
      set { myImageList = value; Invalidate(); }
    }

    public int NormalImageIndex
    {
      get { return myNormalImageIndex; }
      set { myNormalImageIndex = value; Invalidate(); }
    }

    public int HotImageIndex
    {
      get { return myHotImageIndex; }
      set { myHotImageIndex = value; Invalidate(); }
    }

    public int PressedImageIndex
    {
      get { return myPressedImageIndex; }
      set { myPressedImageIndex = value; Invalidate(); }
    }

    /// <summary>
    /// For example, when pressed and hot with PressedImageIndex -1 and HotImageIndex 2, image 2 is
    /// shown; with both at -1, the normal image is shown.
    /// </summary>
    private int CurrentImageIndex
    {
      get
      {
        if (myPressed && myPressedImageIndex >= 0)
          return myPressedImageIndex;
        if (myHot && myHotImageIndex >= 0)
          return myHotImageIndex;
        return myNormalImageIndex;
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      int index = CurrentImageIndex;
      // The index is checked against the list, so an unset or out-of-range index draws nothing.
      // The image is drawn at the control's origin at the list's image size, not scaled to the
      // control.
      if (myImageList != null && index >= 0 && index < myImageList.Images.Count)
        myImageList.Draw(e.Graphics, 0, 0, index);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      base.OnMouseEnter(e);
      myHot = true;
      Invalidate();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
      myHot = false;
      // Leaving also clears pressed, so moving back in while the button is still held shows the
      // hot image rather than the pressed one.
      myPressed = false;
      Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      // Only the left button gives the pressed look, but any button release clears it in
      // OnMouseUp.
      if (e.Button == MouseButtons.Left)
      {
        myPressed = true;
        Invalidate();
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      myPressed = false;
      Invalidate();
    }
  }
}
