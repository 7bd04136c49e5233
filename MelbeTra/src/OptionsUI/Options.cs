/*
 * Builds a modal options dialog: a tree of option pages on the left, and the focused node's page
 * control in a placeholder area. Pages come from the global page description list. Each one
 * becomes a PageData that creates its control by reflection; pages of the newer kind are also kept
 * by Id, so other pages can reach them through GetPage. The constructor loads the tree, shows the
 * focused page, sizes the form to fit the largest page and initializes each page's UI before the
 * dialog appears. On OK the newer pages are validated, then pages apply their values and the shell
 * and current solution settings are saved. The window rectangle and the selected page name are
 * static, so a later dialog reopens where the previous one closed.
 */
namespace MelbeTra.OptionsUI
{
	using System;
	using System.Collections;
	using System.Xml;
	using System.Windows.Forms;
	using System.Drawing;
    using System.ComponentModel;
	
	using JetBrains.UI.Interop;
	using JetBrains.MelbeTra.Resources;
    using DevExpress.XtraTreeList;

	using JetBrains.MelbeTra.Util;
	using JetBrains.MelbeTra.Shell;
	using JetBrains.MelbeTra.ProjectModel;
    using DevExpress.XtraTreeList.Nodes;
    using DevExpress.XtraTreeList.Columns;
    using DevExpress.Utils;
	using JetBrains.MelbeTra.OptionsUI;
	
	public class Options : Form, IOptionsUI
	{
		private TreeList treeView;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn;
		private Button btnOK;
		private Button btnCancel;
		private Container components = null;
		private JetBrains.UI.Components.Separator.Separator separator1;
		/// <summary>
		/// A label used only as a host: the page controls are added to its Controls, and its size
		/// sets both the page sizes and the form's minimum size.
		/// </summary>
		private Label placeHolder;
        /// <summary>
        /// Binds one page description to its tree node through the node's Tag. It holds the created
        /// control, the optional image and, for newer pages, the IOptionsPage instance.
        /// </summary>
        private class PageData
		{
            public PageData(OptionPageInfo page, IOptionsUI optionsUI)
			{
                myPage = page;

                // The control stays null if the type does not resolve or is not a UserControl; the
                // node is still added.
                Type type = ReflectionUtil.GetType(myPage.element);
                if (type != null)
                    myControl = ReflectionUtil.CreateInstance(type) as UserControl;
                // A page of the newer kind ([OptionsPage]) is made with the dialog, which it asks
                // for the other pages.
                myAttribute = type == null ? null : (OptionsPageAttribute) Attribute.GetCustomAttribute(type, typeof (OptionsPageAttribute));
                if (myAttribute != null)
                {
                    // The newer page type needs a constructor that takes the options UI. The
                    // control it exposes replaces the one created by CreateInstance above.
                    myOptionsPage = (IOptionsPage) Activator.CreateInstance(type, new object[] {optionsUI});
                    myControl = myOptionsPage.Control as UserControl;
                }

                // The image is optional; the attribute value is a resource name passed to
                // ResourceLoader.
                XmlAttribute bitmapAttribute = myPage.element.Attributes["image"];
                if (bitmapAttribute != null)
					myImage = ResourceLoader.GetImage(((XmlNode)bitmapAttribute).Value);
			}

			public UserControl	Control
			{
				get { return myControl; }
			}
			
			public string Name
			{
                get { return myPage.name; }
			}

			/// <summary>
			/// True when the XML says skip="yes" (an exact, case-sensitive match) or when a newer
			/// page's attribute is not Selectable. &amp;&amp; binds tighter than ||, so the two
			/// tests are independent.
			/// </summary>
			public bool Skipped
			{
				get { XmlAttribute attr = myPage.element.Attributes["skip"];
					return attr != null && ((XmlNode)attr).Value == "yes" || myAttribute != null && !myAttribute.Selectable; }
			}

			/// <summary>
			/// Valid only for newer pages, because myAttribute is null otherwise; CreateSubPages
			/// checks OptionsPage before reading it.
			/// </summary>
			public string Id
			{
				get { return myAttribute.Id; }
			}

			public IOptionsPage OptionsPage
			{
				get { return myOptionsPage; }
			}
			
			public Image Image
			{
				get { return myImage; }
			}

			private OptionPageInfo myPage;
            private UserControl myControl = null;
			private Image myImage = null;
			private OptionsPageAttribute myAttribute;
			private IOptionsPage myOptionsPage;
            public OptionPageInfo[] ChildPagesInfo
            {
                get { return myPage.children; }
            }
		}

