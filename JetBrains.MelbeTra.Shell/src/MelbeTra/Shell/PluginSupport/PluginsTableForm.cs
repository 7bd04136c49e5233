/*
 * Shows installed plugins as a modal dialog in a DevExpress tree list with one root node per
 * plugin, each carrying its Plugin in Tag. The constructor fills the list once, so it shows the
 * plugins as they were when the dialog was built. Changing focus refreshes the read-only
 * description box. Only the checkbox column opens an editor, and each check is posted to its node
 * straight away. OK later copies those node values back to the plugins.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;

using DevExpress.XtraTreeList.Columns;

namespace JetBrains.MelbeTra.Shell.PluginSupport
{
    /// <summary>
    /// Dialog listing installed plugins. Only OK copies the Active checkbox values back to each
    /// plugin's Enabled; Cancel leaves every plugin unchanged.
    /// </summary>
    public class PluginsTableForm : Form
    {
        private Button myOkButton;
        private Button myCancelButton;
        private TextBox myDescriptionBox;
        private Label label1;
        private Label label2;
        private TreeList myTreeList;
        private TreeListColumn PluginName;
        private TreeListColumn Active;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private TreeListColumn Version;
        private TreeListColumn Vendor;
        private Container components = null;

        /// <summary>
        /// Takes the plugin array from the PluginManager singleton.
        /// </summary>
        public PluginsTableForm()
            : this(PluginManager.Instance.Plugins)
        {}

        private PluginsTableForm(Plugin[] plugins)
        {
            InitializeComponent();
            Icon = ResourceLoader.ProductIcon;

            // Node appends are batched until EndUnboundLoad, so the two calls must stay paired.
            myTreeList.BeginUnboundLoad();
            foreach (Plugin p in plugins)
            {
                // The values match the columns by position, in the order added in
                // InitializeComponent. OK reads the first one back as a bool, so both orders must
                // change together.
                TreeListNode node = myTreeList.AppendNode(
                    new object[] { p.Enabled, p.Title, p.Version, p.Vendor }, null);
                node.StateImageIndex = 0;
                node.HasChildren = false;
                // Each node's Tag must be the Plugin. UpdateDescription and the OK handler cast it
                // back without a check.
                node.Tag = p;
            }
            myTreeList.EndUnboundLoad();

            // Hooked after loading, so focus changes during the fill raise no event and the
            // explicit call below covers the start.
            myTreeList.FocusedNodeChanged += new FocusedNodeChangedEventHandler(MyTreeList_OnFocusedNodeChanged);
            // Fills the box for the node focused at start. Without this the designer placeholder
            // "textBox1" would show until focus moves.
            UpdateDescription();
        }

        private void MyTreeList_OnFocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            UpdateDescription();
        }

        private void UpdateDescription()
        {
            TreeListNode node = myTreeList.FocusedNode;
            // Focus is null when there are no plugins, and the box is then cleared.
            if (node == null)
            {
                myDescriptionBox.Text = "";
                return;
            }
            Plugin plugin = (Plugin) node.Tag;
            string description = plugin.Description;
            // A null description is shown as an empty box.
            myDescriptionBox.Text = description != null ? description : "";
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Owned components are released only on an explicit Dispose, not from the finalizer
            // path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// OK and Cancel both set DialogResult, so either one closes the dialog with that result.
        /// Escape and Enter map to them through CancelButton and AcceptButton.
        /// </summary>
        private void InitializeComponent()
        {
            this.myOkButton = new System.Windows.Forms.Button();
            this.myCancelButton = new System.Windows.Forms.Button();
            this.myDescriptionBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.myTreeList = new DevExpress.XtraTreeList.TreeList();
            this.Active = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.PluginName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.Version = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.Vendor = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            ((System.ComponentModel.ISupportInitialize)(this.myTreeList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // myOkButton
            // 
            this.myOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.myOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.myOkButton.Location = new System.Drawing.Point(328, 376);
            this.myOkButton.Name = "myOkButton";
            this.myOkButton.TabIndex = 1;
            this.myOkButton.Text = "OK";
            this.myOkButton.Click += new System.EventHandler(this.myOkButton_Click);
            // 
            // myCancelButton
            // 
            this.myCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.myCancelButton.Location = new System.Drawing.Point(408, 376);
            this.myCancelButton.Name = "myCancelButton";
            this.myCancelButton.TabIndex = 2;
            this.myCancelButton.Text = "Cancel";
            // 
            // myDescriptionBox
            // 
            this.myDescriptionBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.myDescriptionBox.Location = new System.Drawing.Point(8, 264);
            this.myDescriptionBox.Multiline = true;
            this.myDescriptionBox.Name = "myDescriptionBox";
            this.myDescriptionBox.ReadOnly = true;
            this.myDescriptionBox.Size = new System.Drawing.Size(472, 104);
            this.myDescriptionBox.TabIndex = 3;
            this.myDescriptionBox.Text = "textBox1";
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.Location = new System.Drawing.Point(8, 248);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(304, 16);
            this.label1.TabIndex = 4;
            this.label1.Text = "Plugin description:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(328, 16);
            this.label2.TabIndex = 5;
            this.label2.Text = "Available plugins:";
            // 
            // myTreeList
            // 
            this.myTreeList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.myTreeList.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
                                                                                                      this.Active,
                                                                                                      this.PluginName,
                                                                                                      this.Version,
                                                                                                      this.Vendor});
            this.myTreeList.Location = new System.Drawing.Point(8, 24);
            this.myTreeList.Name = "myTreeList";
            this.myTreeList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
                                                                                                               this.repositoryItemCheckEdit1});
            this.myTreeList.Size = new System.Drawing.Size(472, 216);
            this.myTreeList.Styles.AddReplace("FocusedCell", new DevExpress.Utils.ViewStyle("FocusedCell", "TreeList", new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204))), "FocusedRow", DevExpress.Utils.StyleOptions.None, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Highlight, System.Drawing.SystemColors.HighlightText));
            this.myTreeList.TabIndex = 6;
            this.myTreeList.Text = "treeList1";
            this.myTreeList.ViewOptions = DevExpress.XtraTreeList.ViewOptionsFlags.ShowHorzLines | DevExpress.XtraTreeList.ViewOptionsFlags.ShowIndentAsRowStyle | DevExpress.XtraTreeList.ViewOptionsFlags.ShowTreeLines;
            this.myTreeList.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.myTreeList_ShowingEditor);
            // 
            // Active
            // 
            this.Active.ColumnEdit = this.repositoryItemCheckEdit1;
            this.Active.FieldName = "treeListColumn1";
            this.Active.Name = "Active";
            this.Active.Options = DevExpress.XtraTreeList.Columns.ColumnOptions.CanFocus | DevExpress.XtraTreeList.Columns.ColumnOptions.CanResized;
            this.Active.VisibleIndex = 0;
            this.Active.Width = 20;
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.AutoHeight = false;
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            this.repositoryItemCheckEdit1.CheckedChanged += new System.EventHandler(this.repositoryItemCheckEdit1_CheckedChanged);
            // 
            // PluginName
            // 
            this.PluginName.Caption = "Plugin";
            this.PluginName.FieldName = "treeListColumn1";
            this.PluginName.Name = "PluginName";
            this.PluginName.Options = ((DevExpress.XtraTreeList.Columns.ColumnOptions)(46));
            this.PluginName.VisibleIndex = 1;
            this.PluginName.Width = 530;
            // 
            // Version
            // 
            this.Version.Caption = "Version";
            this.Version.FieldName = "treeListColumn1";
            this.Version.Name = "Version";
            this.Version.Options = ((DevExpress.XtraTreeList.Columns.ColumnOptions)(255));
            this.Version.VisibleIndex = 2;
            this.Version.Width = 100;
            // 
            // Vendor
            // 
            this.Vendor.Caption = "Vendor";
            this.Vendor.FieldName = "treeListColumn1";
            this.Vendor.Name = "Vendor";
            this.Vendor.Options = ((DevExpress.XtraTreeList.Columns.ColumnOptions)(255));
            this.Vendor.VisibleIndex = 3;
            this.Vendor.Width = 100;
            // 
            // PluginsTableForm
            // 
            this.AcceptButton = this.myOkButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.myCancelButton;
            this.ClientSize = new System.Drawing.Size(488, 406);
            this.Controls.Add(this.myTreeList);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.myDescriptionBox);
            this.Controls.Add(this.myCancelButton);
            this.Controls.Add(this.myOkButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(384, 280);
            this.Name = "PluginsTableForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Plugins";
            ((System.ComponentModel.ISupportInitialize)(this.myTreeList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            this.ResumeLayout(false);

        }


        private void myTreeList_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the checkbox column can be edited; name, version and vendor stay read-only.
            if (myTreeList.FocusedColumn != Active)
            {
                // Cancelling here stops the cell editor from opening at all.
                e.Cancel = true;
            }
        }

        private void repositoryItemCheckEdit1_CheckedChanged(object sender, System.EventArgs e)
        {
            // Writes the checkbox state to the node at once. The OK handler reads node values, so
            // an edit still open in the cell would otherwise be missed.
            myTreeList.PostEditor();
        }

        /// <summary>
        /// Runs on the OK click before the dialog closes with DialogResult.OK. Cancel has no
        /// handler, so nothing is written back.
        /// </summary>
        private void myOkButton_Click(object sender, System.EventArgs e)
        {
            // Walks only root nodes, which covers every plugin because all of them were appended
            // with a null parent.
            foreach (TreeListNode node in myTreeList.Nodes)
            {
                Plugin plugin = (Plugin) node.Tag;
                // Reads the value stored from p.Enabled, or the one the checkbox editor posted to
                // the node.
                bool value    = (bool) node.GetValue(Active);
                plugin.Enabled = value;
            }
        }
    }
}
