using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.UI.Components.Separator
{
  /// <summary>
  /// An etched horizontal line across the control's width, dividing parts of a dialog.
  /// </summary>
  public class Separator : Control
  {
    public Separator()
    {
      TabStop = false;
      SetStyle(ControlStyles.Selectable, false);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      int y = Height / 2;
      e.Graphics.DrawLine(SystemPens.ControlDark, 0, y, Width, y);
      e.Graphics.DrawLine(SystemPens.ControlLightLight, 0, y + 1, Width, y + 1);
    }
  }
}
