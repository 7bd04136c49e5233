/*
 * A user control that edits a list of strings as rows of a single-column DevExpress tree list,
 * with Add and Remove buttons beside it. Each row keeps its string in the node's Tag, and Strings
 * reads and writes through those Tags rather than the displayed cells. Editing opens only after an
 * explicit request: a double-click or Add sets myEnableEditor, ShowingEditor cancels any editor
 * shown without it, and HiddenEditor clears it again. A validated edit is written back to the
 * focused node's Tag, which is how typed text reaches Strings.
 */
namespace MelbeTra.OptionsUI
{
    using DevExpress.XtraTreeList;
    using DevExpress.XtraTreeList.Nodes;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class StringCollectionEdit : UserControl
    {
        private Button buttonAdd;
        private TreeList treeList1;
        private Button buttonRemove;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private IContainer components;
        /// <summary>
        /// Getter returns the non-empty Tags in row order, so rows with Tags "a", "" and null give
        /// {"a"}; the setter replaces every row and throws on a null array.
        /// </summary>
        public string[] Strings
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (TreeListNode node in this.treeList1.Nodes)
                {
                    string tag = (string) node.Tag;
                    if ((tag != null) && (tag != string.Empty))
                    {
                        list.Add(tag);
                    }
                }
                return (string[]) list.ToArray(typeof(string));
            }
            set
            {
                this.treeList1.BeginUnboundLoad();
                this.treeList1.Nodes.Clear();
                foreach (string str in value)
                {
                    TreeListNode node = this.treeList1.AppendNode(new object[] { str }, null);
                    node.Tag = str;
                }
                this.treeList1.EndUnboundLoad();
            }
        }
        /// <summary>
        /// True only from an edit request until the editor hides; clicking a cell alone never opens
        /// an editor.
        /// </summary>
        private bool myEnableEditor = false;
        
        public StringCollectionEdit( )
        {
            this.InitializeComponent();
            this.toolTipController1.SetToolTip(this.buttonAdd, "Add");
            this.toolTipController1.SetToolTip(this.buttonRemove, "Remove");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            System.Resources.ResourceManager manager = new System.Resources.ResourceManager(typeof(StringCollectionEdit));
            this.buttonAdd = new Button();
            this.treeList1 = new TreeList();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.buttonRemove = new Button();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.treeList1.BeginInit();
            this.repositoryItemTextEdit1.BeginInit();
            base.SuspendLayout();
            this.buttonAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonAdd.Image = (Image) manager.GetObject("buttonAdd.Image");
            this.buttonAdd.Location = new Point(0xac, 0);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new Size(0x1c, 0x1c);
            this.buttonAdd.TabIndex = 0;
            this.buttonAdd.Click += new EventHandler(this.buttonAdd_Click);
            this.treeList1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.treeList1.BehaviorOptions = (BehaviorOptionsFlags) 0x70da1;
            this.treeList1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { this.treeListColumn1 });
            this.treeList1.Location = new Point(0, 0);
            this.treeList1.Name = "treeList1";
            this.treeList1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { this.repositoryItemTextEdit1 });
            this.treeList1.ShowButtonMode = DevExpress.XtraTreeList.ShowButtonModeEnum.ShowForFocusedCell;
            this.treeList1.Size = new Size(0xac, 200);
            this.treeList1.Styles.AddReplace("HideSelectionRow", new DevExpress.Utils.ViewStyle("HideSelectionRow", "TreeList", new Font("Microsoft Sans Serif", 8f), "Row", DevExpress.Utils.StyleOptions.None, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, SystemColors.InactiveCaption, SystemColors.InactiveCaptionText));
            this.treeList1.Styles.AddReplace("FocusedCell", new DevExpress.Utils.ViewStyle("FocusedCell", "TreeList", new Font("Microsoft Sans Serif", 8f), "", DevExpress.Utils.StyleOptions.None, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Center, null, SystemColors.Window, SystemColors.WindowText));
            this.treeList1.TabIndex = 1;
            this.treeList1.Text = "treeList1";
            this.treeList1.ViewOptions = DevExpress.XtraTreeList.ViewOptionsFlags.ShowColumns | DevExpress.XtraTreeList.ViewOptionsFlags.ShowHorzLines;
            this.treeList1.DoubleClick += new EventHandler(this.treeList1_DoubleClick);
            this.treeList1.HiddenEditor += new EventHandler(this.treeList1_HiddenEditor);
            this.treeList1.ShowingEditor += new CancelEventHandler(this.treeList1_ShowingEditor);
            this.treeList1.GetCustomNodeCellEdit += new GetCustomNodeCellEditEventHandler(this.treeList1_GetCustomNodeCellEdit);
            this.treeList1.ShownEditor += new EventHandler(this.treeList1_ShownEditor);
            this.treeList1.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.treeList1_ValidatingEditor);
            this.treeListColumn1.Caption = "treeListColumn1";
            this.treeListColumn1.FieldName = "treeListColumn1";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.VisibleIndex = 0;
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            this.repositoryItemTextEdit1.Style = new DevExpress.Utils.ViewStyle("ControlStyle", null, new Font("Microsoft Sans Serif", 8f), "", DevExpress.Utils.StyleOptions.StyleEnabled, true, false, false, DevExpress.Utils.HorzAlignment.Default, DevExpress.Utils.VertAlignment.Top, null, Color.Red, SystemColors.WindowText);
            this.buttonRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonRemove.Image = (Image) manager.GetObject("buttonRemove.Image");
            this.buttonRemove.Location = new Point(0xac, 0x1c);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new Size(0x1c, 0x1c);
            this.buttonRemove.TabIndex = 2;
            this.buttonRemove.Click += new EventHandler(this.buttonRemove_Click);
            this.toolTipController1.Style = new DevExpress.Utils.ViewStyle("ToolTip style");
            base.Controls.Add(this.buttonRemove);
            base.Controls.Add(this.treeList1);
            base.Controls.Add(this.buttonAdd);
            base.Name = "StringCollectionEdit";
            base.Size = new Size(200, 200);
            this.treeList1.EndInit();
            this.repositoryItemTextEdit1.EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Every cell gets the same text editor item, whatever its node.
        /// </summary>
        private void treeList1_GetCustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            e.RepositoryItem = this.repositoryItemTextEdit1;
        }

        private void treeList1_DoubleClick(object sender, EventArgs e)
        {
            TreeListNode focusedNode = this.treeList1.FocusedNode;
            if (focusedNode != null)
            {
                this.myEnableEditor = true;
                this.treeList1.ShowEditor();
            }
        }

        private void treeList1_ShowingEditor(object sender, CancelEventArgs e)
        {
            if (!this.myEnableEditor)
            {
                e.Cancel = true;
            }
        }

        private void treeList1_HiddenEditor(object sender, EventArgs e)
        {
            // Cleared so the next edit needs another double-click or Add.
            this.myEnableEditor = false;
        }

        private void treeList1_ShownEditor(object sender, EventArgs e)
        {
            this.treeList1.ActiveEditor.ForeColor = SystemColors.ControlText;
            this.treeList1.ActiveEditor.BackColor = SystemColors.Control;
            this.treeList1.ActiveEditor.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            // Grows the editor one pixel on each side, so bounds (10,20,100,16) become
            // (9,19,102,18).
            Rectangle bounds = this.treeList1.ActiveEditor.Bounds;
            this.treeList1.ActiveEditor.Bounds = new Rectangle(bounds.Left - 1, bounds.Top - 1, bounds.Width + 2, bounds.Height + 2);
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            this.treeList1.BeginUnboundLoad();
            // The new row has no Tag, so Strings skips it until an edit is validated.
            TreeListNode focusedNode = this.treeList1.AppendNode(new object[] { "" }, null);
            this.treeList1.EndUnboundLoad();
            this.treeList1.FocusedNode = focusedNode;
            this.treeList1.Focus();
            this.myEnableEditor = true;
            this.treeList1.ShowEditor();
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            if (this.treeList1.FocusedNode != null)
            {
                // Id is read before deletion because the node is gone afterwards.
                int id = this.treeList1.FocusedNode.Id;
                this.treeList1.DeleteNode(this.treeList1.FocusedNode);
                this.treeList1.FocusedNode = this.treeList1.FindNodeByID(Math.Max(id, this.treeList1.AllNodesCount));
                this.treeList1.Focus();
            }
        }

        private void treeList1_ValidatingEditor(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
        {
            // Any input is accepted, empty included; the Strings getter casts this Tag to string
            // and skips empty values.
            this.treeList1.FocusedNode.Tag = e.Value;
            e.Valid = true;
        }
    }
}