		/// <summary>
		/// Track what the focused node is showing, so the next focus change can hide and deactivate
		/// it.
		/// </summary>
		private UserControl myCurrentPage = null;
		private IOptionsPage myCurrentOptionsPage = null;
		/// <summary>
		/// Shared by all nodes; CreateSubPages assigns indexes in append order.
		/// </summary>
		private ImageList myImageList = new ImageList();
		/// <summary>
		/// Maps a page Id to its IOptionsPage for newer pages; a duplicate Id overwrites the
		/// earlier entry.
		/// </summary>
		private Hashtable myOptionsPages = new Hashtable();
		
		public Options()
		{
			InitializeComponent();
			IOptionPagesInfo optionPagesInfo = OptionPagesInfo.Instance;

			treeView.SelectImageList = myImageList;
            treeView.BeginUnboundLoad();
            // Unbound load groups the node appends into one update; a null parent makes the
            // top-level pages roots.
            CreateSubPages(null, optionPagesInfo.Pages);
            treeView.EndUnboundLoad();

            // Shows the page focused during loading, if any, and sets the caption.
            treeView_FocusedNodeChanged(this, new FocusedNodeChangedEventArgs(treeView.FocusedNode, treeView.FocusedNode));

            //determine minimum optionsform size
            int formSizeDiffWidth = Size.Width - placeHolder.Size.Width;
            // The margin is what the form adds around the placeholder. For example, a form 728
            // wide with a 512-wide placeholder gives a margin of 216, so a largest page 600 wide
            // makes the minimum width 816.
            int formSizeDiffHeight = Size.Height - placeHolder.Size.Height;
            int maxWidth = 0, maxHeight = 0;
            // Two loops cover both kinds of page: old-style controls found in the placeholder by
            // interface cast, and newer pages from the Id table. With no pages, both maxima stay 0
            // and the minimum is just the margin.
            foreach (Control c in placeHolder.Controls)
            {
                IOptionPage page = c as IOptionPage;
                if (page != null)
                {
                    maxWidth = Math.Max(maxWidth, page.Control.Size.Width);
                    maxHeight = Math.Max(maxHeight, page.Control.Size.Height);
                }
            }
            foreach (IOptionsPage page in myOptionsPages.Values)
                if (page.Control != null)
                {
                    maxWidth = Math.Max(maxWidth, page.Control.Size.Width);
                    maxHeight = Math.Max(maxHeight, page.Control.Size.Height);
                }
            MinimumSize = new Size(maxWidth + formSizeDiffWidth,
                                    maxHeight + formSizeDiffHeight);
            Size = MinimumSize; //resize to its minimum

            //init all pages' UI, so user may see all pages immediately
            foreach (Control c in placeHolder.Controls)
            {
                IOptionPage page = c as IOptionPage;
                if (page != null)
                {
                    // InitializeUI runs after the form is sized, and the page is then stretched to
                    // the placeholder. Anchoring on all sides keeps it following the placeholder
                    // when the form grows beyond its minimum.
                    page.InitializeUI();
                    page.Control.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                    page.Control.Size = placeHolder.Size;
                }
            }
            foreach (IOptionsPage page in myOptionsPages.Values)
            {
                // Newer pages are initialized even when they expose no control.
                page.InitializeUI();
                if (page.Control != null)
                {
                    page.Control.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                    page.Control.Size = placeHolder.Size;
                }
            }
            
            // Expanded after loading so that every page name is visible at once.
            treeView.FullExpand();
        }

        /// <summary>
        /// Returns null for an unknown Id or for a page left out outside internal mode. During
        /// construction only pages created earlier in the tree walk are registered.
        /// </summary>
        public IOptionsPage GetPage(string id)
        {
            return (IOptionsPage) myOptionsPages[id];
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                // A zero rect means no earlier close in this process, so the centred start
                // position stays.
                if (myWindowRect.right - myWindowRect.left > 0 &&
                    myWindowRect.bottom - myWindowRect.top > 0)
                /* restore position */
                {
                    // Applies the position and size saved in OnClosing; SWP_NOZORDER leaves the
                    // z-order unchanged. This runs on each show, not only the first.
                    Win32Declarations.SetWindowPos(Handle, IntPtr.Zero,
                                                   myWindowRect.left, myWindowRect.top,
                                                   myWindowRect.right - myWindowRect.left,
                                                   myWindowRect.bottom - myWindowRect.top,
                                                   Win32Constants.SWP_NOZORDER);
                }
            }
        }

