using System;
using System.Drawing;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
    /// <summary>
    /// The rest of ToolWindowButton: placing its image and caption.
    /// </summary>
    internal partial class ToolWindowButton
    {
        /// <summary>
        /// The image is a square first along the button (left, or top when vertical), its side the
        /// caption's height across; the caption takes the rest after a gap.
        /// </summary>
        private void LayoutControls(Rectangle contentRect)
        {
            Rectangle textRect = contentRect;
            myImageRectangle = Rectangle.Empty;
            if (myCaptionImage.HasImage)
            {
                if (IsHorizontal)
                {
                    int side = Math.Min(contentRect.Width, contentRect.Height);
                    myImageRectangle = new Rectangle(contentRect.Left, contentRect.Top + (contentRect.Height - side) / 2, side, side);
                    textRect.X += side + OFFSET;
                    textRect.Width -= side + OFFSET;
                }
                else
                {
                    int side = Math.Min(contentRect.Width, contentRect.Height);
                    myImageRectangle = new Rectangle(contentRect.Left + (contentRect.Width - side) / 2, contentRect.Top, side, side);
                    textRect.Y += side + OFFSET;
                    textRect.Height -= side + OFFSET;
                }
            }
            myCaptionText.Rectangle = textRect;
        }
    }
}
