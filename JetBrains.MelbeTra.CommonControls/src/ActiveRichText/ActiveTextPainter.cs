/*
 * Paints the editor in two steps: it draws the base content first, then asks the view info's
 * ActiveText to paint inside the editor bounds. If there is no ActiveText, only the base content
 * is drawn.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Drawing;

namespace JetBrains.MelbeTra.CommonControls.ActiveRichText
{
  public class ActiveTextPainter : BaseEditPainter
  {
    public ActiveTextPainter()
    {
    }

    protected override void DrawContent(ControlGraphicsInfoArgs info)
    {
      base.DrawContent (info);

      ActiveTextViewInfo activeTextViewInfo = info.ViewInfo as ActiveTextViewInfo;
      IActiveText activeText = activeTextViewInfo.ActiveText;

      if (activeText != null)
      {
        activeText.Paint(new PaintEventArgs(info.Graphics, info.Bounds));
      }
    }
  }
}
