/*
 * Holds the shared highlight colors for the diff views. There is a base color for each change
 * kind, a much paler block variant of each made with ControlPaint.LightLight, and a gray for
 * lines.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Vcs.Diff
{
  internal sealed class DiffColor
  {
    public static Color Added = Color.LightGreen;
    public static Color Deleted = Color.LightPink;
    public static Color Modified = Color.LightSkyBlue;
    public static Color AddedBlock = ControlPaint.LightLight(Added);
    public static Color DeletedBlock = ControlPaint.LightLight(Deleted);
    public static Color ModifiedBlock = ControlPaint.LightLight(Modified);
    public static Color LineColor = Color.DarkGray;
  }
}
