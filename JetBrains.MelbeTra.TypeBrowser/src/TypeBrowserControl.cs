/*
 * A Windows Forms control that shows the solution's types in one tree, the focused type's members
 * in a second tree, and documentation for the focused element in a panel below. Focus moves from
 * the type tree to the member builder, then to the first member node, then to the doc view. The
 * doc view step records the shown element in myCurrentDeclaredElement. GetData hands that element
 * to callers, and a rebuild after a view-option change uses it to restore the selection through
 * NavigateTo. Cache changes and option changes both rebuild the two trees, and Dispose removes
 * both subscriptions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.SpeedSearch;
using JetBrains.MelbeTra.UI.PopupList;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.WindowManagement.Controls;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.TypeBrowser
{
  /// <summary>
  /// Implements IDataProvider so that callers querying this control can get the shown element and
  /// the popup context through GetData.
  /// </summary>
  public class TypeBrowserControl : UserControl, IDataProvider
  {
    private readonly ISolution mySolution;
    private TypeTreeBuilder myTypeTreeBuilder;
    private MemberTreeBuilder myMemberTreeBuilder;
    private DocViewControl myDocViewControl;
    private PopupWindowContext myPopupWindowContext;
    private IContainer components;
    private Panel panelDoc;
    private Panel panelMain;
    internal SimpleTreeControl treeTypes;
    internal SimpleTreeControl treeMembers;
    private ImageList imageListToolbar;
    private ToolBar toolBar;
    private ToolBarButton toolBarButton_TypeGroup;
    private ToolBarButton toolBarButton_MemberGroup;
    private Panel panelToolBar;
    /// <summary>
    /// Assigned only in ShowDocumentation, so it always matches what the doc panel displays; null
    /// when the panel is cleared.
    /// </summary>
    private IDeclaredElement myCurrentDeclaredElement = null;

    public TypeBrowserControl(ISolution solution)
    {
      // Must run first, because the toolbar buttons and panels used below are created there.
      InitializeComponent();

      Logger.Assert(solution != null);

      mySolution = solution;
      treeTypes = new SimpleTreeControl();
      treeTypes.CyclicScroll = PopupList.CyclicScroll;
      treeTypes.OptionsView.ShowRoot = true;
      treeTypes.RootNodeVisible = false;

      treeMembers = new SimpleTreeControl();
      treeMembers.CyclicScroll = PopupList.CyclicScroll;
      treeMembers.RootNodeVisible = false;

      toolBarButton_TypeGroup.Pushed   = ViewOptions.Instance.GroupTypesByKind;
      toolBarButton_MemberGroup.Pushed = ViewOptions.Instance.GroupMembersByKind;

      // The outer split gives panelMain 0.6 and panelDoc 0.4 of the space; the inner split below
      // divides panelMain evenly between the type and member trees.
      Control c = new SplitPaneControl(false, new Control[] { panelMain, panelDoc }, new double[] {0.6, 0.4});
      c.Dock = DockStyle.Fill;

      Controls.Add(c);

      Control d = new SplitPaneControl(true, new Control[] { treeTypes, treeMembers }, new double[] {0.5, 0.5});
      d.Dock = DockStyle.Fill;
      panelMain.Controls.Add(d);

      // Removing and re-adding panelToolBar moves it to the end of Controls, and WinForms docks
      // the last control first, so the toolbar takes its top strip before the filled split pane
      // takes the rest.
      Controls.Remove(panelToolBar);
      Controls.Add(panelToolBar);
      panelToolBar.Dock = DockStyle.Top;

      myDocViewControl = new DocViewControl(this);
      panelDoc.Controls.Add(myDocViewControl);
      myDocViewControl.Dock = DockStyle.Fill;

      // The type builder fills its tree in its own constructor, so the type tree has content
      // before the handlers below are attached.
      myTypeTreeBuilder   = new TypeTreeBuilder(mySolution, treeTypes);
      myMemberTreeBuilder = new MemberTreeBuilder(treeMembers);

      treeTypes.FocusedNodeChanged   += new FocusedNodeChangedEventHandler(OnTypeFocusedNodeChanged);
      treeMembers.FocusedNodeChanged += new FocusedNodeChangedEventHandler(OnMemberFocusedNodeChanged);

      ViewOptions.Instance.OptionsChanged += new EventHandler(OnViewOptionsChanged);
      // Called once directly so both trees reflect the current grouping options;
      // myCurrentDeclaredElement is still null here, so no navigation happens.
      OnViewOptionsChanged(this, EventArgs.Empty);

      PsiManager.GetInstance(solution).CachesChanged += new CachesChangedHandler(OnCachesChanged);

      // Each tree gets its own speed-search helper; the objects are not stored in fields.
      new SpeedSearch(treeTypes, new TreeSpeedSearchProvider(treeTypes, false));
      new SpeedSearch(treeMembers, new TreeSpeedSearchProvider(treeMembers, false));

      myPopupWindowContext = new PopupWindowContext(this);
    }

    /// <summary>
    /// The changed file is not used: any cache change rebuilds both trees in full.
    /// </summary>
    private void OnCachesChanged(IProjectFile file)
    {
      myTypeTreeBuilder.UpdateAll();
      myMemberTreeBuilder.UpdateAll();
    }

    private void OnViewOptionsChanged(object sender, EventArgs e)
    {
      // Read before the rebuild so the previous selection can be restored afterwards through
      // NavigateTo.
      IDeclaredElement old = myCurrentDeclaredElement;

      myTypeTreeBuilder.UpdateAll();
      myMemberTreeBuilder.UpdateAll();
      
      if (old != null)
      {
        NavigateTo(old);
      }
    }

    /// <summary>
    /// Loads the focused type into the member builder and focuses the first member node. It then
    /// calls the member handler directly, so the doc panel refreshes even when the member tree's
    /// focus did not change.
    /// </summary>
    private void OnTypeFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
      TypeTreeNodeData data = null;
      if (treeTypes.FocusedNode != null)
      {
        data = (TypeTreeNodeData)myTypeTreeBuilder.ItemByNode((IAbstractTreeNode)treeTypes.FocusedNode);
      }

      ITypeElement typeElement = null;
      // Module, namespace and kind-group nodes are not TypeNodeData, so focusing them leaves
      // typeElement null.
      if (data != null && data is TypeNodeData)
      {
        typeElement = ((TypeNodeData)data).TypeElement;
      }
      myMemberTreeBuilder.TypeElement = typeElement;
      // The loop takes only the first child, if there is one; with no children the member focus is
      // left unchanged.
      foreach (TreeListNode node in treeMembers.Root.Children)
      {
        treeMembers.FocusedNode = node;
        break;
      }
      OnMemberFocusedNodeChanged(this, new FocusedNodeChangedEventArgs(null, treeMembers.FocusedNode));
    }

    /// <summary>
    /// A MemberNodeData node shows its member's docs and a MemberTypeNodeData node shows its type's
    /// docs. Any other node, or no focus, clears the panel.
    /// </summary>
    private void OnMemberFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
    {
      if (treeMembers.FocusedNode != null)
      {
        TreeNodeData data = myMemberTreeBuilder.ItemByNode((IAbstractTreeNode)treeMembers.FocusedNode);
        MemberNodeData member = data as MemberNodeData;
        if (member != null)
        {
          ShowDocumentation(member.TypeMember);
        }
        else
        {
          MemberTypeNodeData type = data as MemberTypeNodeData;
          ShowDocumentation(type == null ? null : type.TypeElement);
        }
      }
      else
      {
        ShowDocumentation(null);
      }

      treeMembers.Refresh();
    }

    private void ShowDocumentation(IDeclaredElement declaredElement)
    {
      myCurrentDeclaredElement = declaredElement;

      if (declaredElement == null)
      {
        myDocViewControl.ShowDocumentation(null, null);
      }
      else
      {
        IModule module = SharedImplUtil.GetModule(declaredElement);

        // When the element has no XML doc, a bare member element carrying only the documentation
        // ID is built, so a non-null element always reaches the doc view with a non-null node.
        XmlNode node = declaredElement.GetXMLDoc(false);
        if (node == null)
        {
          XmlDocument doc = new XmlDocument();
          doc.LoadXml("<member name=\"" + XMLDocUtil.GetXMLDocumentationID(declaredElement) + "\"></member>");
          node = doc.SelectSingleNode("member");
        }
        myDocViewControl.ShowDocumentation(node, module);
      }
    }

    public void NavigateTo(IDeclaredElement element)
    {
      Logger.Assert(element != null);

      // If the found node is already focused, the handler is called directly rather than relying
      // on a re-assignment to raise FocusedNodeChanged, so members and docs still reload.
      if (element is ITypeElement)
      {
        IAbstractTreeNode typeNode = myTypeTreeBuilder.NavigateToType(treeTypes.Root, (ITypeElement)element);
        if (typeNode != null)
        {
          if (treeTypes.FocusedNode == typeNode)
          {
            OnTypeFocusedNodeChanged(this, new FocusedNodeChangedEventArgs(treeTypes.FocusedNode, treeTypes.FocusedNode));
          }
          else
          {
            treeTypes.FocusedNode = (TreeListNode)typeNode;
          }
        }
      } 
      else if (element is ITypeMember)
      {
        // The containing type is focused first, which reloads the member tree through
        // OnTypeFocusedNodeChanged, and only then is the member searched in that tree. Members
        // without a containing type, and elements of other kinds, are ignored.
        ITypeElement typeElement = ((ITypeMember)element).GetContainingType();
        if (typeElement != null)
        {
          IAbstractTreeNode typeNode = myTypeTreeBuilder.NavigateToType(treeTypes.Root, typeElement);
          if (typeNode != null)
          {
            treeTypes.FocusedNode = (TreeListNode)typeNode;
            IAbstractTreeNode memberNode = myMemberTreeBuilder.NavigateToMember(treeMembers.Root, (ITypeMember)element);
            if (memberNode != null)
            {
              treeMembers.FocusedNode = (TreeListNode)memberNode;
            }
          }
        }
      }
    }

    /// <summary>
    /// Only flips the shared option; the trees change when ViewOptions raises OptionsChanged, which
    /// OnViewOptionsChanged handles.
    /// </summary>
    private void OnToolBarButtonClick(object sender, ToolBarButtonClickEventArgs e)
    {
      if (e.Button == toolBarButton_TypeGroup)
      {
        ViewOptions.Instance.GroupTypesByKind = !ViewOptions.Instance.GroupTypesByKind;
      }
      else if (e.Button == toolBarButton_MemberGroup)
      {
        ViewOptions.Instance.GroupMembersByKind = !ViewOptions.Instance.GroupMembersByKind;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // A new delegate over the same method and target compares equal, so -= removes the
        // handlers added in the constructor and stops the PsiManager and the ViewOptions singleton
        // from calling this control after disposal.
        PsiManager.GetInstance(mySolution).CachesChanged -= new CachesChangedHandler(OnCachesChanged);
        ViewOptions.Instance.OptionsChanged -= new EventHandler(OnViewOptionsChanged);

        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

/// <summary>
/// Designer-style setup of the panels, toolbar and image list; the positions and sizes set here are
/// initial values that the docking set up in the constructor replaces.
/// </summary>
private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(TypeBrowserControl));
			this.panelDoc = new System.Windows.Forms.Panel();
			this.panelMain = new System.Windows.Forms.Panel();
			this.toolBar = new System.Windows.Forms.ToolBar();
			this.toolBarButton_TypeGroup = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton_MemberGroup = new System.Windows.Forms.ToolBarButton();
			this.imageListToolbar = new System.Windows.Forms.ImageList(this.components);
			this.panelToolBar = new System.Windows.Forms.Panel();
			this.panelMain.SuspendLayout();
			this.panelToolBar.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelDoc
			// 
			this.panelDoc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelDoc.Location = new System.Drawing.Point(0, 288);
			this.panelDoc.Name = "panelDoc";
			this.panelDoc.Size = new System.Drawing.Size(672, 176);
			this.panelDoc.TabIndex = 0;
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.treeMembers);
			this.panelMain.Controls.Add(this.treeTypes);
			this.panelMain.Location = new System.Drawing.Point(0, 32);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(672, 248);
			this.panelMain.TabIndex = 2;
			// 
			// toolBar
			// 
			this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.toolBarButton_TypeGroup,
																					   this.toolBarButton_MemberGroup});
			this.toolBar.Divider = false;
			this.toolBar.DropDownArrows = true;
			this.toolBar.ImageList = this.imageListToolbar;
			this.toolBar.Location = new System.Drawing.Point(0, 0);
			this.toolBar.Name = "toolBar";
			this.toolBar.ShowToolTips = true;
			this.toolBar.Size = new System.Drawing.Size(672, 26);
			this.toolBar.TabIndex = 4;
			this.toolBar.Wrappable = false;
			this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.OnToolBarButtonClick);
			// 
			// toolBarButton_TypeGroup
			// 
			this.toolBarButton_TypeGroup.ImageIndex = 0;
			this.toolBarButton_TypeGroup.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButton_TypeGroup.ToolTipText = "Group types by kind";
			// 
			// toolBarButton_MemberGroup
			// 
			this.toolBarButton_MemberGroup.ImageIndex = 1;
			this.toolBarButton_MemberGroup.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.toolBarButton_MemberGroup.ToolTipText = "Group members by kind";
			// 
			// imageListToolbar
			// 
			this.imageListToolbar.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListToolbar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolbar.ImageStream")));
			this.imageListToolbar.TransparentColor = System.Drawing.Color.White;
			// 
			// panelToolBar
			// 
			this.panelToolBar.Controls.Add(this.toolBar);
			this.panelToolBar.Location = new System.Drawing.Point(0, 0);
			this.panelToolBar.Name = "panelToolBar";
			this.panelToolBar.Size = new System.Drawing.Size(672, 24);
			this.panelToolBar.TabIndex = 3;
			// 
			// TypeBrowserControl
			// 
			this.Controls.Add(this.panelToolBar);
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.panelDoc);
			this.Name = "TypeBrowserControl";
			this.Size = new System.Drawing.Size(672, 464);
			this.panelMain.ResumeLayout(false);
			this.panelToolBar.ResumeLayout(false);
			this.ResumeLayout(false);

		}

    #region IDataProvider Members

    /// <summary>
    /// Answers only two keys, the shown declared element and the popup context; any other key
    /// returns null.
    /// </summary>
    public object GetData(IDataConstant dataConstant)
    {
      if (dataConstant == DataConstants.DECLARED_ELEMENT)
        return myCurrentDeclaredElement;
      if (dataConstant == DataConstants.POPUP_WINDOW_CONTEXT)
        return myPopupWindowContext;
      return null;
    }

    #endregion
  }
}
