/*
 * Hosts a results pane for a usage search: a tree of found occurrences, a toolbar for navigation,
 * a grouping combo and toggle buttons for merging same-line hits, filtering by read/write access
 * and autoscroll. Results come in through ShowResults or a rerun and are stored in myUsages.
 * FilterItems removes duplicates, then BuildTree feeds the results into a NodeFactory and a
 * PipelineTreeBuilder. UpdatePipeline wraps these in a summary transformation, a merge
 * transformation and a traverser, and a view builder then renders them into the tree control.
 * Whenever the tree is rebuilt, TreeNodeStateCollector records expansion and selection by node tag
 * and reapplies them, and keyboard shortcuts reach the same actions as the buttons.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using JetBrains.UI.Components.CustomTreeView;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Progress;

using SearchServices = JetBrains.MelbeTra.IDE.Search;
using PsiServices = JetBrains.MelbeTra.Psi;
using PsiSearch = JetBrains.MelbeTra.Psi.Search;
using Settings = JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.Resources;

using MelbeTra.FindResults.Views;
using MelbeTra.FindResults.Views.Builders;
using MelbeTra.FindResults.Views.Transformations;
using MelbeTra.FindResults.Views.Nodes;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra.FindResults
{
	public class FindUsagesTreeCtrl : UserControl, IDataProvider
	{
		private System.ComponentModel.Container components = null;
		private bool myHasInitiallyGotFocus = false;

    private ToolBar findToolBar;
    private ToolBarButton expandAll;
    private ToolBarButton collapseAll;
    private ToolBarButton prevOccurence;
    private CustomTreeView usagesTreeView;
    private ToolBarButton nextOccurence;
    private ToolBarButton rerunSearch;
    private ToolBarButton closeButton;
    private ToolBarButton exportToText;
    private Panel panel1;
    private ComboBox groupByCombo;
    private Label label1;
    private Panel panel2;
    private ToolBar optionsToolBar;
    private ToolBarButton mergeSameLine;
    private ToolBarButton showOnlyWrite;
    private ToolBarButton showOnlyRead;
    private ContextMenu contextMenu1;
    private MenuItem menuItem1;
    private MenuItem menuItem2;
    private ToolBarButton autoscrollToSource;
    /// <summary>
    /// Replaced on every UpdatePipeline; it maps between tree view nodes and pipeline node objects,
    /// so it is null until the first tree is built.
    /// </summary>
    private CustomTreeViewBuilder myViewBuilder;
    private FindResultsNodeViewProvider myNodeViewProvider = null;
    private NodeActionHandler myNodeActionHandler = null;
    
    private PipelineTreeBuilder myTreeBuilder = null;
    private NodeFactory myNodeFactory = null;

    private MergeOccurencesTransformation myMergeTransformation;
    /// <summary>
    /// Raw search results. ShowResults appends to this list, RunSearch replaces its contents, and
    /// FilterItems removes duplicate textual items from it in place.
    /// </summary>
    private ArrayList myUsages = null;
    private SearchServices::FindResults.ISearch mySearch = null;
    private SearchServices::FindResults.IFindWindowsManager myManager = null;
    private SearchServices::FindResults.IFindResultWindow myWindow = null;
    private ShortcutHelper myShortcutHelper;
    private ExpansionController myExpansionController;

    private TreeTraverser myTraverser;

    /// <summary>
    /// Created in UpdatePipeline together with myMergeTransformation and myTraverser. CollapseAll,
    /// RunSearch and NotifyClose read it, so they rely on a tree having been built.
    /// </summary>
    private SummaryTransformation mySummaryTransformation;

    /// <summary>
    /// Solution of the first search target, used only to close this pane when that solution closes.
    /// It is null when there is no target or the target has no declared element.
    /// </summary>
    private JetBrains.MelbeTra.ProjectModel.ISolution mySolution;

    #region Windows/MyCode generated
    private void InitializeComponent()
    {
      this.findToolBar = new System.Windows.Forms.ToolBar();
      this.rerunSearch = new System.Windows.Forms.ToolBarButton();
      this.expandAll = new System.Windows.Forms.ToolBarButton();
      this.collapseAll = new System.Windows.Forms.ToolBarButton();
      this.prevOccurence = new System.Windows.Forms.ToolBarButton();
      this.nextOccurence = new System.Windows.Forms.ToolBarButton();
      this.exportToText = new System.Windows.Forms.ToolBarButton();
      this.closeButton = new System.Windows.Forms.ToolBarButton();
      this.usagesTreeView = new JetBrains.UI.Components.CustomTreeView.CustomTreeView();
      this.panel1 = new System.Windows.Forms.Panel();
      this.groupByCombo = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.panel2 = new System.Windows.Forms.Panel();
      this.optionsToolBar = new System.Windows.Forms.ToolBar();
      this.mergeSameLine = new System.Windows.Forms.ToolBarButton();
      this.showOnlyWrite = new System.Windows.Forms.ToolBarButton();
      this.showOnlyRead = new System.Windows.Forms.ToolBarButton();
      this.autoscrollToSource = new System.Windows.Forms.ToolBarButton();
      this.contextMenu1 = new System.Windows.Forms.ContextMenu();
      this.menuItem1 = new System.Windows.Forms.MenuItem();
      this.menuItem2 = new System.Windows.Forms.MenuItem();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // findToolBar
      // 
      this.findToolBar.AutoSize = false;
      this.findToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
      this.rerunSearch,
      this.expandAll,
      this.collapseAll,
      this.prevOccurence,
      this.nextOccurence,
      this.exportToText,
      this.closeButton});
      this.findToolBar.ButtonSize = new System.Drawing.Size(23, 22);
      this.findToolBar.DropDownArrows = true;
      this.findToolBar.Location = new System.Drawing.Point(0, 0);
      this.findToolBar.Name = "findToolBar";
      this.findToolBar.ShowToolTips = true;
      this.findToolBar.Size = new System.Drawing.Size(168, 32);
      this.findToolBar.TabIndex = 1;
      this.findToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.findToolBar_ButtonClick);
      // 
      // rerunSearch
      // 
      this.rerunSearch.ToolTipText = "Rerun Search (Ctrl+Alt+F5)";
      // 
      // expandAll
      // 
      this.expandAll.ToolTipText = "Expand All (Ctrl+NumPad +)";
      // 
      // collapseAll
      // 
      this.collapseAll.ToolTipText = "Collapse All (Ctrl + NumPad -)";
      // 
      // prevOccurence
      // 
      this.prevOccurence.Text = "Prev";
      this.prevOccurence.ToolTipText = "Previous Occurence (Ctrl+Alt+Up)";
      // 
      // nextOccurence
      // 
      this.nextOccurence.Text = "Next";
      this.nextOccurence.ToolTipText = "Next Occurence (Ctrl+Alt+Down)";
      // 
      // exportToText
      // 
      this.exportToText.ToolTipText = "Export to Text File (Alt+O)";
      // 
      // closeButton
      // 
      this.closeButton.ToolTipText = "Close (Ctrl+Shift+F4)";
      // 
      // usagesTreeView
      // 
      this.usagesTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
      | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right)));
      this.usagesTreeView.DoubleBuffer = false;
      this.usagesTreeView.HideSelection = false;
      this.usagesTreeView.ImageIndex = -1;
      this.usagesTreeView.Location = new System.Drawing.Point(0, 32);
      this.usagesTreeView.MultiSelect = false;
      this.usagesTreeView.Name = "usagesTreeView";
      this.usagesTreeView.NodePainter = null;
      this.usagesTreeView.SelectedImageIndex = -1;
      this.usagesTreeView.SelectedNodes = new TreeNode[0];
      this.usagesTreeView.Size = new System.Drawing.Size(808, 128);
      this.usagesTreeView.TabIndex = 2;
      this.usagesTreeView.ThreeStateCheckboxes = false;
      this.usagesTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.usagesTreeView_AfterSelect);
      this.usagesTreeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.usagesTreeView_MouseUp);
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.findToolBar);
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(168, 32);
      this.panel1.TabIndex = 3;
      // 
      // groupByCombo
      // 
      this.groupByCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.groupByCombo.Items.AddRange(new object[] {
      "Namespaces, Types and Members",
      "Namespaces and Types",
      "Types and Members",
      "Types",
      "Files",
      "Directories and Files",
      "None"});
      this.groupByCombo.Location = new System.Drawing.Point(240, 5);
      this.groupByCombo.Name = "groupByCombo";
      this.groupByCombo.Size = new System.Drawing.Size(288, 24);
      this.groupByCombo.TabIndex = 4;
      this.groupByCombo.TabStop = false;
      this.groupByCombo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.groupByCombo_KeyDown);
      this.groupByCombo.SelectionChangeCommitted += new System.EventHandler(this.groupByCombo_SelectionChangeCommitted);
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(168, 8);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(72, 23);
      this.label1.TabIndex = 5;
      this.label1.Text = "&Group by:";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.optionsToolBar);
      this.panel2.Location = new System.Drawing.Point(536, 0);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(272, 32);
      this.panel2.TabIndex = 6;
      // 
      // optionsToolBar
      // 
      this.optionsToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
      this.mergeSameLine,
      this.showOnlyWrite,
      this.showOnlyRead,
      this.autoscrollToSource});
      this.optionsToolBar.DropDownArrows = true;
      this.optionsToolBar.Location = new System.Drawing.Point(0, 0);
      this.optionsToolBar.Name = "optionsToolBar";
      this.optionsToolBar.ShowToolTips = true;
      this.optionsToolBar.Size = new System.Drawing.Size(272, 28);
      this.optionsToolBar.TabIndex = 0;
      this.optionsToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.optionsToolBar_ButtonClick);
      // 
      // mergeSameLine
      // 
      this.mergeSameLine.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      this.mergeSameLine.ToolTipText = "Merge Occurences on the Same Line";
      // 
      // showOnlyWrite
      // 
      this.showOnlyWrite.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      this.showOnlyWrite.ToolTipText = "Show Write Access (Ctrl+W)";
      // 
      // showOnlyRead
      // 
      this.showOnlyRead.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      this.showOnlyRead.ToolTipText = "Show Read Access (Ctrl+R)";
      // 
      // autoscrollToSource
      // 
      this.autoscrollToSource.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
      this.autoscrollToSource.ToolTipText = "Automatically Scroll View to the Corresponding Source Location";
      // 
      // contextMenu1
      // 
      this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
      this.menuItem1,
      this.menuItem2});
      this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
      // 
      // menuItem1
      // 
      this.menuItem1.Index = 0;
      this.menuItem1.Text = "-";
      // 
      // menuItem2
      // 
      this.menuItem2.Index = 1;
      this.menuItem2.Text = "E&xit";
      // 
      // FindUsagesTreeCtrl
      // 
      this.Controls.Add(this.panel2);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.groupByCombo);
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.usagesTreeView);
      this.Name = "FindUsagesTreeCtrl";
      this.Size = new System.Drawing.Size(808, 160);
      this.panel1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.ResumeLayout(false);

    }
    #endregion

		/// <summary>
		/// Resolves the selected tree node through the view builder. Returns null when nothing is
		/// selected or when the selected object is not an occurrence node.
		/// </summary>
		public SearchServices::FindResults.IOccurenceNode Node
		{
			get
			{
				if (usagesTreeView.SelectedNode != null)
				{
					object nodeObject = myViewBuilder.GetNodeObject(usagesTreeView.SelectedNode);
					return nodeObject as SearchServices::FindResults.IOccurenceNode;
				}
				return null;
			}
		}

		#region Construction/Destruction/Initialization/Shell Code
		public FindUsagesTreeCtrl(SearchServices::FindResults.IFindWindowsManager manager, SearchServices::FindResults.IFindResultWindow window) : base()
		{
			this.InitializeComponent();

			usagesTreeView.DoubleBuffer = true;
			findToolBar.ImageList = new ImageList();
			optionsToolBar.ImageList = new ImageList();
			try
			{
				// Images are added in a fixed order, and the ImageIndex assignments below rely on
				// it: indices 0 to 6 on the find toolbar and 0 to 3 on the options toolbar.
				findToolBar.ImageList.Images.Add(ResourceLoader.GetImage("expandall.gif"));
				findToolBar.ImageList.Images.Add(ResourceLoader.GetImage("collapseall.gif"));
				findToolBar.ImageList.Images.Add(ResourceLoader.GetImage("up.gif"));
				findToolBar.ImageList.Images.Add(ResourceLoader.GetImage("down.gif"));
				findToolBar.ImageList.Images.Add(ResourceLoader.GetImage("refreshUsages.gif"));
				findToolBar.ImageList.Images.Add(ResourceLoader.GetImage("terminate.gif"));
				findToolBar.ImageList.Images.Add(ResourceLoader.GetImage("export.gif"));

				optionsToolBar.ImageList.Images.Add(ResourceLoader.GetImage("filterdups.gif"));
				optionsToolBar.ImageList.Images.Add(ResourceLoader.GetImage("assignment1.gif"));
				optionsToolBar.ImageList.Images.Add(ResourceLoader.GetImage("return1.gif"));
				optionsToolBar.ImageList.Images.Add(ResourceLoader.GetImage("autoscrolltosource.gif"));
			}
			catch (System.IO.IOException ) { }

			expandAll.ImageIndex		= 0;
			collapseAll.ImageIndex		= 1;
			prevOccurence.ImageIndex	= 2;
			nextOccurence.ImageIndex	= 3;
			rerunSearch.ImageIndex		= 4;
			closeButton.ImageIndex		= 5;
			exportToText.ImageIndex		= 6;

			mergeSameLine.ImageIndex = 0;
			showOnlyWrite.ImageIndex = 1;
			showOnlyRead.ImageIndex	 = 2;
			autoscrollToSource.ImageIndex = 3;

			// LoadSettings runs before the handler and pipeline exist. Setting SelectedIndex from
			// code does not raise SelectionChangeCommitted, so no rebuild is triggered here.
			LoadSettings();

			myUsages = new ArrayList();

			myNodeViewProvider   = new FindResultsNodeViewProvider();

			myNodeActionHandler = new NodeActionHandler(this);
			myShortcutHelper    = new ShortcutHelper();

			// Must follow LoadSettings so the handler starts with the persisted autoscroll state.
			myNodeActionHandler.AutoscrollToSource = autoscrollToSource.Pushed;

			this.myManager        = manager;
			this.myWindow         = window;

			myShortcutHelper.Subscribe( this );
			myShortcutHelper.Subscribe( findToolBar );
			myShortcutHelper.Subscribe( usagesTreeView );

			myExpansionController = new ExpansionController(usagesTreeView);

			CreateShortcutTable();

			// Both shell subscriptions are removed again in NotifyClose; either event closes the
			// pane through the window manager.
			JetBrains.MelbeTra.Shell.Shell.Instance.ShutdownEvent += new JetBrains.MelbeTra.Shell.ShutdownEventHandler(OnShellShutdown);
			JetBrains.MelbeTra.Shell.Shell.Instance.ProjectManager.SolutionBeforeClose += new JetBrains.MelbeTra.ProjectModel.SolutionBeforeCloseEventHandler(BeforeSolutionClosed);

			usagesTreeView.LostFocus +=new EventHandler(usagesTreeView_LostFocus);
		}

		/// <summary>
		/// The read and write filters always start pushed, because SaveSettings does not persist
		/// them. The other three options come from global settings, with defaults of off, off and
		/// index 0.
		/// </summary>
		private void LoadSettings()
		{
			showOnlyWrite.Pushed = true;
			showOnlyRead.Pushed  = true;
			
			Settings::GlobalSettingsProvider settings = Settings::GlobalSettingsProvider.Instance;
			mergeSameLine.Pushed = settings.GetBoolean("jetbrains.melbetra.findresults.view.mergeonthesameline", false);
			autoscrollToSource.Pushed = settings.GetBoolean("jetbrains.melbetra.findresults.view.autoscrolltosource", false);
			groupByCombo.SelectedIndex = settings.GetInteger("jetbrains.melbetra.findresults.view.groupby", 0);
		}

		private void SaveSettings()
		{
			Settings::GlobalSettingsProvider settings = Settings::GlobalSettingsProvider.Instance;
			settings.SetBoolean("jetbrains.melbetra.findresults.view.mergeonthesameline", mergeSameLine.Pushed);
			settings.SetBoolean("jetbrains.melbetra.findresults.view.autoscrolltosource", autoscrollToSource.Pushed);
			settings.SetInteger("jetbrains.melbetra.findresults.view.groupby", groupByCombo.SelectedIndex);
		}

		/// <summary>
		/// Appends results rather than replacing them, then derives the solution and the filter
		/// visibility from the search targets. When no usages were collected it returns false
		/// without building a tree or showing the tool window. Otherwise this is the first
		/// BuildTree(true, true), which creates the node factory and tree builder that later
		/// partial rebuilds reuse.
		/// </summary>
		public bool ShowResults(SearchServices::FindResults.ISearch search, object[] results)
		{
			mySearch = search;
			myUsages.AddRange(results);

			if (search.SearchTargets.Length > 0)
			{
				PsiServices::IDeclaredElement element = search.SearchTargets[0].DeclaredElement;
				if (element != null)
					mySolution = element.GetManager().Solution;
				else
					mySolution = null;
			}
			else
				mySolution = null;

			if (myUsages.Count > 0)
			{
				PsiServices::IElementPointer[] targets = mySearch.SearchTargets;
				bool hasVariables = false;
				bool hasNonVariables = false;
				// Scans targets until both kinds have been seen; only hasVariables affects what
				// follows.
				foreach (PsiServices::IElementPointer pointer in targets)
				{
					PsiServices::IDeclaredElement element = pointer.DeclaredElement;
					if (element is PsiServices::IType || element is PsiServices::ITypeMember)
					{
						hasNonVariables = true;
					}

					if (element is PsiServices::IVariable)
					{
						hasVariables = true;
					}

					// this condition means we will not check any more elements at all	
					if (hasVariables && hasNonVariables)
						break;
				}

				// With no variable among the targets, both access toggles are hidden, and
				// SwitchReadAccess/SwitchWriteAccess then skip their rebuild.
				if (!hasVariables)
				{
					showOnlyRead.Visible  = false;
					showOnlyWrite.Visible = false;
				}

				FilterItems();

				BuildTree(true, true);

				UIManager.Instance.FindResultsToolWindow.Show();
				UIManager.Instance.FindResultsToolWindow.Activate();

				return true;
			}

			return false;
		}
		
		#endregion
		#region Cleanup
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Toolbar buttons event handlers
		/// <summary>
		/// The comparisons are independent, but a click carries a single button, so at most one
		/// action runs.
		/// </summary>
		private void findToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == expandAll)
				ExpandAll();
			if(e.Button == collapseAll)
				CollapseAll();
			if(e.Button == nextOccurence)
				GoToNextOccurence();
			if(e.Button == prevOccurence)
				GoToPrevOccurence();
			if(e.Button == rerunSearch)
				RunSearch();
			if(e.Button == closeButton)
				Close();
			if (e.Button == exportToText)
				ExportToText();
		}

		private void ExpandAll()
		{
			usagesTreeView.BeginUpdate();
			usagesTreeView.ExpandAll();
			usagesTreeView.EndUpdate();
		}

		/// <summary>
		/// Leaves only the targets node and the root expanded. It uses mySummaryTransformation and
		/// myViewBuilder, which exist only after UpdatePipeline has run. The root is expanded while
		/// the expansion controller is switched off.
		/// </summary>
		private void CollapseAll()
		{
			usagesTreeView.CollapseAll();
			TreeNode targetsNode = myViewBuilder.GetTreeNode(mySummaryTransformation.TargetsNode);
			targetsNode.Expand();
			myExpansionController.IsEnabled = false;
			TreeNode rootNode = myViewBuilder.GetTreeNode(mySummaryTransformation.RootNode);
			rootNode.Expand();
			myExpansionController.IsEnabled = true;
		}

		/// <summary>
		/// Reads the button's current Pushed state, so callers must already have flipped it. A
		/// toolbar click on a toggle button flips it itself; InvertMergeSameLine does so for the
		/// shortcut.
		/// </summary>
		void MergeSameLine()
		{
			usagesTreeView.BeginUpdate();
			myMergeTransformation.Enabled = mergeSameLine.Pushed;
			usagesTreeView.EndUpdate();
			SaveSettings();
		} 

		void InvertMergeSameLine()
		{
			mergeSameLine.Pushed = !mergeSameLine.Pushed;
			MergeSameLine();
		}

		private void Close()
		{
			myManager.CloseWindow(myWindow);
		}

		private void ExportToText()
		{
			// Exports the tree structure held by the current view builder and shows the preview
			// modally.
			MelbeTra.FindResults.TextExport.ITextExporter exporter = new MelbeTra.FindResults.TextExport.TextExporter(myViewBuilder.Builder.TreeStructure);
			MelbeTra.FindResults.TextExport.TextExportPreview preview = new MelbeTra.FindResults.TextExport.TextExportPreview(exporter);
			preview.ShowDialog();
		}

		#endregion

		private void AddUsage(object findResultItem)
		{
			myTreeBuilder.AddOccurence(findResultItem);
		}

		#region Occurences navigation
		/// <summary>
		/// Moves the selection through the traverser, then hands the newly selected node's object
		/// to the node action handler. The public overload always passes true.
		/// </summary>
		private void GoToNextOccurence(bool selectInEditor)
		{
			myTraverser.MoveToNextOccurence();
			if (selectInEditor)
                MarkOccurence(usagesTreeView.SelectedNode);           
		}

		public void GoToNextOccurence()
		{
			GoToNextOccurence(true);			
		}

		public void GoToPrevOccurence()
		{
			myTraverser.MoveToPreviousOccurence();
			MarkOccurence(usagesTreeView.SelectedNode);			
		}
		
		/// <summary>
		/// Rebuilds with the existing nodes and grouping but new filters, keeping expansion and
		/// selection. If read is turned off while write is already off, read is pushed again, so at
		/// least one access kind stays shown. SaveSettings still runs when the button is hidden.
		/// </summary>
		private void SwitchReadAccess()
		{
			if (showOnlyRead.Visible)
			{
				usagesTreeView.BeginUpdate();
				if (!showOnlyRead.Pushed && !showOnlyWrite.Pushed)
					showOnlyRead.Pushed = !showOnlyRead.Pushed;

				TreeNodeStateCollector collector = new TreeNodeStateCollector(usagesTreeView);
				collector.Collect();

				BuildTree(false, false);

				collector.Restore();
				usagesTreeView.EndUpdate();
			}
			SaveSettings();
		}

		private void InvertReadAccess()
		{
			showOnlyRead.Pushed = !showOnlyRead.Pushed;
			SwitchReadAccess();
		}

		private void InvertWriteAccess()
		{
			showOnlyWrite.Pushed = !showOnlyWrite.Pushed;
			SwitchWriteAccess();
		}

		/// <summary>
		/// Mirror of SwitchReadAccess. Example: with read already off, clicking write off pushes
		/// write again; with write already off, SwitchReadAccess re-pushes read instead.
		/// </summary>
		private void SwitchWriteAccess()
		{
			if (showOnlyWrite.Visible)
			{
				usagesTreeView.BeginUpdate();
				if (!showOnlyRead.Pushed && !showOnlyWrite.Pushed)
					showOnlyWrite.Pushed = !showOnlyWrite.Pushed;

				TreeNodeStateCollector collector = new TreeNodeStateCollector(usagesTreeView);
				collector.Collect();

				BuildTree(false, false);

				collector.Restore();
				usagesTreeView.EndUpdate();
			}
			SaveSettings();
		}

		private void MarkOccurence(TreeNode node)
		{
            if (node != null)
                myNodeActionHandler.SelectNode(myViewBuilder.GetNodeObject(node));			
		}
		#endregion

		/// <summary>
		/// Fills the tree builder in up to two passes that share one counter. The first pass
		/// optionally rebuilds myNodeFactory from myUsages; the second feeds every factory node to
		/// the builder. With false flags it reuses myNodeFactory and myTreeBuilder as they are, so
		/// the first call must pass both flags true.
		/// </summary>
		private void FillTree(IProgressIndicator pi, bool updateNodes, bool updateGroupings)
		{
			int counter = 0;

			// The progress total counts both passes; for 300 usages with updateNodes it is 600.
			pi.Start(myUsages.Count + (updateNodes ? myUsages.Count : 0));

			if (updateNodes)
			{
				if (myNodeFactory != null)
					myNodeFactory.Dispose();

				myNodeFactory = new NodeFactory();

				foreach (object result in myUsages)
				{
					myNodeFactory.AddItem(result);
					++counter;
					// Progress advances in steps of 100, so a final remainder below 100 is not
					// reported.
					if (counter % 100 == 0)
						pi.Advance(100);
				}
			}

			if (updateGroupings && myTreeBuilder != null)
				myTreeBuilder.Dispose();	

			Grouping grouping = this.GetGrouping();

			// A flag is set for each access kind whose button is not pushed. Read pushed and write
			// not pushed gives Filters.Write; both pushed gives Filters.None.
			Filters filters = (showOnlyRead.Pushed ? Filters.None : Filters.Read) | (showOnlyWrite.Pushed ? Filters.None : Filters.Write);

			// A grouping change disposes and replaces the builder; a filter-only change keeps it
			// and updates its settings.
			if (updateGroupings)
				myTreeBuilder = new PipelineTreeBuilder(grouping, filters);
			else
				myTreeBuilder.SetGroupingAndFilters(filters, grouping);

			foreach (object result in myNodeFactory.Nodes)
			{
				this.AddUsage(result);
				++counter;
				if (counter % 100 == 0)
				{
					// When the node pass ran, the counter already includes it, so it is halved.
					// With 300 usages, the counter is 400 after 100 nodes of the second pass, and
					// the text shows 200.
					pi.CurrentItemText = ResourcesMessages.GetUsagesCount(updateNodes ? counter/2 : counter);
					pi.Advance(100);
				}
			}

			myTreeBuilder.Sort();
		}

		/// <summary>
		/// Does nothing when the targets are no longer valid or when the user cancels, so the old
		/// results stay in place. Any exception is logged and swallowed.
		/// </summary>
		private void RunSearch()
		{
			try
			{
				if (!mySummaryTransformation.AreTargetsValid)
					return;

				object[] results;
				
				// this is a reference to the object that is disposable, so we need to wrap it in a using..
				using (ProgressWindow progress = new ProgressWindow(true))
				{
					// execute the search task inside a progress bar (cancellable)
					bool canceled;
					results = (object[])progress.ExecuteTask(mySearch.Task, ResourcesMessages.GetSearchingUsages(), out canceled);
					if (canceled)
						return;
				}
			
				// Replaces the list, unlike ShowResults, which appends.
				myUsages.Clear();
				myUsages.AddRange(results);
	
				FilterItems();

				// State is captured from the old tree before the rebuild and reapplied to the new
				// nodes by tag.
				TreeNodeStateCollector collector = new TreeNodeStateCollector(usagesTreeView);
				collector.Collect();

				BuildTree(true, true);

				collector.Restore();
			}
			catch (Exception exception)
			{
				Logger.LogException(exception);
			}
		}

		/// <summary>
		/// Removes textual results whose ToString text has been seen before, keeping the first;
		/// other result types are never removed. For example, three textual items with equal text
		/// leave one. Removal happens after the scan because an ArrayList cannot be modified while
		/// it is being enumerated.
		/// </summary>
		private void FilterItems()
		{
			HashSet findResultTexts = new HashSet();
			ArrayList itemsToRemove = new ArrayList();

			foreach (object findResultItem in myUsages)
			{
				PsiSearch::TextualFindResultItem item = findResultItem as PsiSearch::TextualFindResultItem;
				if (item != null)
				{					
					if (findResultTexts.Contains(item.ToString()))
						itemsToRemove.Add(findResultItem);
					else
						findResultTexts.Add(item.ToString());
				}
			}

			foreach (object item in itemsToRemove)
			{
				myUsages.Remove(item);
			}
		}

		/// <summary>
		/// Packages FillTree's arguments so it can run as a progress task. Run holds a read lock
		/// for the whole fill and returns null as the task result.
		/// </summary>
		private class FillTreeAction
		{
			FindUsagesTreeCtrl myOwner;

			bool myUpdateNodes;
			bool myUpdateGrouping;

			public FillTreeAction(FindUsagesTreeCtrl owner, bool updateNodes, bool updateGrouping)
			{
				myOwner = owner;
				myUpdateNodes = updateNodes;
				myUpdateGrouping = updateGrouping;
			}	

			public object Run(IProgressIndicator pi)
			{
				using (ReadLockCookie cookie = ReadLockCookie.Create())
				{
					myOwner.FillTree(pi, myUpdateNodes, myUpdateGrouping);
				}
				
				return null;
			}
		}

		/// <summary>
		/// Above 5000 usages the fill runs inside a progress window; otherwise it runs directly
		/// with a null progress indicator. Either way, UpdatePipeline then rebuilds the view over
		/// the filled tree builder.
		/// </summary>
		private void BuildTree(bool updateNodes, bool updateGrouping)
		{
			if (myUsages.Count > 5000)
			{
				FillTreeAction action = new FillTreeAction(this, updateNodes, updateGrouping);

				using (ProgressWindow progress = new ProgressWindow(false))
				{
					bool canceled;
					progress.ExecuteTask(new TaskWithProgress(action.Run), ResourcesMessages.GetPopulatingUsageView(), out canceled);
				}
			}
			else
			{
				FillTree(NullProgressIndicator.INSTANCE, updateNodes, updateGrouping);
			}

			UpdatePipeline();
		}

		/// <summary>
		/// Builds a fresh chain over myTreeBuilder: summary transformation, merge transformation,
		/// traverser, and finally a view builder that populates usagesTreeView. The old view
		/// builder is detached and the tree cleared first. The TargetsChanged handler is removed
		/// from the old summary so that only the current one updates the rerun button.
		/// </summary>
		private void UpdatePipeline()
		{
			// Commits all documents of the search's solution before the new pipeline is built.
			PsiServices::PsiManager.GetInstance(mySearch.Solution).CommitAllDocuments();

			if (myViewBuilder != null)
				myViewBuilder.Detach();

			usagesTreeView.Nodes.Clear();

			// Removing a freshly created delegate works because delegates with the same target and
			// method compare equal.
			if (mySummaryTransformation != null)
				mySummaryTransformation.TargetsChanged -= new EventHandler(TargetsChanged);

			mySummaryTransformation = new SummaryTransformation(myTreeBuilder, mySearch);
			mySummaryTransformation.TargetsChanged += new EventHandler(TargetsChanged);

			myMergeTransformation = new MergeOccurencesTransformation(mySummaryTransformation);
			// The merge state is taken from the button, so a rebuilt pipeline keeps the current
			// merge option.
			myMergeTransformation.Enabled = mergeSameLine.Pushed;

			myTraverser = new TreeTraverser(myMergeTransformation);

			this.usagesTreeView.BeginUpdate();

			myViewBuilder = new CustomTreeViewBuilder(myTraverser, usagesTreeView, myNodeViewProvider, myNodeActionHandler, JetBrains.MelbeTra.Shell.Shell.Instance.ModelIconsManager.TypicalImageSize);

			this.usagesTreeView.EndUpdate();

			// Collapses the freshly built tree to the targets and root; callers that saved state
			// restore it afterwards.
			CollapseAll();

			TreeNode rootNode = myViewBuilder.GetTreeNode(mySummaryTransformation.RootNode);
			JetBrains.UI.Components.CustomTreeView.ExpansionController.ExpandNode(rootNode, true);
		}

		/// <summary>
		/// Disables rerun while the summary reports invalid targets; RunSearch checks the same
		/// property.
		/// </summary>
		private void TargetsChanged(object sender, EventArgs e)
		{
			rerunSearch.Enabled = mySummaryTransformation.AreTargetsValid;
		}

		/// <summary>
		/// Maps the combo index to a grouping, in the order of the combo items. As a side effect it
		/// sets the name display flags on the node view provider. Index -1 (nothing selected) is
		/// treated as 0. Index 6, and any other value, gives Grouping.None and leaves both flags at
		/// their previous values.
		/// </summary>
		private Grouping GetGrouping()
		{
			switch (this.groupByCombo.SelectedIndex)
			{
				case -1:
				case 0:
					myNodeViewProvider.ShowFullFileNames = false;
					myNodeViewProvider.ShowFullTypeNames = false;
					return Grouping.NamespacesTypesAndMembers;

				case 1:
					myNodeViewProvider.ShowFullFileNames = false;
					myNodeViewProvider.ShowFullTypeNames = false;
					return Grouping.NamespacesAndTypes;

				case 2:
					myNodeViewProvider.ShowFullFileNames = false;
					myNodeViewProvider.ShowFullTypeNames = true;
					return Grouping.TypesAndMembers;

				case 3:
					myNodeViewProvider.ShowFullFileNames = false;
					myNodeViewProvider.ShowFullTypeNames = true;
					return Grouping.Types;

				case 4:
					//show full file names
					myNodeViewProvider.ShowFullFileNames = true;
					myNodeViewProvider.ShowFullTypeNames = false;
					return Grouping.Files;

				case 5:
					myNodeViewProvider.ShowFullFileNames = false;
					myNodeViewProvider.ShowFullTypeNames = false;
					return Grouping.FilesAndDirectories;

				default:
					return Grouping.None;
			}
		}

		private void FocusOnCombo()
		{
			groupByCombo.Focus();
		}

		#region Shortcut handling
		/// <summary>
		/// Key combinations match those named in the button tooltips. In addition, Ctrl+F toggles
		/// merging, Ctrl+R and Ctrl+W toggle the access filters, and Ctrl+Alt+G moves focus to the
		/// grouping combo.
		/// </summary>
		private void CreateShortcutTable()
		{
			myShortcutHelper.AddShortcut(Keys.F5|Keys.Alt|Keys.Control, new ShortcutHelper.ShortcutHandler(RunSearch));
			myShortcutHelper.AddShortcut(Keys.F4|Keys.Shift|Keys.Control, new ShortcutHelper.ShortcutHandler(Close));
			myShortcutHelper.AddShortcut(Keys.Add|Keys.Control, new ShortcutHelper.ShortcutHandler(ExpandAll));
			myShortcutHelper.AddShortcut(Keys.Subtract|Keys.Control, new ShortcutHelper.ShortcutHandler(CollapseAll));
			myShortcutHelper.AddShortcut(Keys.Up|Keys.Control|Keys.Alt, new ShortcutHelper.ShortcutHandler(GoToPrevOccurence));
			myShortcutHelper.AddShortcut(Keys.Down|Keys.Control|Keys.Alt, new ShortcutHelper.ShortcutHandler(GoToNextOccurence));
			myShortcutHelper.AddShortcut(Keys.F|Keys.Control, new ShortcutHelper.ShortcutHandler(InvertMergeSameLine));
			myShortcutHelper.AddShortcut(Keys.R|Keys.Control, new ShortcutHelper.ShortcutHandler(InvertReadAccess));
			myShortcutHelper.AddShortcut(Keys.W|Keys.Control, new ShortcutHelper.ShortcutHandler(InvertWriteAccess));
			myShortcutHelper.AddShortcut(Keys.O|Keys.Alt, new ShortcutHelper.ShortcutHandler(ExportToText));
			myShortcutHelper.AddShortcut(Keys.G|Keys.Control|Keys.Alt, new ShortcutHelper.ShortcutHandler(FocusOnCombo));
		}
		#endregion

		#region UserControl Focus overrides
		/// <summary>
		/// Forwards focus to the tree; base.OnGotFocus is not called, so the GotFocus event of this
		/// control is not raised.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			usagesTreeView.Focus();
			if (!myHasInitiallyGotFocus) 
				myHasInitiallyGotFocus = true;
		}

		/// <summary>
		/// Clears the node action handler's selections. It is called from the tree's LostFocus
		/// handler when the manager no longer contains focus.
		/// </summary>
		public void LostFocus()
		{
			myNodeActionHandler.CancellAllSelections();
		}
		#endregion

		#region Options combo event handlers
		/// <summary>
		/// A grouping change keeps the existing nodes but replaces the tree builder, hence false,
		/// true. Expansion and selection are carried over by node tag.
		/// </summary>
		private void groupByCombo_SelectionChangeCommitted(object sender, EventArgs e)
		{
			TreeNodeStateCollector collector = new TreeNodeStateCollector(usagesTreeView);
			collector.Collect();

			BuildTree(false, true);

			collector.Restore();
			SaveSettings();
		}
		#endregion

		#region Options toolbar event handlers
		/// <summary>
		/// Toggle buttons have already flipped Pushed when ButtonClick fires, so each branch reads
		/// the new state.
		/// </summary>
		private void optionsToolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == mergeSameLine)
			{
				MergeSameLine();
				SaveSettings();
			}

			if (e.Button == autoscrollToSource)
			{
				myNodeActionHandler.AutoscrollToSource = autoscrollToSource.Pushed;
				SaveSettings();
			}

			if (e.Button == showOnlyWrite)
				SwitchWriteAccess();

			if (e.Button == showOnlyRead)
				SwitchReadAccess();
		}
		#endregion

		#region TreeView event handlers
		private void usagesTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
		}

		/// <summary>
		/// Escape in the combo returns focus to the tree.
		/// </summary>
		private void groupByCombo_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
				usagesTreeView.Focus();
		}
		#endregion
		#region Solution deleted
		/// <summary>
		/// Compares by reference; when mySolution is null, no closing solution matches.
		/// </summary>
		private void BeforeSolutionClosed(JetBrains.MelbeTra.ProjectModel.ISolution solution)
		{
		    if (solution == mySolution)
			    Close();
		}
		#endregion

		#region LostFocus
		/// <summary>
		/// Selections are cancelled only when the manager reports that it does not contain focus,
		/// not on every focus change inside it.
		/// </summary>
		private void usagesTreeView_LostFocus(object sender, EventArgs e)
		{
			if (!myManager.ContainsFocus)
				LostFocus();
		}
		#endregion

		#region IDataProvider Members
		/// <summary>
		/// Answers two keys from the selected node when it is a SmartElementNode: the declared
		/// element itself (which may be null), or its solution (null when the element is). Any
		/// other key, no selection or another node type returns null.
		/// </summary>
		public object GetData(string dataID)
		{
			if (dataID == "psiDeclaredElement" || dataID == "solution")
			{
				if (usagesTreeView.SelectedNode != null)
				{
					object node = myViewBuilder.GetNodeObject(usagesTreeView.SelectedNode);
					SmartElementNode smartNode = node as SmartElementNode;
					if (smartNode != null)
					{
						PsiServices::IDeclaredElement elem = smartNode.Element.DeclaredElement;
						if (dataID == "psiDeclaredElement")
							return elem;
						else if (elem != null)
							return elem.GetManager().Solution;
					}
				}
			}

			return null;
		}
		#endregion

		#region Export to Clipboard
		/// <summary>
		/// Builds the text from the current view builder, so it reflects the tree as currently
		/// shown.
		/// </summary>
		public string GetStateText()
		{
			TreeCtrlTextExporter exporter = new TreeCtrlTextExporter(myViewBuilder);
			return exporter.GetText();
		}
		#endregion

		#region IFindWindowsManager Members

		/// <summary>
		/// Releases the pipeline pieces and both shell subscriptions, then persists the options.
		/// mySummaryTransformation is used directly, so this relies on UpdatePipeline having run.
		/// </summary>
		public void NotifyClose()
		{
			mySummaryTransformation.Dispose();
			if (myTreeBuilder != null)
				myTreeBuilder.Dispose();
			if (myNodeFactory != null)
				myNodeFactory.Dispose();

			JetBrains.MelbeTra.Shell.Shell.Instance.ShutdownEvent -= new JetBrains.MelbeTra.Shell.ShutdownEventHandler(OnShellShutdown);
			JetBrains.MelbeTra.Shell.Shell.Instance.ProjectManager.SolutionBeforeClose -= new JetBrains.MelbeTra.ProjectModel.SolutionBeforeCloseEventHandler(BeforeSolutionClosed);

			SaveSettings();
		}

		public void Clear()
		{
		}

		#endregion

		#region Context menu commands and stuff
		private void contextMenu1_Popup(object sender, EventArgs e)
		{
		}
		#endregion

		#region Tree MouseUp event handler
		/// <summary>
		/// A right click shows the shared popup menu at the current cursor position.
		/// </summary>
		private void usagesTreeView_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
				UIManager.Instance.ShowPopupMenu("FindResults", System.Windows.Forms.Control.MousePosition);
		}

		#endregion

        /// <summary>
        /// Closing on shell shutdown goes through the manager like any other close.
        /// </summary>
        private void OnShellShutdown()
        {
            Close();
        }

		/// <summary>
		/// Takes a snapshot of expansion and selection keyed by TreeNode.Tag from one tree and
		/// replays it onto another built over the same objects. Hashtable lookup uses the tags'
		/// Equals and GetHashCode, so a new node matches only when its tag equals an old one.
		/// </summary>
		private class TreeNodeStateCollector
		{
			TreeView myTreeView;
			Hashtable myRecords;

			public TreeNodeStateCollector(TreeView treeView)
			{
				myTreeView = treeView;
			}

			public void Collect()
			{
				myRecords = new Hashtable();

				foreach (TreeNode node in myTreeView.Nodes)
				{
					Collect(node);
				}
			}

			void Collect(TreeNode node)
			{
				// When several nodes share a tag, the first one visited in depth-first order wins.
				if (node.Tag != null && !myRecords.ContainsKey(node.Tag))
					myRecords.Add(node.Tag, new NodeRecord(node));

				foreach (TreeNode child in node.Nodes)
				{
					Collect(child);					
				}
			}

			public void Restore()
			{
				foreach (TreeNode node in myTreeView.Nodes)
				{
					Restore(node);
				}
			}

			/// <summary>
			/// Parents are restored before their children, so a child's record is applied after its
			/// parent has been expanded or collapsed. Nodes with no matching record keep their
			/// current state.
			/// </summary>
			void Restore(TreeNode node)
			{
				if (node.Tag != null && myRecords.ContainsKey(node.Tag))
				{
					NodeRecord record = (NodeRecord)myRecords[node.Tag];
					record.Restore(node);
				}

				foreach (TreeNode child in node.Nodes)
				{
					Restore(child);
				}
			}

			private class NodeRecord
			{
				bool myIsExpanded;
				bool myIsSelected;

				public NodeRecord(TreeNode treeNode)
				{
					myIsExpanded = treeNode.IsExpanded;
					myIsSelected = treeNode.IsSelected;
				}

				/// <summary>
				/// Expansion is reapplied in both directions, so a node that was collapsed before
				/// the rebuild ends up collapsed even if the rebuild expanded it. Selection is only
				/// ever set, never cleared.
				/// </summary>
				public void Restore(TreeNode treeNode)
				{
					if (myIsExpanded)
						treeNode.Expand();
					else
						treeNode.Collapse();

					if (myIsSelected)
						treeNode.TreeView.SelectedNode = treeNode;
				}
			}
		}
	}
}
