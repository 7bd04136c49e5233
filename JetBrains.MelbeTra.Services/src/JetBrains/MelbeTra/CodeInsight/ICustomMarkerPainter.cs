/*
 * Custom painting of a marker inside a rectangle with given colors.
 */
using System.Drawing;
namespace JetBrains.MelbeTra.CodeInsight
{
	public interface ICustomMarkerPainter
	{
		void Paint(Graphics g, System.Drawing.Rectangle rect, Color foregroundColor, Color backgroundColor);
	}
}