		protected override void OnClosing(CancelEventArgs e)
        {
			// Captured before closing while the handle is still valid; the rect is static and
			// shared by every later dialog.
			Win32Declarations.GetWindowRect(Handle, ref myWindowRect);
			base.OnClosing(e);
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
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.treeView = new DevExpress.XtraTreeList.TreeList();
			this.treeListColumn = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.separator1 = new JetBrains.UI.Components.Separator.Separator();
			this.placeHolder = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.treeView)).BeginInit();
			this.SuspendLayout();
			// 
			// treeView
			// 
			this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.treeView.BackColor = System.Drawing.SystemColors.Window;
			this.treeView.BehaviorOptions = ((DevExpress.XtraTreeList.BehaviorOptionsFlags)(464292));
			this.treeView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
			this.treeView.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
																									this.treeListColumn});
			this.treeView.Location = new System.Drawing.Point(8, 8);
			this.treeView.Name = "treeView";
			this.treeView.Size = new System.Drawing.Size(184, 432);
			this.treeView.Styles.AddReplace("FocusedCell", new DevExpress.Utils.ViewStyle("FocusedCell", "TreeList", new System.Drawing.Font("Microsoft Sans Serif", 8F), "", ((DevExpress.Utils.StyleOptions)(0)), true, false, false, ((DevExpress.Utils.HorzAlignment)(0)), ((DevExpress.Utils.VertAlignment)(2)), null, System.Drawing.SystemColors.Window, System.Drawing.SystemColors.WindowText));
			this.treeView.TabIndex = 0;
			this.treeView.ViewOptions = ((DevExpress.XtraTreeList.ViewOptionsFlags)(518));
			this.treeView.FocusedNodeChanged += new FocusedNodeChangedEventHandler(this.treeView_FocusedNodeChanged);
			// 
			// treeListColumn
			// 
			this.treeListColumn.Caption = "Name";
			this.treeListColumn.FieldName = "Name";
			this.treeListColumn.Name = "treeListColumn";
			this.treeListColumn.Options = ((DevExpress.XtraTreeList.Columns.ColumnOptions)(239));
			this.treeListColumn.VisibleIndex = 0;
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(528, 456);
			this.btnOK.Name = "btnOK";
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(616, 456);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// separator1
			// 
			this.separator1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.separator1.Location = new System.Drawing.Point(200, 440);
			this.separator1.Name = "separator1";
			this.separator1.Size = new System.Drawing.Size(512, 8);
			this.separator1.TabIndex = 4;
			// 
			// placeHolder
			// 
			this.placeHolder.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.placeHolder.Location = new System.Drawing.Point(200, 8);
			this.placeHolder.Name = "placeHolder";
			this.placeHolder.Size = new System.Drawing.Size(512, 424);
			this.placeHolder.TabIndex = 5;
			// 
			// Options
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(720, 491);
			this.ControlBox = false;
			this.Controls.Add(this.placeHolder);
			this.Controls.Add(this.separator1);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.treeView);
			// The form's icon was in Options.resx, which the first commit does not hold: the default icon.
			this.MinimizeBox = false;
			this.Name = "Options";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MelbeTra Options";
			((System.ComponentModel.ISupportInitialize)(this.treeView)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Deactivates and hides the previous page, then activates and shows the page for the newly
		/// focused node. The constructor also calls this, while Visible is still false.
		/// </summary>
		private void treeView_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
		{
			if (myCurrentPage != null)
			{
				myCurrentPage.Hide();
			    IOptionPage optionPage = myCurrentPage as IOptionPage;
			    if (optionPage != null)
			        optionPage.OnActivated(false);
                myCurrentPage = null;
			}
			if (myCurrentOptionsPage != null)
				myCurrentOptionsPage.OnActivated(false);
			
		    TreeListNode tempNode = treeView.FocusedNode;
		    // Tag holds the PageData set in CreateSubPages.
		    Options.PageData tempData = tempNode == null? null: (Options.PageData)tempNode.Tag;
			// A page marked skip="yes" is never shown itself; its first child is shown in its
			// place, descending further while that child is skipped too, so a skipped page must
			// have at least one child.
			while (tempData != null && tempData.Skipped)
			{
                tempNode = tempNode.Nodes[0];
                tempData = (PageData)tempNode.Tag;
			}

			myCurrentPage = tempData == null? null: tempData.Control;
			myCurrentOptionsPage = tempData == null? null: tempData.OptionsPage;
			if (myCurrentOptionsPage != null)
				myCurrentOptionsPage.OnActivated(true);
			if (myCurrentPage != null)
			{
				myCurrentPage.Show();
			    IOptionPage optionPage = myCurrentPage as IOptionPage;
			    if (optionPage != null)
			        optionPage.OnActivated(true);
			}

			// After skipping, tempData is the child, so a skipped "General" whose first child is
			// "Fonts" gives "MelbeTra Options - Fonts". A newer page without a control leaves the
			// bare caption.
			this.Text = "MelbeTra Options" + (myCurrentPage == null? "": " - " + tempData.Name);
			// Only recorded while visible, so focus moves made while the constructor builds the
			// tree do not overwrite the remembered page.
			if (Visible) ourLastSelectedPage = myCurrentPage == null? "": tempData.Name;
		}

		/// <summary>
		/// Walks the tree recursively and calls OnOk on old-style page controls. Newer pages are
		/// excluded here because btnOK_Click applies them from the Id table.
		/// </summary>
		private void OnOk(TreeListNodes nodes)
		{
			if (nodes == null)
				return;
			
			foreach (TreeListNode node in nodes)
			{
				Options.PageData tempData = node.Tag as Options.PageData;
				if (tempData != null && tempData.Control != null && tempData.OptionsPage == null)
				    ((IOptionPage)tempData.Control).OnOk();
				// Parents are applied before their children, depth first.
				OnOk(node.Nodes);
			}
		}
		
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The newer pages are validated first: one that fails keeps the dialog open.
			foreach (IOptionsPage page in myOptionsPages.Values)
				if (!page.ValidatePage())
				{
					// None overrides the button's DialogResult.OK, so the form stays open and
					// nothing is applied.
					DialogResult = DialogResult.None;
					return;
				}
			// Pages apply their values before the shell and solution settings are written, so the
			// saved XML holds them.
			OnOk(treeView.Nodes);
			foreach (IOptionsPage page in myOptionsPages.Values)
				page.OnOk();

			// The shell may be null and no solution may be open; each write is skipped in that
			// case.
			IShell shell = JetBrains.MelbeTra.Shell.Shell.Instance;
			if (shell != null)
			{
			    shell.WriteToXml();
                ISolution solution = shell.ProjectManager.GetCurrentSolution();
                if (solution != null)
                    solution.WriteToXml();
			}
		}

		/// <summary>
		/// Static, so it survives between dialogs; CreateSubPages compares it against page names.
		/// </summary>
		private static string ourLastSelectedPage;

		/// <summary>
		/// Recursive. For each visible page it appends a node under parentNode, places the page
		/// control in the placeholder hidden, sets the node's image and descends into the children.
		/// </summary>
		private void CreateSubPages(TreeListNode parentNode, OptionPageInfo[] pages)
		{
			foreach (OptionPageInfo pageInfo in pages)
			{
                // Pages with an "internal" attribute, and all their children, appear only in
                // internal mode.
                if (pageInfo.element.Attributes["internal"] == null || Shell.Instance.IsInternalMode)
                {
                    Options.PageData pageData = new Options.PageData(pageInfo, this);
                    // Newer pages are registered before the skip check, so GetPage finds them even
                    // when they get no node.
                    if (pageData.OptionsPage != null)
                        myOptionsPages[pageData.Id] = pageData.OptionsPage;
                    // A page shown by its first child in its place is not listed when it has none.
                    if (pageData.Skipped && (pageData.ChildPagesInfo == null || pageData.ChildPagesInfo.Length == 0))
                        continue;

                    TreeListNode node = treeView.AppendNode(new object[] { pageData.Name }, parentNode);
                    node.Tag = pageData;
                    if (pageData.Control != null)
                    {
                        // Every control is added here and hidden; focus changes only toggle
                        // visibility.
                        placeHolder.Controls.Add(pageData.Control);
                        pageData.Control.Hide();
                    }

                    if (pageData.Image != null)
                    {
                        // The count before adding is the new image's index.
                        int index = myImageList.Images.Count;
                        myImageList.Images.Add(pageData.Image);
                        node.ImageIndex = index;
                        node.SelectImageIndex = index;
                    } else
                    {
                        // -1 shows no image.
                        node.ImageIndex = -1;
                        node.SelectImageIndex = -1;
                    }
                    if (pageData.ChildPagesInfo != null && pageData.ChildPagesInfo.Length > 0)
                        CreateSubPages(node, pageData.ChildPagesInfo);

                    // Restores the last page by name; if several pages share that name, the last
                    // one appended wins.
                    if (pageData.Name == ourLastSelectedPage)
                        treeView.FocusedNode = node;
                }
			}
		}
		
		/// <summary>
		/// Window rectangle from the last close, shared by all instances; it stays all zero until a
		/// dialog has closed.
		/// </summary>
		private static RECT myWindowRect = new RECT();
	}
}
