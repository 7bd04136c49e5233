/*
 * Tab header for a ToolTabPage that works as both drag source and drop target. Dragging starts
 * from the page's ToDragDropObject; a NamedToolControl dropped from another tab control shows a
 * thin marker at the caption's left edge and is inserted before this page.
 */
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.TabControl;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{

  internal class ToolTabCaption : TabCaptionWithImage, IDragDropObjectProvider, IDropTarget, ITooltipProvider
  {
    public ToolTabCaption(ToolTabPage tabPage)
      : base(tabPage, tabPage.ToolImage, "", true)
    {
      Text = tabPage.ToolTitle;
    }

    protected ToolTabPage TabPage
    {
      get { return (ToolTabPage) myTabPage; }
    }

    #region IDragDropObjectProvider Members

    public IDragDropObject GetDropSource(Point point, MouseButtons mouseButtons)
    {
      return TabPage.ToDragDropObject();
    }

    public DragDropPresentation GetDropPresentation(Point point, Keys modifierKeys, IDragDropObject src)
    {
      // Don't drop on the same control
      var tabFrom = src as ITabDragDropObject;

      // Tabs dragged within the same tab control are rejected here.
      if (tabFrom != null && tabFrom.TabControl == TabPage.TabControl)
      {
        return null;
      }

      var toolControl = src as NamedToolControl;

      // Anything that is not a NamedToolControl, or this caption's own page, is also rejected.
      if (toolControl == null || src == myTabPage)
      {
        return null;
      }

      // The marker is three pixels wide at the left edge, spans the caption's height and is
      // converted to screen coordinates.
      Rectangle rect = new Rectangle(0, 0, 3, Height);
      var frame = new TargetFrame(RectangleToScreen(rect));

      return new UIDragDropPresentation(DropType.DROP_TAB, frame);
    }

    public void DropItem(Point point, Keys modifierKeys, IDragDropObject src)
    {
      NamedToolControl control = (NamedToolControl) src;
      // Begin and EndRemoveFromParent bracket the insertion; true places the control before this
      // tab.
      control.BeginRemoveFromParent();
      TabPage.AddNearByTab(control, true);
      control.EndRemoveFromParent();
    }

    #endregion

    #region ITooltipProvider Members

    public ITooltipInfo GetTooltip(Point point)
    {
      // The tooltip repeats the caption's displayed text.
      return new ToolTipInfo(myText.Text, this);
    }

    #endregion
  }

}
