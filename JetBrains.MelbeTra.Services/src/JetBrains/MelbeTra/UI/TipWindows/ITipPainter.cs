/*
 * Contract for tip content: measuring, an optional width limit, drawing, and change notifications.
 */
using System.Drawing;

namespace JetBrains.MelbeTra.UI.TipWindows
{
    public interface ITipPainter {
        void DrawTip(Graphics g, Rectangle rect);
        void ConstrainToWidth(int width);
        Size GetSize(Graphics g);

        event System.EventHandler SizeChanged;
        event System.EventHandler Invalidated;
    }
}
