/*
 * Maps a drop side to the half of a target rectangle it would cover and reports whether a side is
 * horizontal or vertical, with control rectangles taken in screen coordinates.
 */
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.WindowManagement;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
    internal class DropTypeUtil
    {
        public static bool IsDropHorizontal(DropType type)
        {
            return type == DropType.DROP_LEFT || type == DropType.DROP_RIGHT;
        }

        public static bool IsDropVertical(DropType type)
        {
            return type == DropType.DROP_BOTTOM || type == DropType.DROP_TOP;
        }

        /// <summary>
        /// Integer halving drops a pixel on odd sizes: for (10, 20, 101, 50) and DROP_RIGHT,
        /// halfWidth is 50, giving X 60 and Width 50. Any other type returns the rectangle
        /// unchanged.
        /// </summary>
        public static Rectangle TargetRectangle(Rectangle targetRect, DropType type)
        {
            Rectangle r = targetRect;
            int halfWidth  = r.Width/2;
            int halfHeight = r.Height/2;
            switch(type)
            {
            case DropType.DROP_LEFT   : r.Width = halfWidth; break;
            case DropType.DROP_RIGHT  : r.X     = r.X + halfWidth; r.Width = halfWidth; break;
            case DropType.DROP_TOP    : r.Height = halfHeight; break;
            case DropType.DROP_BOTTOM : r.Height = halfHeight; r.Y += halfHeight; break;
            }

            return r;
        }

        public static Rectangle TargetRectangle(Control target, DropType type)
        {
            return TargetRectangle(ControlRectangle(target), type);
        }

        /// <summary>
        /// Uses the control's full Width and Height from its client origin and maps that rectangle
        /// to the screen.
        /// </summary>
        public static Rectangle ControlRectangle(Control control)
        {
            return control.RectangleToScreen(new Rectangle(0, 0, control.Width, control.Height));
        }
    }
}
