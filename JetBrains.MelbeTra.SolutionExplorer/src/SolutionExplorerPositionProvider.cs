/*
 * Works out where a popup attached to the solution explorer should appear, which is at the focused
 * cell of the tree, shifted inward by half the row height. It raises PositionChanged whenever the
 * tree's focused node changes or the popup context reports a scroll, so an open popup can follow
 * its row.
 */
using System;
using System.Drawing;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.ViewInfo;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.UI.PopupWindowManager;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  internal class SolutionExplorerPositionProvider : IPositionProvider
  {
    /// <summary>
    /// Supplies the tree control and the Scroll event, and is handed back through
    /// PopupWindowContext.
    /// </summary>
    private readonly SolutionExplorerControl.SolutionExplorerPopupWindowContext myPopupWindowContext;

    public SolutionExplorerPositionProvider(SolutionExplorerControl.SolutionExplorerPopupWindowContext popupWindowContext)
    {
      if (popupWindowContext == null)
      {
        throw new ArgumentNullException("popupWindowContext");
      }

      myPopupWindowContext = popupWindowContext;

      myPopupWindowContext.SolutionTreeControl.FocusedNodeChanged += new FocusedNodeChangedEventHandler(SolutionTreeControl_OnFocusedNodeChanged);
      myPopupWindowContext.Scroll += new EventHandler(MyPopupWindowContext_OnScroll);
    }

    private void MyPopupWindowContext_OnScroll(object sender, EventArgs e)
    {
      InvokePositionChanged();
    }

    private void SolutionTreeControl_OnFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
      InvokePositionChanged();
    }

    private void InvokePositionChanged()
    {
      if (PositionChanged != null)
      {
        PositionChanged(this, EventArgs.Empty);
      }
    }

    #region IPositionProvider Members

    public event EventHandler PositionChanged;

    /// <summary>
    /// Takes the bounds of the focused column's cell from the tree's row view info, converts them
    /// to screen coordinates and moves the top-left corner down and right by half the row height.
    /// For a 16-pixel row whose cell starts at screen point (100, 200), delta is 8 and the popup
    /// anchors at (108, 208). The requested size is not used, and no size limit is applied.
    /// </summary>
    public ConstrainedPosition GetPosition(Size size)
    {
      var tree = myPopupWindowContext.SolutionTreeControl;
      var focusedNode = tree.FocusedNode;
      RowInfo rowInfo = tree.ViewInfo.RowsInfo[focusedNode];
      Rectangle rect = rowInfo[tree.FocusedColumn].Bounds;
      rect = tree.RectangleToScreen(rect);
      int delta = rect.Height / 2;
      return new ConstrainedPosition(rect.Location + new Size(delta, delta), SizeConstraint.Empty);
    }

    public IPopupWindowContext PopupWindowContext
    {
      get { return myPopupWindowContext; }
    }

    #endregion
  }
}
