/*
 * A WinForms dialog that builds a syntax tree through a PsiViewerModel, from typed text, a file,
 * an assembly or the active editor document, and shows it in a tree control beside a code editor.
 * The model holds the parsed state, and every action that changes it is followed by
 * myTreeViewBuilder.UpdateAll, which rebuilds the tree from the model's TreeStructure and
 * TreePresenter. Navigation works both ways: from the editor selection down to a tree node by
 * walking the elements that contain it, and from a focused node back to the source through the
 * model's NavigateTo. Files can be dropped on the code panel, and Find runs a modeless search that
 * reports back through HandleNodeFound.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.PsiViewer
{
	public class PsiViewerForm : Form
	{
		private DevExpress.XtraEditors.SimpleButton buttonFind;
		private DevExpress.XtraEditors.SimpleButton buttonBindDoc;
		private DevExpress.XtraEditors.SimpleButton buttonNavigate;
		private DevExpress.XtraEditors.SimpleButton buttonClearAll;
		private DevExpress.XtraEditors.CheckEdit checkBoxShowWhitespaces;
		private DevExpress.XtraEditors.SimpleButton buttonClose;
		private DevExpress.XtraEditors.SimpleButton buttonCreate;
		private DevExpress.XtraEditors.SimpleButton buttonLoadFile;
		private DevExpress.XtraEditors.SimpleButton buttonLoadAssembly;
		private JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.SimpleTreeControl treeViewPsi;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel codePanel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ContextMenu psiContextMenu;
		/// <summary>
		/// Owned by the form: Dispose disposes it, so it must not be shared with another live form.
		/// </summary>
		private PsiViewerModel myModel;
		/// <summary>
		/// Maps tree nodes to model items through ItemByNode; the navigation and find paths depend
		/// on that mapping.
		/// </summary>
		private JetBrains.MelbeTra.UI.AbstractTreeBuilder.AbstractTreeBuilder myTreeViewBuilder;
		private DevExpress.XtraEditors.ComboBoxEdit comboBoxLanguage;
		/// <summary>
		/// The editor currently shown in codePanel. LoadPsiFromFile replaces it, so code reads this
		/// field at the moment of use rather than keeping its own copy.
		/// </summary>
		private IWinFormTextControl myWinFormTextControl;

		/// <summary>
		/// Chaining to this() runs InitializeComponent first, so treeViewPsi exists before its
		/// options are set here. ShowRoot overrides the designer's false, while the root node
		/// itself stays hidden.
		/// </summary>
		public PsiViewerForm(PsiViewerModel model):this()
		{
			myModel = model;
			treeViewPsi.RootNodeVisible = false;
			treeViewPsi.OptionsBehavior.Editable = false;
			treeViewPsi.OptionsView.ShowRoot = true;
			myTreeViewBuilder = new JetBrains.MelbeTra.UI.AbstractTreeBuilder.AbstractTreeBuilder(treeViewPsi, 
				model.TreeStructure, model.TreePresenter, true);
		}

		/// <summary>
		/// Builds the code editor on an empty document and fills the language list; the public
		/// constructor then wires the tree builder to the model.
		/// </summary>
		private PsiViewerForm()
		{
			InitializeComponent();
			myWinFormTextControl = TextControlManager.Instance.CreateTextControl(
				DocumentFactory.Instance.CreateDocumentFromText(string.Empty),
				TextControlScheme.SIMPLE_TEXT_CONTROL);
			SetupWinFormTextControl();
			foreach(LanguageService service in LanguageServiceManager.Instance.LanguageServices)
			{
				comboBoxLanguage.Properties.Items.Add(service.LanguageType.PresentableName);
			}
			// SelectedItem must be one of the strings added above; if no language service reports
			// the C# presentable name, nothing is selected and Create shows no menu.
			comboBoxLanguage.SelectedItem= ProjectFileType.CSHARP.PresentableName;
		}

		/// <summary>
		/// With fromEditor false, the dialog opens on whatever the model already holds.
		/// </summary>
		public void ShowDialog(bool fromEditor)
		{
			if (fromEditor)
			{
				// Binding happens before the dialog opens, so the tree already reflects the
				// editor's document when it appears.
				HandleBindDocument();
				NavigateFromSource();
			}
			// The dialog is modal and owned by the main window, so this call returns only when the
			// dialog closes.
			JetBrains.MelbeTra.UI.WindowUtil.ShowDialog(this, JetBrains.MelbeTra.UI.UIManager.Instance.GetMainWindow());
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The model is disposed whether or not disposing is true.
			if (myModel != null)
			{
				myModel.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonFind = new DevExpress.XtraEditors.SimpleButton();
			this.buttonBindDoc = new DevExpress.XtraEditors.SimpleButton();
			this.buttonNavigate = new DevExpress.XtraEditors.SimpleButton();
			this.buttonClearAll = new DevExpress.XtraEditors.SimpleButton();
			this.checkBoxShowWhitespaces = new DevExpress.XtraEditors.CheckEdit();
			this.buttonClose = new DevExpress.XtraEditors.SimpleButton();
			this.buttonCreate = new DevExpress.XtraEditors.SimpleButton();
			this.buttonLoadFile = new DevExpress.XtraEditors.SimpleButton();
			this.buttonLoadAssembly = new DevExpress.XtraEditors.SimpleButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.treeViewPsi = new JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.SimpleTreeControl();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.codePanel = new System.Windows.Forms.Panel();
			this.psiContextMenu = new System.Windows.Forms.ContextMenu();
			this.comboBoxLanguage = new DevExpress.XtraEditors.ComboBoxEdit();
			((System.ComponentModel.ISupportInitialize)(this.checkBoxShowWhitespaces.Properties)).BeginInit();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.treeViewPsi)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxLanguage.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonFind
			// 
			this.buttonFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonFind.Location = new System.Drawing.Point(528, 132);
			this.buttonFind.Name = "buttonFind";
			this.buttonFind.Size = new System.Drawing.Size(96, 32);
			this.buttonFind.TabIndex = 10;
			this.buttonFind.Text = "Find...";
			this.buttonFind.Click += new System.EventHandler(this.OnFindClicked);
			// 
			// buttonBindDoc
			// 
			this.buttonBindDoc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonBindDoc.Location = new System.Drawing.Point(528, 276);
			this.buttonBindDoc.Name = "buttonBindDoc";
			this.buttonBindDoc.Size = new System.Drawing.Size(96, 32);
			this.buttonBindDoc.TabIndex = 4;
			this.buttonBindDoc.Text = "Bind document";
			this.buttonBindDoc.Click += new System.EventHandler(this.OnBindDocClicked);
			// 
			// buttonNavigate
			// 
			this.buttonNavigate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNavigate.Location = new System.Drawing.Point(528, 168);
			this.buttonNavigate.Name = "buttonNavigate";
			this.buttonNavigate.Size = new System.Drawing.Size(96, 32);
			this.buttonNavigate.TabIndex = 5;
			this.buttonNavigate.Text = "Navigate";
			this.buttonNavigate.Click += new System.EventHandler(this.OnNavigateClicked);
			// 
			// buttonClearAll
			// 
			this.buttonClearAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClearAll.Location = new System.Drawing.Point(528, 68);
			this.buttonClearAll.Name = "buttonClearAll";
			this.buttonClearAll.Size = new System.Drawing.Size(96, 32);
			this.buttonClearAll.TabIndex = 9;
			this.buttonClearAll.Text = "Clear all";
			this.buttonClearAll.Click += new System.EventHandler(this.OnClearAllClicked);
			// 
			// checkBoxShowWhitespaces
			// 
			this.checkBoxShowWhitespaces.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.checkBoxShowWhitespaces.Location = new System.Drawing.Point(8, 373);
			this.checkBoxShowWhitespaces.Name = "checkBoxShowWhitespaces";
			this.checkBoxShowWhitespaces.Properties.Caption = "Show whitespaces";
			this.checkBoxShowWhitespaces.Size = new System.Drawing.Size(112, 18);
			this.checkBoxShowWhitespaces.TabIndex = 8;
			this.checkBoxShowWhitespaces.CheckedChanged += new System.EventHandler(this.OnShowWhitespacesCheckedChanged);
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(528, 365);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(96, 32);
			this.buttonClose.TabIndex = 11;
			this.buttonClose.Text = "Close";
			// 
			// buttonCreate
			// 
			this.buttonCreate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCreate.Location = new System.Drawing.Point(528, 32);
			this.buttonCreate.Name = "buttonCreate";
			this.buttonCreate.Size = new System.Drawing.Size(96, 32);
			this.buttonCreate.TabIndex = 3;
			this.buttonCreate.Text = "Create...";
			this.buttonCreate.Click += new System.EventHandler(this.OnCreateClicked);
			// 
			// buttonLoadFile
			// 
			this.buttonLoadFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonLoadFile.Location = new System.Drawing.Point(528, 204);
			this.buttonLoadFile.Name = "buttonLoadFile";
			this.buttonLoadFile.Size = new System.Drawing.Size(96, 32);
			this.buttonLoadFile.TabIndex = 6;
			this.buttonLoadFile.Text = "Load file";
			this.buttonLoadFile.Click += new System.EventHandler(this.OnLoadFileClicked);
			// 
			// buttonLoadAssembly
			// 
			this.buttonLoadAssembly.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonLoadAssembly.Location = new System.Drawing.Point(528, 240);
			this.buttonLoadAssembly.Name = "buttonLoadAssembly";
			this.buttonLoadAssembly.Size = new System.Drawing.Size(96, 32);
			this.buttonLoadAssembly.TabIndex = 7;
			this.buttonLoadAssembly.Text = "Load assembly";
			this.buttonLoadAssembly.Click += new System.EventHandler(this.OnLoadAssemblyClicked);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.treeViewPsi);
			this.panel1.Controls.Add(this.splitter1);
			this.panel1.Controls.Add(this.codePanel);
			this.panel1.Location = new System.Drawing.Point(8, 8);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(512, 349);
			this.panel1.TabIndex = 37;
			// 
			// treeViewPsi
			// 
			this.treeViewPsi.Appearance.Empty.BackColor = System.Drawing.SystemColors.Window;
			this.treeViewPsi.Appearance.Empty.Options.UseBackColor = true;
			this.treeViewPsi.Appearance.FocusedRow.BackColor = System.Drawing.SystemColors.Highlight;
			this.treeViewPsi.Appearance.FocusedRow.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.treeViewPsi.Appearance.FocusedRow.Options.UseBackColor = true;
			this.treeViewPsi.Appearance.FocusedRow.Options.UseForeColor = true;
			this.treeViewPsi.Appearance.HideSelectionRow.BackColor = System.Drawing.SystemColors.Control;
			this.treeViewPsi.Appearance.HideSelectionRow.ForeColor = System.Drawing.SystemColors.ControlText;
			this.treeViewPsi.Appearance.HideSelectionRow.Options.UseBackColor = true;
			this.treeViewPsi.Appearance.HideSelectionRow.Options.UseForeColor = true;
			this.treeViewPsi.Appearance.Row.BackColor = System.Drawing.SystemColors.Window;
			this.treeViewPsi.Appearance.Row.ForeColor = System.Drawing.SystemColors.WindowText;
			this.treeViewPsi.Appearance.Row.Options.UseBackColor = true;
			this.treeViewPsi.Appearance.Row.Options.UseForeColor = true;
			this.treeViewPsi.Appearance.SelectedRow.BackColor = System.Drawing.SystemColors.Highlight;
			this.treeViewPsi.Appearance.SelectedRow.ForeColor = System.Drawing.SystemColors.HighlightText;
			this.treeViewPsi.Appearance.SelectedRow.Options.UseBackColor = true;
			this.treeViewPsi.Appearance.SelectedRow.Options.UseForeColor = true;
			this.treeViewPsi.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewPsi.Location = new System.Drawing.Point(0, 168);
			this.treeViewPsi.Name = "treeViewPsi";
			this.treeViewPsi.OptionsBehavior.AutoNodeHeight = false;
			this.treeViewPsi.OptionsBehavior.Editable = false;
			this.treeViewPsi.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.treeViewPsi.OptionsView.AutoWidth = false;
			this.treeViewPsi.OptionsView.ShowColumns = false;
			this.treeViewPsi.OptionsView.ShowHorzLines = false;
			this.treeViewPsi.OptionsView.ShowIndicator = false;
			this.treeViewPsi.OptionsView.ShowRoot = false;
			this.treeViewPsi.OptionsView.ShowVertLines = false;
			this.treeViewPsi.Size = new System.Drawing.Size(512, 181);
			this.treeViewPsi.TabIndex = 2;
			this.treeViewPsi.NodeDoubleClick += new JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.TreeNodeMouseHandler(this.OnNodeDoubleClick);
			// 
			// splitter1
			// 
			this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
			this.splitter1.Location = new System.Drawing.Point(0, 160);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(512, 8);
			this.splitter1.TabIndex = 25;
			this.splitter1.TabStop = false;
			// 
			// codePanel
			// 
			this.codePanel.AllowDrop = true;
			this.codePanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.codePanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.codePanel.Location = new System.Drawing.Point(0, 0);
			this.codePanel.Name = "codePanel";
			this.codePanel.Size = new System.Drawing.Size(512, 160);
			this.codePanel.TabIndex = 1;
			this.codePanel.TabStop = true;
			this.codePanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.OnCodeDragEnter);
			this.codePanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.OnCodeDragDrop);
			this.codePanel.DoubleClick += new System.EventHandler(this.OnCodeDoubleClicked);
			// 
			// comboBoxLanguage
			// 
			this.comboBoxLanguage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxLanguage.EditValue = "";
			this.comboBoxLanguage.Location = new System.Drawing.Point(528, 8);
			this.comboBoxLanguage.Name = "comboBoxLanguage";
			this.comboBoxLanguage.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
																													  new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboBoxLanguage.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.comboBoxLanguage.Size = new System.Drawing.Size(96, 20);
			this.comboBoxLanguage.TabIndex = 38;
			// 
			// PsiViewerForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(632, 403);
			this.Controls.Add(this.comboBoxLanguage);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.buttonFind);
			this.Controls.Add(this.buttonBindDoc);
			this.Controls.Add(this.buttonNavigate);
			this.Controls.Add(this.buttonClearAll);
			this.Controls.Add(this.checkBoxShowWhitespaces);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonCreate);
			this.Controls.Add(this.buttonLoadFile);
			this.Controls.Add(this.buttonLoadAssembly);
			this.Name = "PsiViewerForm";
			this.ShowInTaskbar = false;
			this.Text = "PsiViewerForm";
			((System.ComponentModel.ISupportInitialize)(this.checkBoxShowWhitespaces.Properties)).EndInit();
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.treeViewPsi)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboBoxLanguage.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Programmer's logic

		/// <summary>
		/// Reverses HideMyCodeTextBox. Clear all and Load file call it to leave bound-document
		/// mode.
		/// </summary>
		private void ShowMyCodeTextBox()
		{
			if (myWinFormTextControl != null)
			{
				myWinFormTextControl.ContentControl.Visible = true;
			}
			buttonCreate.Enabled = true;
			comboBoxLanguage.Enabled = true;
		}

		private void HideMyCodeTextBox()
		{
			if (myWinFormTextControl != null)
			{
				myWinFormTextControl.ContentControl.Visible = false;
			}
			buttonCreate.Enabled = false;
			comboBoxLanguage.Enabled = false;
		}

		/// <summary>
		/// While bound to the active document the local editor is hidden and Create and language
		/// selection are disabled, until Clear all or Load file shows them again.
		/// </summary>
		private void HandleBindDocument()
		{
			HideMyCodeTextBox();
			myModel.OnBindToActiveDocument();
			myTreeViewBuilder.UpdateAll();
		}

		/// <summary>
		/// Focuses the node of the element at the editor's selection, opening the nodes on the way; where that
		/// element is not shown (a hidden whitespace), its nearest shown ancestor's.
		/// </summary>
		private void NavigateFromSource()
		{
			// A null result, or one that is not an ITreeNode, leaves the focus unchanged.
			ITreeNode element = myModel.FindElementInEditor() as ITreeNode;
			IAbstractTreeNode node = element == null ? null : FindNode(treeViewPsi.Root, element);
			if (node != null)
			{
				treeViewPsi.FocusedNode = (TreeListNode) node;
			}
		}

		/// <summary>
		/// Depth-first search that descends only into the first child whose item contains element;
		/// later siblings are never examined. It returns that child when no deeper node matches,
		/// and null only when no child at this level contains element. For example, a hidden
		/// whitespace inside a method goes namespace, then class, then method; no child of the
		/// method matches, so the method node is returned.
		/// </summary>
		private IAbstractTreeNode FindNode(IAbstractTreeNode parent, ITreeNode element)
		{
			foreach (IAbstractTreeNode child in parent.Children)
			{
				ITreeNode item = myTreeViewBuilder.ItemByNode(child) as ITreeNode;
				if (item == null || !item.Contains(element))
				{
					continue;
				}
				if (item == element)
				{
					return child;
				}
				// Each node on the path is expanded, so the node that ends up focused is visible.
				child.Expanded = true;
				IAbstractTreeNode found = FindNode(child, element);
				return found != null ? found : child;
			}
			return null;
		}

		/// <summary>
		/// Tree-to-source direction, used by double-click and by Find results.
		/// </summary>
		private void NavigateFromTree()
		{
			TreeListNode node=treeViewPsi.FocusedNode;
			if (node == null)
			{
				return;
			}

			// The focused tree node is mapped back to its model item before navigating; with no
			// focused node nothing happens.
			myModel.NavigateTo(myTreeViewBuilder.ItemByNode((IAbstractTreeNode) node));
		}

		/// <summary>
		/// Callback given to FindModel; a null argument means the search matched nothing.
		/// </summary>
		private void HandleNodeFound(IAbstractTreeNode found)
		{
			if (found != null)
			{
				// Focusing the found node before navigating lets NavigateFromTree read it through
				// FocusedNode.
				treeViewPsi.FocusedNode = (TreeListNode) found;
				NavigateFromTree();
			}
			else
			{
				MessageBox.Show("Nothing found");
			}
		}

		/// <summary>
		/// Docks the editor to fill codePanel and gives it the same double-click handler as the
		/// panel, so double-clicking either one navigates from the source.
		/// </summary>
		private void SetupWinFormTextControl()
		{
			Control control = myWinFormTextControl.ContentControl;
			control.Dock=DockStyle.Fill;
			control.Location = new System.Drawing.Point(0, 0);
			control.Name = "textControlCode";
			control.Size = new System.Drawing.Size(448, 160);
			control.TabIndex = 1;
			control.DoubleClick+=new EventHandler(this.OnCodeDoubleClicked);
			codePanel.Controls.Add(control);
			control.Focus();
		}

		/// <summary>
		/// Any exception while reading, creating the editor or parsing is caught and reported in a
		/// message box. If it is thrown before UpdateAll, the tree keeps its previous content.
		/// </summary>
		private void LoadPsiFromFile(string filePath)
		{
			try
			{
				if (myWinFormTextControl != null)
				{
					// The old content control is removed from the panel and disposed before a new
					// one is created, so the panel never holds two editors and the model is handed
					// only the new one.
					codePanel.Controls.Remove(myWinFormTextControl.ContentControl);
					myWinFormTextControl.Dispose();
				}
				myWinFormTextControl = TextControlManager.Instance.CreateTextControl(
					DocumentFactory.Instance.CreateDocumentFromFile(new FileSystemPath(filePath)),
					TextControlScheme.SIMPLE_TEXT_CONTROL);
				SetupWinFormTextControl();
				// The language comes from the file extension; when no language service exists for
				// it, the model is cleared so the tree does not keep showing the previous file.
				ProjectFileType fileType=ProjectFileTypeRegistry.Instance[new FileSystemPath(filePath).Extension];
				PsiLanguageType language=ProjectFileLanguageServiceManager.Instance.GetPsiLanguageType(fileType);
				LanguageService service=LanguageServiceManager.Instance.GetLanguageService(language);
				if (service != null)
				{
					myModel.OnCreatePsi(null, service, myWinFormTextControl);
				}
				else
				{
					myModel.ClearAll();
				}
				// The tree is rebuilt in both branches, after the model has changed.
				myTreeViewBuilder.UpdateAll();
			}
			catch(Exception ce)
			{
				MessageBox.Show("Cannot load file:"+filePath+", details:"+ce.ToString());
			}
		}

		#endregion

		#region Event handlers
		/// <summary>
		/// Rebuilds the menu on every click: a File item with a null capability, then one item for
		/// each parser capability the selected language's service lists.
		/// </summary>
		private void OnCreateClicked(object sender, EventArgs e)
		{
			psiContextMenu.MenuItems.Clear();
			LanguageService service=null;
			foreach(LanguageService test in LanguageServiceManager.Instance.LanguageServices)
			{
				// The cast to object makes this a reference comparison, not a string value
				// comparison; it matches only because the combo items were added from these same
				// PresentableName strings in the constructor.
				if ((object) test.LanguageType.PresentableName == comboBoxLanguage.SelectedItem)
				{
					service = test;
					break;
				}
			}

			// Without a matching service, the menu stays empty and is not shown.
			if (service == null)
			{
				return;
			}
			psiContextMenu.MenuItems.Add("File", new EventHandler(
				(new MenuItemHandler(this, service, null)).Handler));

			foreach(string capability in service.EnumerateParserCapabilities())
			{
				psiContextMenu.MenuItems.Add(capability, new EventHandler(
					(new MenuItemHandler(this, service, capability)).Handler));
			}
			// The menu opens at the button's top-left corner.
			psiContextMenu.Show(buttonCreate, new Point(0, 0));
		}

		/// <summary>
		/// The editor is shown again before the file dialog opens, so even a cancelled dialog ends
		/// bound-document mode.
		/// </summary>
		private void OnLoadFileClicked(object sender, EventArgs e)
		{
			ShowMyCodeTextBox();
			OpenFileDialog openFileDialog = new OpenFileDialog();
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				String fileToOpen = openFileDialog.FileName;
				LoadPsiFromFile(fileToOpen);
			}
		}

		/// <summary>
		/// The handler's arguments are ignored; it acts on the focused node, which the tree has
		/// already set before the double-click.
		/// </summary>
		private void OnNodeDoubleClick(System.Windows.Forms.MouseButtons button, System.Drawing.Point point, DevExpressTreeNode node)
		{
			NavigateFromTree();
		}

		/// <summary>
		/// The tree nodes are cleared directly, then the text, then the model; the tree is not
		/// rebuilt here, so it stays empty until the next action.
		/// </summary>
		private void OnClearAllClicked(object sender, EventArgs e)
		{
			treeViewPsi.Nodes.Clear();
			// Deletes the whole text, from 0 to the current length; an empty document gives the
			// range 0 to 0.
			myWinFormTextControl.Document.DeleteText(new TextRange(0, myWinFormTextControl.Document.GetTextLength()));
			myModel.ClearAll();
			ShowMyCodeTextBox();
		}

		private void OnNavigateClicked(object sender, EventArgs e)
		{
			NavigateFromSource();
		}

		private void OnCodeDoubleClicked(object sender, EventArgs e)
		{
			NavigateFromSource();
		}

		/// <summary>
		/// The model decides whether whitespace elements appear; the tree must be rebuilt to apply
		/// the change.
		/// </summary>
		private void OnShowWhitespacesCheckedChanged(object sender, EventArgs e)
		{
			myModel.SetShowWhiteSpaces(checkBoxShowWhitespaces.Checked);
			myTreeViewBuilder.UpdateAll();
		}

		/// <summary>
		/// Cancelling the dialog leaves the model, the tree and the editor unchanged.
		/// </summary>
		private void OnLoadAssemblyClicked(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				myModel.OnLoadAssembly(openFileDialog.FileName);
				// The editor is hidden because an assembly has no source text to show.
				HideMyCodeTextBox();
				myTreeViewBuilder.UpdateAll();
			}
		}

		private void OnBindDocClicked(object sender, EventArgs e)
		{
			HandleBindDocument();
		}

		/// <summary>
		/// The search starts from the focused node, which may be null, and runs modeless so the
		/// form stays usable. Each result comes back through HandleNodeFound.
		/// </summary>
		private void OnFindClicked(object sender, EventArgs e)
		{
			new FindDialog(new FindModel(new FindModel.FoundHandler(HandleNodeFound)), 
				treeViewPsi,
				(IAbstractTreeNode) treeViewPsi.FocusedNode).ShowModeless();
		}

		/// <summary>
		/// A file drop takes precedence over text; a drop that carries neither is ignored.
		/// </summary>
		private void OnCodeDragDrop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				// Only the first dropped file is loaded; any others are ignored.
				string []files = (string [])e.Data.GetData(DataFormats.FileDrop); 
				LoadPsiFromFile(files[0]);
			}
			else if (e.Data.GetDataPresent(DataFormats.Text))
			{
				string filePath = (string) e.Data.GetData(DataFormats.Text); 
				if (File.Exists(filePath))
				{
					LoadPsiFromFile(filePath);
				}
				else
				{
					// Dropped text that is not an existing path reopens the Create menu; it holds
					// only what the last Create click put there, and is empty if Create was never
					// used.
					psiContextMenu.Show(buttonCreate, new Point(0, 0));
				}
			}
		}

		private void OnCodeDragEnter(object sender, DragEventArgs e)
		{
			// Without setting Copy the drop is refused and OnCodeDragDrop is never raised.
			if (e.Data.GetDataPresent(DataFormats.FileDrop) || 
				e.Data.GetDataPresent(DataFormats.Text))
				e.Effect = DragDropEffects.Copy;
		}


		#endregion

		#region Nested types
		/// <summary>
		/// Captures the service and capability chosen when the Create menu was built; a null
		/// capability asks the model to parse a whole file.
		/// </summary>
		private class MenuItemHandler
		{
			private readonly PsiViewerForm myPsiViewerForm;
			private readonly LanguageService myService;
			private readonly string myCapability;

			/// <summary>
			/// Each Create menu item gets its own instance, bound through its Handler method.
			/// </summary>
			public MenuItemHandler(PsiViewerForm psiViewerForm, LanguageService service, string capability)
			{
				myCapability=capability;
				myPsiViewerForm = psiViewerForm;
				myService = service;
			}

			/// <summary>
			/// The tree is rebuilt after the model parses, so the new result appears as soon as the
			/// item is clicked.
			/// </summary>
			public void Handler(object sender, EventArgs args)
			{
				// The text control is read from the form when the item is clicked, not when the
				// menu was built, so a file loaded in between is the one parsed.
				myPsiViewerForm.myModel.OnCreatePsi(myCapability, myService, myPsiViewerForm.myWinFormTextControl);
				myPsiViewerForm.myTreeViewBuilder.UpdateAll();
			}
		}
		#endregion
	}
}
