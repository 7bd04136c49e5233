/*
 * Turns events from the type browser's types tree, its members tree and the control itself into
 * popup-window context notifications. It also supplies a position provider that places a popup
 * just below the focused row. Focus changes raise selection changes, scrolling raises scroll, node
 * reloads raise only the generic action, and losing focus raises deactivation. Each handler also
 * raises AnyAction after its specific event. The provider reads the live focus and row layout of
 * the two trees each time a position is asked for.
 */
using System;
using JetBrains.MelbeTra.UI.PopupWindowManager;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.Util;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.ViewInfo;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.MelbeTra.TypeBrowser
{
  class PopupWindowContext : PopupWindowContextBase
  {
    private readonly TypeBrowserControl myTypeBrowserControl;

    internal TypeBrowserControl TypeBrowserControl
    {
      get { return myTypeBrowserControl; }
    }

    public PopupWindowContext(TypeBrowserControl typeBrowserControl)
    {
      myTypeBrowserControl = typeBrowserControl;

      // The same handlers serve both trees, so a popup reacts the same way to either one.
      myTypeBrowserControl.treeTypes.FocusedNodeChanged += new FocusedNodeChangedEventHandler(OnFocusedNodeChanged);
      myTypeBrowserControl.treeMembers.FocusedNodeChanged += new FocusedNodeChangedEventHandler(OnFocusedNodeChanged);

      myTypeBrowserControl.treeTypes.TopVisibleNodeIndexChanged += new EventHandler(OnTopVisibleNodeIndexChanged);
      myTypeBrowserControl.treeMembers.TopVisibleNodeIndexChanged += new EventHandler(OnTopVisibleNodeIndexChanged);

      myTypeBrowserControl.treeTypes.NodesReloaded += new EventHandler(OnNodesReloaded);
      myTypeBrowserControl.treeMembers.NodesReloaded += new EventHandler(OnNodesReloaded);

      myTypeBrowserControl.treeTypes.LostFocus += new EventHandler(OnLostFocus);
      myTypeBrowserControl.treeMembers.LostFocus += new EventHandler(OnLostFocus);
      // Focus loss on the whole control is watched as well as on each tree.
      myTypeBrowserControl.LostFocus += new EventHandler(OnLostFocus);
    }

    private void OnLostFocus(object sender, EventArgs e)
    {
      // Deactivation is raised before the generic AnyAction notification.
      RaiseDeactivated();
      RaiseAnyAction();
    }

    private void OnNodesReloaded(object sender, EventArgs e)
    {
      RaiseAnyAction();
    }

    private void OnTopVisibleNodeIndexChanged(object sender, EventArgs e)
    {
      RaiseScroll();
      RaiseAnyAction();
    }

    private void OnFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
      RaiseSelectionChanged();
      RaiseAnyAction();
    }

    public override IPositionProvider CreateDefaultPositionProvider()
    {
      return new PopupWindowPositionProvider(this);
    }
  }

  class PopupWindowPositionProvider : IPositionProvider
  {
    private readonly PopupWindowContext myContext;

    public PopupWindowPositionProvider(PopupWindowContext context)
    {
      myContext = context;
    }

    public event EventHandler PositionChanged;

    /// <summary>
    /// Gives the bottom-left corner of the focused row in whichever tree has focus, in screen
    /// coordinates; the types tree is checked first.
    /// </summary>
    public ConstrainedPosition GetPosition(Size size)
    {
      TypeBrowserControl typeBrowserControl = myContext.TypeBrowserControl;

      Point screenLocation = Point.Empty;
      if (typeBrowserControl.treeTypes.HasFocus)
      {
        // Row info is looked up by the focused node; a null result leaves the location empty, so
        // the fallback below applies.
        RowInfo typesRowInfo = typeBrowserControl.treeTypes.ViewInfo.RowsInfo[
          typeBrowserControl.treeTypes.FocusedNode];
        if (typesRowInfo != null)
          screenLocation = typeBrowserControl.treeTypes.PointToScreen(
            new Point(typesRowInfo.DataBounds.Left, typesRowInfo.DataBounds.Bottom));
      }
      else if (typeBrowserControl.treeMembers.HasFocus)
      {
        RowInfo membersRowInfo = typeBrowserControl.treeMembers.ViewInfo.RowsInfo[
          typeBrowserControl.treeMembers.FocusedNode];
        if (membersRowInfo != null)
          screenLocation = typeBrowserControl.treeMembers.PointToScreen(
            new Point(membersRowInfo.DataBounds.Left, membersRowInfo.DataBounds.Bottom));
      }

      // An empty point means no row was found, and the popup then goes to the control's top-left
      // corner on screen. A row corner that lands exactly on screen point (0,0) is treated the
      // same way.
      if (screenLocation == Point.Empty)
      {
        screenLocation = typeBrowserControl.PointToScreen(new Point(0, 0));
      }

      // The position carries no size constraint.
      return new ConstrainedPosition(screenLocation, SizeConstraint.Empty);
    }

    public IPopupWindowContext PopupWindowContext
    {
      get { return myContext; }
    }
  }
}
