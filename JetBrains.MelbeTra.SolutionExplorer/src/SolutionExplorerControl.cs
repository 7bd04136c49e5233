/*
 * Hosts the tree of one solution, with a toolbar toggle for non-project files, and answers data
 * queries about what is selected or focused in that tree. The constructor builds the controls,
 * copies the toggle state from the SolutionExplorer instance for this solution, hooks up
 * double-click and speed search, and creates the popup context last because that context
 * subscribes to the tree's events. Every lookup from a node to its data goes through that
 * SolutionExplorer instance, which is fetched again on each use. The nested popup context turns
 * the tree's scroll, focus and selection events into popup-window notifications, and the position
 * provider reads the focused row through it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.CommonControls;
using JetBrains.MelbeTra.EditorManager;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.UI.PopupWindowManager;
using JetBrains.MelbeTra.UI.SpeedSearch;

namespace JetBrains.MelbeTra.SolutionExplorer
{
  internal class SolutionExplorerControl : Panel, ISolutionExplorerContext, IDataProvider
  {
    /// <summary>
    /// The key used to look up both the SolutionExplorer instance and the editor manager; it is
    /// assigned once, in the constructor.
    /// </summary>
    private ISolution mySolution;
    private System.ComponentModel.IContainer components;
    private SimpleTreeControl solutionTree;
    private System.Windows.Forms.Panel panelMain;
    private System.Windows.Forms.Panel panelToolBar;
    private System.Windows.Forms.ToolBar toolBarMain;
    private System.Windows.Forms.ToolBarButton toolBarButtonShowNonProjectFiles;
    private System.Windows.Forms.ImageList imageListToolBar;

    /// <summary>
    /// Returned for every POPUP_WINDOW_CONTEXT request, so each caller gets the same instance for
    /// this control.
    /// </summary>
    private readonly SolutionExplorerPopupWindowContext myContext;

    public SimpleTreeControl SolutionTree
    {
      get { return solutionTree; }
    }

    /// <summary>
    /// Looked up through GetInstance on every access instead of being cached, so each use gets
    /// whatever instance is registered for mySolution at that moment.
    /// </summary>
    private SolutionExplorer Component
    {
      get
      {
        return SolutionExplorer.GetInstance(mySolution);
      }
    }

    public SolutionExplorerControl(ISolution solution)
    {
      // Must run first, because the following lines use solutionTree and the toolbar button that
      // it creates.
      InitializeComponent();
      // Must be set before the next line reads Component, which looks the explorer up by this
      // solution.
      mySolution = solution;
      toolBarButtonShowNonProjectFiles.Pushed = Component.ShowNonProjectFiles;
      solutionTree.NodeDoubleClick += OnTreeNodeDoubleClick;
      // The SpeedSearch instance is not kept in a field. Its provider matches without regard to
      // case and skips references nodes.
      new SpeedSearch(solutionTree, new SolutionExplorerSpeedSearchProvider(Component, solutionTree, false));
      // Created last, because its constructor subscribes to events on SolutionTree, which must
      // already exist.
      myContext = new SolutionExplorerPopupWindowContext(this);
    }

    /// <summary>
    /// Maps every non-null selected node to its node context through the explorer component, in
    /// selection order. An empty selection gives an empty array rather than null.
    /// </summary>
    public SolutionExplorerNodeContext[] Selection
    {
      get
      {
        ArrayList arr = new ArrayList();
        foreach (Object node in solutionTree.Selection)
        {
          if (node != null)
          {
            // Each selected entry is cast to IAbstractTreeNode, so an entry of any other type
            // throws here.
            arr.Add(Component.GetContext((IAbstractTreeNode)node));
          }
        }
        return (SolutionExplorerNodeContext[])arr.ToArray(typeof(SolutionExplorerNodeContext));
      }
    }

    /// <summary>
    /// Disposes the designer container, which owns the toolbar image list, and then lets the base
    /// panel dispose its child controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof (SolutionExplorerControl));
      this.solutionTree = new SimpleTreeControl();
      this.panelMain = new System.Windows.Forms.Panel();
      this.panelToolBar = new System.Windows.Forms.Panel();
      this.toolBarMain = new System.Windows.Forms.ToolBar();
      this.toolBarButtonShowNonProjectFiles = new System.Windows.Forms.ToolBarButton();
      this.imageListToolBar = new System.Windows.Forms.ImageList(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.solutionTree)).BeginInit();
      this.panelMain.SuspendLayout();
      this.panelToolBar.SuspendLayout();
      this.SuspendLayout();
      // 
      // solutionTree
      // 
      this.solutionTree.AllowDrop = true;
      this.solutionTree.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right)));
      this.solutionTree.BehaviorOptions = ((DevExpress.XtraTreeList.BehaviorOptionsFlags)(463078));
      this.solutionTree.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
      this.solutionTree.Location = new System.Drawing.Point(-1, 28);
      this.solutionTree.MenuOptions = ((DevExpress.XtraTreeList.MenuOptionsFlags)(0));
      this.solutionTree.Name = "solutionTree";
      this.solutionTree.RootNodeVisible = true;
      this.solutionTree.Size = new System.Drawing.Size(248, 460);
      this.solutionTree.Styles.AddReplace("FocusedCell", new DevExpress.Utils.ViewStyle("FocusedCell", "DevExpressTreeControl", new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204))), "FocusedRow", ((DevExpress.Utils.StyleOptions)(0)), true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Highlight, System.Drawing.SystemColors.HighlightText));
      this.solutionTree.TabIndex = 0;
      this.solutionTree.ViewOptions = ((DevExpress.XtraTreeList.ViewOptionsFlags)(4612));
      this.solutionTree.DragDrop += new System.Windows.Forms.DragEventHandler(this.solutionTree_DragDrop);
      this.solutionTree.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.solutionTree_GiveFeedback);
      this.solutionTree.DragOver += new System.Windows.Forms.DragEventHandler(this.solutionTree_DragOver);
      // 
      // panelMain
      // 
      this.panelMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.panelMain.Controls.Add(this.panelToolBar);
      this.panelMain.Controls.Add(this.solutionTree);
      this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelMain.Location = new System.Drawing.Point(0, 0);
      this.panelMain.Name = "panelMain";
      this.panelMain.Size = new System.Drawing.Size(248, 488);
      this.panelMain.TabIndex = 2;
      // 
      // panelToolBar
      // 
      this.panelToolBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.panelToolBar.Controls.Add(this.toolBarMain);
      this.panelToolBar.Location = new System.Drawing.Point(0, 0);
      this.panelToolBar.Name = "panelToolBar";
      this.panelToolBar.Size = new System.Drawing.Size(248, 28);
      this.panelToolBar.TabIndex = 1;
      // 
      // toolBarMain
      // 
      this.toolBarMain.AutoSize = false;
      this.toolBarMain.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                                    this.toolBarButtonShowNonProjectFiles});
      this.toolBarMain.Divider = false;
      this.toolBarMain.DropDownArrows = true;
      this.toolBarMain.ImageList = this.imageListToolBar;
      this.toolBarMain.Location = new System.Drawing.Point(0, 0);
      this.toolBarMain.Name = "toolBarMain";
      this.toolBarMain.ShowToolTips = true;
      this.toolBarMain.Size = new System.Drawing.Size(248, 40);
      this.toolBarMain.TabIndex = 0;
      this.toolBarMain.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnToolBarButtonClick);
      // 
      // toolBarButtonShowNonProjectFiles
      // 
      this.toolBarButtonShowNonProjectFiles.ImageIndex = 0;
      this.toolBarButtonShowNonProjectFiles.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      this.toolBarButtonShowNonProjectFiles.ToolTipText = "Show non-project files";
      // 
      // imageListToolBar
      // 
      this.imageListToolBar.ImageSize = new System.Drawing.Size(16, 16);
      this.imageListToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolBar.ImageStream")));
      this.imageListToolBar.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // SolutionExplorerControl
      // 
      this.Controls.Add(this.panelMain);
      this.Name = "SolutionExplorerControl";
      this.Size = new System.Drawing.Size(248, 488);
      ((System.ComponentModel.ISupportInitialize)(this.solutionTree)).EndInit();
      this.panelMain.ResumeLayout(false);
      this.panelToolBar.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

    private void OnToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
    {
      if (e.Button == toolBarButtonShowNonProjectFiles)
      {
        Component.ShowNonProjectFiles = toolBarButtonShowNonProjectFiles.Pushed;
        // Runs after the flag is stored, so the rebuild sees the new setting.
        SolutionExplorer.GetInstance(mySolution).UpdateTree(null);
      }
    }

    /// <summary>
    /// Opens an editor only on a left double-click, and only when the node's data wraps an
    /// IProjectFile; double-clicks on any other node do nothing.
    /// </summary>
    private void OnTreeNodeDoubleClick(System.Windows.Forms.MouseButtons button, Point point, DevExpressTreeNode node)
    {
      if (button == MouseButtons.Left)
      {
        ProjectElementNodeData nodeData = Component.ItemByNode(node) as ProjectElementNodeData;
        if (nodeData != null)
        {
          IProjectFile projectFile = nodeData.ModelElement as IProjectFile;
          if (projectFile != null)
          {
            EditorManager.EditorManager.GetInstance(mySolution).OpenProjectFile(projectFile, true);
          }
        }
      }

    }

    #region IDataProvider Members

    /// <summary>
    /// While the component is not Valid, every request returns null. Otherwise each known constant
    /// is answered from the tree or this control, and an unknown constant also gives null.
    /// </summary>
    public object GetData(IDataConstant dataConstant)
    {
      if (!Component.Valid)
      {
        return null;
      }
      if (dataConstant == SolutionExplorerDataConstant.Instance)
      {
        return this;
      }
      else if (dataConstant == DataConstants.PROJECT_MODEL_ELEMENTS)
      {
        ArrayList elements = new ArrayList();
        // Collects the model elements of all selected nodes whose data is ProjectElementNodeData
        // and skips the rest, so a selection that has no such nodes yields an empty array, not
        // null.
        foreach (Object node in solutionTree.Selection)
        {
          TreeNodeData nodedata = Component.ItemByNode((IAbstractTreeNode)node);
          if (nodedata is ProjectElementNodeData)
          {
            elements.Add(((ProjectElementNodeData)nodedata).ModelElement);
          }
        }
        return (IProjectModelElement[])elements.ToArray(typeof(IProjectModelElement));
      }
      else if (dataConstant == DataConstants.PROJECT_MODEL_ELEMENT)
      {
        // Uses only the focused node, whatever the multi-selection holds. It returns null when no
        // node has focus or when the focused node's data is not ProjectElementNodeData.
        if (solutionTree.FocusedNode != null)
        {
          TreeNodeData nodedata = Component.ItemByNode((IAbstractTreeNode)solutionTree.FocusedNode);
          if (nodedata is ProjectElementNodeData)
          {
            return ((ProjectElementNodeData)nodedata).ModelElement;
          }
        }
        return null;
      }
      else if (dataConstant == DataConstants.SOLUTION)
      {
        return mySolution;
      }
      else if (dataConstant == DataConstants.POPUP_WINDOW_CONTEXT)
      {
        return myContext;
      }
      else if (dataConstant == DataConstants.SOLUTION_EXPLORER)
      {
        return new object();
      }

      return null;
    }

    #endregion

    private void solutionTree_DragDrop(object sender, DragEventArgs e)
    {
      e.Effect = DragDropEffects.None;
    }

    /// <summary>
    /// DragEventArgs carries screen coordinates, so the pointer is converted into the tree's client
    /// space before hit-testing. A move is allowed only while the pointer is over a row indicator.
    /// </summary>
    private void solutionTree_DragOver(object sender, DragEventArgs e)
    {
      TreeListHitInfo hitInfo = solutionTree.CalcHitInfo(solutionTree.PointToClient(new Point(e.X, e.Y)));
      if (hitInfo.HitInfoType == HitInfoType.RowIndicator)
      {
        e.Effect = DragDropEffects.Move;
      }
      else
      {
        e.Effect = DragDropEffects.None;
      }
    }

    /// <summary>
    /// Keeps the standard cursors for move feedback and turns them off for any other effect.
    /// </summary>
    private void solutionTree_GiveFeedback(object sender, GiveFeedbackEventArgs e)
    {
      if (e.Effect == DragDropEffects.Move)
      {
        e.UseDefaultCursors = true;
      }
      else
      {
        e.UseDefaultCursors = false;
      }
    }

    /// <summary>
    /// Adapts the explorer tree to the popup window framework. Each scroll, focus, selection or
    /// focus-loss event from the tree first raises the general any-action notification and then the
    /// specific one. Two contexts are equal when they wrap the same control, and GetHashCode agrees
    /// with that.
    /// </summary>
    internal class SolutionExplorerPopupWindowContext : PopupWindowContextBase, IDisposable
    {
      private readonly SolutionExplorerControl myExplorer;

      public SimpleTreeControl SolutionTreeControl
      {
        get { return myExplorer.SolutionTree; }
      }

      /// <summary>
      /// Throws on a null explorer before subscribing, because every subscription goes through the
      /// explorer's SolutionTree.
      /// </summary>
      public SolutionExplorerPopupWindowContext(SolutionExplorerControl solutionExplorer)
      {
        if (solutionExplorer == null)
        {
          throw new ArgumentNullException("solutionExplorer");
        }
        myExplorer = solutionExplorer;

        SolutionTreeControl.LostFocus += new EventHandler(SolutionTree_OnLostFocus);
        SolutionTreeControl.TopVisibleNodeIndexChanged += new EventHandler(SolutionTree_OnTopVisibleNodeIndexChanged);
        SolutionTreeControl.LeftCoordChanged += new EventHandler(SolutionTree_OnLeftCoordChanged);
        SolutionTreeControl.FocusedNodeChanged += new FocusedNodeChangedEventHandler(SolutionTree_OnFocusedNodeChanged);
        SolutionTreeControl.SelectionChanged += new EventHandler(SolutionTree_OnSelectionChanged);
      }

      private void SolutionTree_OnSelectionChanged(object sender, EventArgs e)
      {
        RaiseAnyAction();
        RaiseSelectionChanged();
      }

      private void SolutionTree_OnFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
      {
        RaiseAnyAction();
        RaiseSelectionChanged();
      }

      private void SolutionTree_OnLeftCoordChanged(object sender, EventArgs e)
      {
        RaiseAnyAction();
        RaiseScroll();
      }

      private void SolutionTree_OnTopVisibleNodeIndexChanged(object sender, EventArgs e)
      {
        RaiseAnyAction();
        RaiseScroll();
      }

      private void SolutionTree_OnLostFocus(object sender, EventArgs e)
      {
        RaiseAnyAction();
        RaiseDeactivated();
      }

      /// <summary>
      /// Each call creates a new provider, and that provider subscribes to this context's Scroll
      /// event and to the tree's focus changes.
      /// </summary>
      public override IPositionProvider CreateDefaultPositionProvider()
      {
        return new SolutionExplorerPositionProvider(this);
      }

      #region IDisposable Members

      /// <summary>
      /// Removing new delegate instances works because delegate equality compares the target and
      /// the method. The five handlers removed here match the five added in the constructor.
      /// </summary>
      public void Dispose()
      {
        SolutionTreeControl.LostFocus -= new EventHandler(SolutionTree_OnLostFocus);
        SolutionTreeControl.TopVisibleNodeIndexChanged -= new EventHandler(SolutionTree_OnTopVisibleNodeIndexChanged);
        SolutionTreeControl.LeftCoordChanged -= new EventHandler(SolutionTree_OnLeftCoordChanged);
        SolutionTreeControl.FocusedNodeChanged -= new FocusedNodeChangedEventHandler(SolutionTree_OnFocusedNodeChanged);
        SolutionTreeControl.SelectionChanged -= new EventHandler(SolutionTree_OnSelectionChanged);
      }

      #endregion

      public override bool Equals(object obj)
      {
        SolutionExplorerPopupWindowContext context = obj as SolutionExplorerPopupWindowContext;
        return context != null && (myExplorer == context.myExplorer);
      }

      public override int GetHashCode()
      {
        return myExplorer.GetHashCode();
      }
    }
  }
}
