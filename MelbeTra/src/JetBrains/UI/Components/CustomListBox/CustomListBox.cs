using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.UI.Components.CustomListBox
{
  /// <summary>
  /// Measures and draws the items of a CustomListBox.
  /// </summary>
  public interface IItemPainter
  {
    Size GetSize(object item, Graphics g);
    bool IsHandled(object item);
    void Draw(object item, Graphics g, Rectangle boundRect, bool drawSelected);
  }

  /// <summary>
  /// A list box whose items are measured and drawn by its item painter; items the painter does not
  /// handle are drawn as their text.
  /// </summary>
  public class CustomListBox : ListBox
  {
    private IItemPainter myItemPainter;

    public CustomListBox()
    {
      DrawMode = DrawMode.OwnerDrawVariable;
    }

    public IItemPainter ItemPainter
    {
      get { return myItemPainter; }
      set
      {
        myItemPainter = value;
        Invalidate();
      }
    }

    protected override void OnMeasureItem(MeasureItemEventArgs e)
    {
      base.OnMeasureItem(e);
      if (e.Index < 0 || e.Index >= Items.Count)
        return;
      object item = Items[e.Index];
      if (myItemPainter != null && myItemPainter.IsHandled(item))
      {
        Size size = myItemPainter.GetSize(item, e.Graphics);
        e.ItemWidth = size.Width;
        e.ItemHeight = size.Height > 0 ? size.Height : ItemHeight;
      }
    }

    protected override void OnDrawItem(DrawItemEventArgs e)
    {
      base.OnDrawItem(e);
      if (e.Index < 0 || e.Index >= Items.Count)
        return;
      object item = Items[e.Index];
      bool selected = (e.State & DrawItemState.Selected) != 0;
      if (myItemPainter != null && myItemPainter.IsHandled(item))
      {
        myItemPainter.Draw(item, e.Graphics, e.Bounds, selected);
        return;
      }
      e.DrawBackground();
      TextRenderer.DrawText(e.Graphics, item == null ? "" : item.ToString(), Font, e.Bounds, selected ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter);
    }
  }
}
