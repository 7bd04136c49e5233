/*
 * A WinForms panel showing one type hierarchy as a tree beneath a local toolbar. SetView and
 * SelectView swap a view's tree structure into a single MutableTreeStructure and rebuild it
 * through one AbstractTreeBuilder made on first use, then ask the window manager to retitle the
 * tab. After a rebuild the presenter reports the start element's node, and a short alarm later
 * focuses and selects it. The panel also answers data and context-menu queries, navigates to the
 * focused type on Enter, double-click or auto-scroll, and rebuilds when caches change, moving such
 * calls onto the UI thread.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.Navigation;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TypeHierarchy.TreeStructure;
using JetBrains.MelbeTra.TypeHierarchy.TypeHierarchy.Views;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTreeBuilder;
using JetBrains.MelbeTra.Util;
using Action = JetBrains.MelbeTra.Shell.Action;

namespace JetBrains.MelbeTra.TypeHierarchy.UI
{
  public class TypeHierarchyPanel : Panel, IDataProvider, IContextMenuProvider
  {
    public static readonly DataConstant CURRENT_HIERARCHY_PANEL = new DataConstant(typeof(TypeHierarchyPanel));
    public static readonly DataConstant CURRENT_HIERERCHY_ELEMENT = new DataConstant(typeof(ITypeElement));

    /// <summary>
    /// Used with BeginInvoke to re-enter a method on the UI thread.
    /// </summary>
    private delegate void CallDelegate();

    private ITypeHierarchyView myCurrentView;
    private ToolBar myLocalToolBar;
    private Panel myTreePanel;
    private ITypeElement myElement;
    private MutableTreeStructure myTreeStructure;
    private Alarm myAlarm;
    private SimpleTreeControl myTreeControl;
    private AutoScrollUtil myAutoScrollUtil;
    private CachedElementPresenter myElementPresenter;
    /// <summary>
    /// Views keyed by TypeHierarchyViewType; emptied whenever the tree is rebuilt for a new root or
    /// refreshed.
    /// </summary>
    private Hashtable myViews = new Hashtable();
    private AbstractTreeBuilder myBuilder = null;
    /// <summary>
    /// Stops RefreshViews from re-entering itself while a refresh is under way.
    /// </summary>
    private volatile bool isInUpdate = false;
    /// <summary>
    /// Node the presenter reported for the start element; null after each SelectView until it is
    /// reported again.
    /// </summary>
    private IAbstractTreeNode myDefaultSelectedNode = null;

    public TypeHierarchyPanel(ITypeElement myElement)
    {
      this.myElement = myElement;
      myAlarm = new Alarm();
      InitializeComponent();
      myCurrentView = null;
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      BackColor = Color.Transparent;
      ControlUtil.FocusControl(myTreeControl, true);
    }

    /// <summary>
    /// Called by the presenter when the watched element's node is found; focusing is deferred
    /// through the alarm instead of done inside the callback.
    /// </summary>
    private void OnSelectRootItem(IAbstractTreeNode node, CachedTreeItem item)
    {
      myDefaultSelectedNode = node;
      myAlarm.AddRequest(new Action(OnFocusedElementAlarm), 100);
    }

    public ITypeHierarchyView CurrentView
    {
      get { return myCurrentView; }
    }

    private void OnFocusedElementAlarm()
    {
      if (myDefaultSelectedNode != null)
      {
        TreeListNode node = (TreeListNode)myDefaultSelectedNode;
        // Focus and selection are cleared first so that afterwards only this node is selected and
        // focused.
        myTreeControl.FocusedNode = null;
        myTreeControl.Selection.Clear();
        myTreeControl.Selection.Add(node);
        myTreeControl.FocusedNode = node;
      }
    }

    /// <summary>
    /// Collapses only the start node's direct children, leaving that node expanded; does nothing
    /// until a start node has been reported.
    /// </summary>
    public void CollapseAll()
    {
      if (myDefaultSelectedNode != null)
      {
        foreach (IAbstractTreeNode child in myDefaultSelectedNode.Children)
        {
          child.Expanded = false;
        }
      }
    }

    public void ExpandAll()
    {
      myTreeControl.ExpandAll();
    }

    public bool NeedAutoNavigateToSource
    {
      get { return myAutoScrollUtil.AutoScrollToSource; }
      set { myAutoScrollUtil.AutoScrollToSource = value; }
    }

    private void SelectView(ITypeHierarchyView info)
    {
      myCurrentView = info;
      // The first call creates the structure and presenter; later calls swap the underlying
      // structure in place so the builder keeps working on the same object.
      if (myTreeStructure == null)
      {
        myTreeStructure = new MutableTreeStructure(info.TreeStructure);
        myElementPresenter = new CachedElementPresenter(new ElementFoundDelegate(OnSelectRootItem));
      }
      else
      {
        myTreeStructure.TreeStructure = info.TreeStructure;
      }

      // Cleared so a node from the previous view is not focused or collapsed before the presenter
      // reports the new one.
      myDefaultSelectedNode = null;
      myElementPresenter.WatchElement = info.HierarchyStartElement;

      // Needs myTreeStructure and myElementPresenter set above, so this must follow them.
      if (myBuilder == null)
      {
        myBuilder = new AbstractTreeBuilder(myTreeControl, myTreeStructure, myElementPresenter, false);
      }
      myBuilder.UpdateAll();

      // Requires this panel to be registered with the window manager, which
      // ShowTypeHierarchyWindow does before calling SetView.
      TypeHierarchyWindowManager.GetInstance(myElement.GetManager().Solution).SetTabTitle(this);
    }

    /// <summary>
    /// The tree panel is added before the top toolbar; WinForms docks the last-added control first,
    /// so the toolbar takes the top strip and the tree fills the rest. Auto-scroll ignores
    /// double-clicks, which navigate through HandleDoubleClick instead.
    /// </summary>
    private void InitializeComponent()
    {
      SuspendLayout();

      myTreePanel = new Panel();
      myTreePanel.Dock = DockStyle.Fill;
      myTreePanel.SuspendLayout();

      myTreeControl = new SimpleTreeControl();
      myTreeControl.BackColor = SystemColors.Window;
      myTreeControl.Dock = DockStyle.Fill;
      myTreeControl.KeyDown += new KeyEventHandler(HandleKeyDown);
      myTreeControl.DoubleClick += new System.EventHandler(HandleDoubleClick);

      myAutoScrollUtil = new AutoScrollUtil(myTreeControl, new AutoScrollDelegate(HandleAutoScroll));
      myAutoScrollUtil.ScrollOnDoubleClick = false;

      myTreePanel.Controls.Add(myTreeControl);
      myTreePanel.ResumeLayout();
      myTreePanel.Dock = DockStyle.Fill;
      myTreePanel.BackColor = Color.Moccasin;
      Controls.Add(myTreePanel);

      myLocalToolBar = ActionManager.Instance.CreateLocalToolBar((IActionGroup)ActionManager.Instance.GetAction("TypeHierarchyToolBar"), this);
      myLocalToolBar.Dock = DockStyle.Top;
      Controls.Add(myLocalToolBar);

      ResumeLayout(false);
    }

    private void HandleDoubleClick(object sender, System.EventArgs e)
    {
      NavigateToSelectedElement(true);
    }

    private void HandleKeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        // Enter navigates and activates the target; Ctrl+Enter alone navigates but keeps focus in
        // the tree, while Ctrl+Shift+Enter still activates.
        NavigateToSelectedElement(e.Modifiers != Keys.Control);
      }
    }

    private void Navigate(ITypeElement element, bool activate)
    {
      Navigator.Navigate(element, true, activate);
      // Without activation, focus is returned to the tree so keyboard browsing can continue.
      if (!activate)
      {
        ControlUtil.FocusControl(myTreeControl, false);
      }
    }

    /// <summary>
    /// Auto-scroll navigates without activating, and skips nodes with no item or an invalid
    /// element.
    /// </summary>
    private void HandleAutoScroll(DevExpressTreeNode node)
    {
      CachedTreeItem item = (CachedTreeItem)myBuilder.ItemByNode(node);
      if (item == null)
        return;

      if (item.TypeElement != null && item.TypeElement.IsValid())
      {
        Navigate(item.TypeElement, false);
      }
    }

    public void NavigateToSelectedElement(bool activate)
    {
      ITypeElement element = GetFocusedElement();
      if (element != null)
      {
        Navigate(element, activate);
      }
    }

    public void OnCacheChanged()
    {
      // Cache events can arrive off the UI thread, so the call is re-posted and this invocation
      // returns.
      if (InvokeRequired)
      {
        BeginInvoke(new CallDelegate(OnCacheChanged));
        return;
      }
      myBuilder.UpdateAll();
    }

    public void SetView(ITypeHierarchyView view)
    {
      // A view of the already shown type is ignored even if it is a different instance; callers
      // that must rebuild set myCurrentView to null first.
      if (IsSelected(view.ViewType))
        return;

      // A cached view of this type wins over the one passed in; the passed view is used only when
      // none is cached.
      ITypeHierarchyView cachedView = (ITypeHierarchyView)myViews[view.ViewType];
      if (cachedView == null)
      {
        cachedView = view;
      }
      SelectView(cachedView);
    }

    public void BuildNewTree(ITypeElement newRoot)
    {
      // Requires a current view, since the new view is created from it; it is then cleared so
      // SetView does not return early.
      myViews.Clear();
      ITypeHierarchyView view = myCurrentView.CreateForElement(newRoot);
      myElement = newRoot;
      myCurrentView = null;
      SetView(view);
    }

    public void RefreshViews()
    {
      if (InvokeRequired)
      {
        BeginInvoke(new CallDelegate(RefreshViews));
        return;
      }

      // A refresh posted while another is running is dropped rather than queued.
      if (isInUpdate)
        return;

      isInUpdate = true;
      myViews.Clear();
      ITypeHierarchyView view = myCurrentView.Refresh();
      // Cleared so SetView treats the refreshed view as a change of type.
      myCurrentView = null;
      SetView(view);
      isInUpdate = false;
    }

    public bool IsSelected(TypeHierarchyViewType viewType)
    {
      return myCurrentView != null && myCurrentView.ViewType == viewType;
    }

    public ITypeElement RootElement
    {
      get { return myElement; }
    }

    public object GetData(IDataConstant dataConstant)
    {
      if (dataConstant == CURRENT_HIERARCHY_PANEL)
        return this;
      if (dataConstant == CURRENT_HIERERCHY_ELEMENT)
        return myElement;
      // The focused type, or null when nothing valid is focused.
      if (dataConstant == DataConstants.DECLARED_ELEMENT)
        return GetFocusedElement();
      if (dataConstant == ActionManager.CONTEXT_MENU_ID_DATA_CONSTANT)
        return this;
      return null;
    }

    private ITypeElement GetFocusedElement()
    {
      DevExpressTreeNode node = (DevExpressTreeNode)myTreeControl.FocusedNode;
      if (node == null)
        return null;

      CachedTreeItem item = (CachedTreeItem)myBuilder.ItemByNode(node);
      if (item == null)
        return null;

      // Like HandleAutoScroll, checks both the item and its element.
      ITypeElement element = item.TypeElement;
      if (element == null || !element.IsValid())
        return null;

      return element;
    }

    public Control Control
    {
      get { return myTreeControl; }
    }

    /// <summary>
    /// The node under the mouse, possibly none, becomes focused so menu actions act on it.
    /// </summary>
    public string GetContextMenuId(Point mousePosition)
    {
      DevExpressTreeNode node = (DevExpressTreeNode)myTreeControl.GetNodeByCoords(mousePosition);
      myTreeControl.FocusedNode = node;
      return "TypeHierarchyPopUp";
    }

    /// <summary>
    /// Places the keyboard menu at the focused row; with nothing focused it returns a null id and
    /// an empty point.
    /// </summary>
    public string GetContextMenuId(out Point menuPosition)
    {
      TreeListNode node = myTreeControl.FocusedNode;
      if (node == null)
      {
        menuPosition = Point.Empty;
        return null;
      }
      menuPosition = myTreeControl.ViewInfo.RowsInfo[node].Bounds.Location;
      return GetContextMenuId(menuPosition);
    }
  }
}
