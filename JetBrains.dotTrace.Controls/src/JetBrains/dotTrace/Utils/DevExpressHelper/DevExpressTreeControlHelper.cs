using System.Drawing;
using DevExpress.XtraTreeList.ViewInfo;

namespace JetBrains.dotTrace.Utils.DevExpressHelper
{
  public class DevExpressTreeControlHelper
  {
    private DevExpressTreeControlHelper()
    {
    }

    /// <summary>
    /// The point (in the control) where a menu for the focused row goes: the left of its text, under the row; the
    /// control's top left corner when no row is focused or it is scrolled away.
    /// </summary>
    public static Point GetFocusedPoint(DevExpressTreeControl control)
    {
      foreach (RowInfo row in control.ViewInfo.RowsInfo.Rows)
        if (row.Node == control.FocusedNode)
          return new Point(row.DataRect.Left, row.Bounds.Bottom);
      return Point.Empty;
    }
  }
}
