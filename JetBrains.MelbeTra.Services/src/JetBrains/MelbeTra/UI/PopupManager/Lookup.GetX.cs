namespace JetBrains.MelbeTra.UI.PopupManager
{
    using System.Drawing;

    using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

    public partial class LookupPositionProvider
    {
        /// <summary>
        /// Screen X of a popup beside the lookup window: against its right edge, or ending at its
        /// left edge. On the left, a popup wider than the room up to the working area's left edge is
        /// narrowed to that room.
        /// </summary>
        private int GetX(ILookupWindow lookupWindow, Rectangle rcItem, ref Size size, RelativeLookupPosition side)
        {
            Rectangle bounds = lookupWindow.Bounds;
            if (side == RelativeLookupPosition.Right)
                return bounds.Right;

            int left = UIManager.Instance.WorkingArea.Left;
            int x = bounds.Left - size.Width;
            if (x < left)
            {
                size.Width = bounds.Left - left;
                x = left;
            }
            return x;
        }
    }
}
