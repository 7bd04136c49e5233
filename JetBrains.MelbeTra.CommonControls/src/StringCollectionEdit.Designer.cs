using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using DevExpress.Utils;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CommonControls
{
    public class StringCollectionEdit : UserControl
    {
        #region Nested types

        private class TreeControl : TreeList
        {
            protected override bool CanFocusNode(TreeListNode oldNode, TreeListNode node)
            {
                return true;
            }
        }

        #endregion

        #region Fields

        private Button buttonAdd;
        private TreeControl treeList1;
        private Button buttonRemove;
        private TreeListColumn treeListColumn1;
        private RepositoryItemTextEdit repositoryItemTextEdit1;
        private ToolTipController toolTipController1;
        private System.ComponentModel.IContainer components;
        private static readonly Font ourFont = new Font("Microsoft Sans Serif", 8);

        #endregion

        #region Init / Dispose

        public StringCollectionEdit()
        {
            InitializeComponent();

            toolTipController1.SetToolTip(buttonAdd, "Add");
            toolTipController1.SetToolTip(buttonRemove, "Remove");

            treeList1.Appearance.Empty.BackColor = SystemColors.Window;
            treeList1.Appearance.Empty.Options.UseBackColor = true;
            treeList1.Appearance.Row.BackColor = SystemColors.Window;
            treeList1.Appearance.Row.ForeColor = SystemColors.WindowText;
            treeList1.Appearance.Row.Options.UseBackColor = true;
            treeList1.Appearance.Row.Options.UseForeColor = true;
            treeList1.Appearance.HideSelectionRow.BackColor = SystemColors.Control;
            treeList1.Appearance.HideSelectionRow.ForeColor = SystemColors.ControlText;
            treeList1.Appearance.HideSelectionRow.Options.UseBackColor = true;
            treeList1.Appearance.HideSelectionRow.Options.UseForeColor = true;
            treeList1.Appearance.SelectedRow.BackColor = SystemColors.Highlight;
            treeList1.Appearance.SelectedRow.ForeColor = SystemColors.HighlightText;
            treeList1.Appearance.SelectedRow.Options.UseBackColor = true;
            treeList1.Appearance.SelectedRow.Options.UseForeColor = true;
            treeList1.Appearance.FocusedRow.BackColor = SystemColors.Highlight;
            treeList1.Appearance.FocusedRow.ForeColor = SystemColors.HighlightText;
            treeList1.Appearance.FocusedRow.Options.UseBackColor = true;
            treeList1.Appearance.FocusedRow.Options.UseForeColor = true;

            treeList1.OptionsSelection.EnableAppearanceFocusedCell = false;

            treeList1.OptionsSelection.EnableAppearanceFocusedRow = true;

            treeList1.OptionsView.EnableAppearanceEvenRow = false;
            treeList1.OptionsView.EnableAppearanceOddRow = false;

        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion
        
        #region Properties

        public string[] Strings
        {
            get
            {
                ArrayList al = new ArrayList();

                foreach (TreeListNode node in treeList1.Nodes)
                {
                    string str = (string)node.Tag;
                    if (str != null && str != "")
                        al.Add(str);
                }

                return (string[])al.ToArray(typeof(string));
            }
            set
            {
                treeList1.BeginUnboundLoad();
                treeList1.Nodes.Clear();
                foreach (string p in value)
                {
                    TreeListNode node = (TreeListNode)treeList1.AppendNode(new object[] { p }, null);
                    node.Tag = p;
                }
                treeList1.EndUnboundLoad();
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StringCollectionEdit));
            this.buttonAdd = new System.Windows.Forms.Button();
            this.treeList1 = new TreeControl();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonAdd
            // 
            this.buttonAdd.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.buttonAdd.Image = ((System.Drawing.Image)(resources.GetObject("buttonAdd.Image")));
            this.buttonAdd.Location = new System.Drawing.Point(172, 0);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(28, 28);
            this.buttonAdd.TabIndex = 0;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // treeList1
            // 
            this.treeList1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeList1.BehaviorOptions = DevExpress.XtraTreeList.BehaviorOptionsFlags.AllowSingleNodeDragging | DevExpress.XtraTreeList.BehaviorOptionsFlags.AutoPopulateColumns | DevExpress.XtraTreeList.BehaviorOptionsFlags.AutoNodeHeight | DevExpress.XtraTreeList.BehaviorOptionsFlags.AllowDragDrop | DevExpress.XtraTreeList.BehaviorOptionsFlags.AllowRecursiveNodeChecking | DevExpress.XtraTreeList.BehaviorOptionsFlags.DragNodes | DevExpress.XtraTreeList.BehaviorOptionsFlags.RecursiveCheckNodes;
            this.treeList1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
                        this.treeListColumn1});
            this.treeList1.Location = new System.Drawing.Point(0, 0);
            this.treeList1.Name = "treeList1";
            this.treeList1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
                        this.repositoryItemTextEdit1});
            this.treeList1.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowForFocusedRow;
            this.treeList1.Size = new System.Drawing.Size(172, 200);
            this.treeList1.TabIndex = 1;
            this.treeList1.Text = "treeList1";
            this.treeList1.ViewOptions = DevExpress.XtraTreeList.ViewOptionsFlags.AutoWidth | DevExpress.XtraTreeList.ViewOptionsFlags.ShowColumns;
            this.treeList1.DoubleClick += new System.EventHandler(this.treeList1_DoubleClick);
            this.treeList1.HiddenEditor += new System.EventHandler(this.treeList1_HiddenEditor);
            this.treeList1.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.treeList1_ShowingEditor);
            this.treeList1.GetCustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.treeList1_GetCustomNodeCellEdit);
            this.treeList1.ShownEditor += new System.EventHandler(this.treeList1_ShownEditor);
            this.treeList1.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.treeList1_ValidatingEditor);
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "treeListColumn1";
            this.treeListColumn1.FieldName = "treeListColumn1";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.VisibleIndex = 0;
            // 
            // repositoryItemTextEdit1
            // 
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            this.repositoryItemTextEdit1.Style = new DevExpress.Utils.ViewStyle("ControlStyle", null, ourFont, "", DevExpress.Utils.StyleOptions.UseForeColor, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Top, null, System.Drawing.Color.Red, System.Drawing.SystemColors.WindowText);
            // 
            // buttonRemove
            // 
            this.buttonRemove.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.buttonRemove.Image = ((System.Drawing.Image)(resources.GetObject("buttonRemove.Image")));
            this.buttonRemove.Location = new System.Drawing.Point(172, 28);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(28, 28);
            this.buttonRemove.TabIndex = 2;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // StringCollectionEdit
            // 
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.treeList1);
            this.Controls.Add(this.buttonAdd);
            this.Name = "StringCollectionEdit";
            this.Size = new System.Drawing.Size(200, 200);
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        #region Event handlers

        private void treeList1_GetCustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
        {
            e.RepositoryItem = repositoryItemTextEdit1;
        }

        private bool myEnableEditor;

        private void treeList1_DoubleClick(object sender, EventArgs e)
        {
            TreeListNode focusedNode = treeList1.FocusedNode;
            if (focusedNode == null)
                return;

            myEnableEditor = true;
            treeList1.ShowEditor();
        }

        private void treeList1_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!myEnableEditor)
                e.Cancel = true;
        }

        private void treeList1_HiddenEditor(object sender, EventArgs e)
        {
            myEnableEditor = false;
        }

        private void treeList1_ShownEditor(object sender, EventArgs e)
        {
            treeList1.ActiveEditor.ForeColor = SystemColors.WindowText;
            treeList1.ActiveEditor.BackColor = SystemColors.Window;
            treeList1.ActiveEditor.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;

            // adjust bounds to draw border around whole node
            Rectangle bounds = treeList1.ActiveEditor.Bounds;
            treeList1.ActiveEditor.Bounds = new Rectangle(bounds.Left - 1, bounds.Top - 1,
	            bounds.Width + 2, bounds.Height + 2);
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            treeList1.BeginUnboundLoad();

            TreeListNode node = (TreeListNode)treeList1.AppendNode(new object[] { "" }, null);
            treeList1.EndUnboundLoad();

            treeList1.FocusedNode = node;

            treeList1.Focus();
            
            myEnableEditor = true;

            treeList1.ShowEditor();
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            try
            {
                if (treeList1.ActiveEditor != null)
                    treeList1.CancelCurrentEdit();

                if (treeList1.FocusedNode != null)
                {
                    treeList1.BeginUnboundLoad();

                    int id = treeList1.FocusedNode.Id;
                    treeList1.DeleteNode(treeList1.FocusedNode);
                    treeList1.FocusedNode = treeList1.FindNodeByID(Math.Max(id, treeList1.AllNodesCount));
                    treeList1.Focus();

                    treeList1.EndUnboundLoad();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private void treeList1_ValidatingEditor(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
        {
            treeList1.FocusedNode.Tag = e.Value;
        	e.Valid = true;
        }

        #endregion
    }
}
