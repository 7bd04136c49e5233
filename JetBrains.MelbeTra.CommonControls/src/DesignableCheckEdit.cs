/*
 * Check editor with the default font that in design mode outlines its clip area, reads Text from a
 * local copy and returns a new, separate Properties object.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
namespace JetBrains.MelbeTra.CommonControls
{
  public class DesignableCheckEdit : CheckEdit
  {
    private string myTextCopy;
    public DesignableCheckEdit()
    {
      base.Font = DefaultFont;
      myTextCopy = base.Text;
    }

    #region Look
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (DesignMode)
      {
        using (Brush b = new SolidBrush(Focused ? Color.Red : Color.Blue))
        using (Pen p = new Pen(b))
        {
          // Width and height shrink by one because DrawRectangle's outline covers one pixel more
          // than the given size, so the right and bottom edges stay inside the clip.
          e.Graphics.DrawRectangle(p, new Rectangle(e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width - 1, e.ClipRectangle.Height - 1));
        }
      }
    }
    #endregion

    #region Text
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public override string Text
    {
      get { return DesignMode ? myTextCopy : base.Text; }
      set
      {
        // Setting both copies lets the design-mode getter return the last value set.
        myTextCopy = value;
        base.Text = value;
      }
    }
    #endregion
    public new RepositoryItemCheckEdit Properties
    {
      get { return DesignMode ? new RepositoryItemCheckEdit() : base.Properties; }
    }
  }
}
