namespace JetBrains.MelbeTra.WindowManagement.Controls
{
  using System;
  using System.Drawing;

  /// <summary>
  /// The rest of ToolCaption: placing its image, text and buttons.
  /// </summary>
  public partial class ToolCaption
  {
    /// <summary>
    /// The buttons go from the right edge leftwards (the first button rightmost), the image is a
    /// square of the caption's height at the left, and the text takes the room between them.
    /// </summary>
    protected void LayoutControls()
    {
      int height = Height;
      int left = GAP_BORDER;
      int right = Width - GAP_BORDER;

      foreach (ToggleImageButton btn in myButtons)
      {
        right -= myButtonHeight;
        btn.SetBounds(right, (height - myButtonHeight) / 2, myButtonHeight, myButtonHeight);
        right -= GAP_BETWEEN;
      }

      myImageRect = Rectangle.Empty;
      if (myImage != null && myImage.HasImage)
      {
        int side = Math.Min(myDesiredHeight, height);
        myImageRect = new Rectangle(left, (height - side) / 2, side, side);
        left += side + GAP_BETWEEN;
      }

      if (myText != null)
        myText.Rectangle = new Rectangle(left, 0, Math.Max(0, right - left), height);
    }
  }
}
