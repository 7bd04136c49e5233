/*
 * A modeless search dialog for the viewer tree. It collects the search text and the match-case and
 * search-up options, then passes each search to a FindModel together with the owner tree and a
 * start node. After each search it reads the tree's focused node back as the next start, so
 * repeated Find clicks step through successive matches. The labels beside the check boxes toggle
 * them when clicked, and Close shuts the form directly.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;

namespace JetBrains.MelbeTra.PsiViewer
{
    /// <summary>
    /// Search box over the viewer tree. The first Find starts from the node focused at construction,
    /// each next one from the node focused after the last Find (the match).
    /// </summary>
    public class FindDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label labelMatchCase;
        private System.Windows.Forms.CheckBox checkBoxMatchCase;
        private System.Windows.Forms.Label labelSearchUp;
        private System.Windows.Forms.CheckBox checkBoxSearchUp;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonFind;
        private System.Windows.Forms.TextBox textBoxWhat;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private FindModel myModel;
        private readonly IAbstractTreeControl myOwnerTreeView;
        /// <summary>
        /// The start node for the next search. Only OnFindClick changes it after construction.
        /// </summary>
        private IAbstractTreeNode myFocusedNode;

        public FindDialog() {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        public FindDialog(FindModel model, IAbstractTreeControl ownerTreeView, IAbstractTreeNode focusedNode) : this() {
            myModel = model;
            myOwnerTreeView = ownerTreeView;
            myFocusedNode = focusedNode;
        }

        public FindModel Model {
            get {
                return myModel;
            }
            set {
                myModel = value;
            }
        }
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
          this.labelMatchCase = new System.Windows.Forms.Label();
          this.checkBoxMatchCase = new System.Windows.Forms.CheckBox();
          this.labelSearchUp = new System.Windows.Forms.Label();
          this.checkBoxSearchUp = new System.Windows.Forms.CheckBox();
          this.buttonClose = new System.Windows.Forms.Button();
          this.buttonFind = new System.Windows.Forms.Button();
          this.textBoxWhat = new System.Windows.Forms.TextBox();
          this.label1 = new System.Windows.Forms.Label();
          this.SuspendLayout();
          // 
          // labelMatchCase
          // 
          this.labelMatchCase.Location = new System.Drawing.Point(23, 47);
          this.labelMatchCase.Name = "labelMatchCase";
          this.labelMatchCase.Size = new System.Drawing.Size(168, 16);
          this.labelMatchCase.TabIndex = 15;
          this.labelMatchCase.Text = "Match case";
          this.labelMatchCase.Click += new System.EventHandler(this.OnMatchCaseClick);
          // 
          // checkBoxMatchCase
          // 
          this.checkBoxMatchCase.Location = new System.Drawing.Point(7, 47);
          this.checkBoxMatchCase.Name = "checkBoxMatchCase";
          this.checkBoxMatchCase.Size = new System.Drawing.Size(16, 16);
          this.checkBoxMatchCase.TabIndex = 14;
          // 
          // labelSearchUp
          // 
          this.labelSearchUp.Location = new System.Drawing.Point(23, 71);
          this.labelSearchUp.Name = "labelSearchUp";
          this.labelSearchUp.Size = new System.Drawing.Size(168, 16);
          this.labelSearchUp.TabIndex = 13;
          this.labelSearchUp.Text = "Search up from current position";
          this.labelSearchUp.Click += new System.EventHandler(this.OnSearchUpClick);
          // 
          // checkBoxSearchUp
          // 
          this.checkBoxSearchUp.Location = new System.Drawing.Point(7, 71);
          this.checkBoxSearchUp.Name = "checkBoxSearchUp";
          this.checkBoxSearchUp.Size = new System.Drawing.Size(16, 16);
          this.checkBoxSearchUp.TabIndex = 12;
          // 
          // buttonClose
          // 
          this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
          this.buttonClose.Location = new System.Drawing.Point(239, 111);
          this.buttonClose.Name = "buttonClose";
          this.buttonClose.Size = new System.Drawing.Size(80, 24);
          this.buttonClose.TabIndex = 11;
          this.buttonClose.Text = "Close";
          this.buttonClose.Click += new System.EventHandler(this.OnCloseClick);
          // 
          // buttonFind
          // 
          this.buttonFind.Location = new System.Drawing.Point(239, 55);
          this.buttonFind.Name = "buttonFind";
          this.buttonFind.Size = new System.Drawing.Size(80, 24);
          this.buttonFind.TabIndex = 10;
          this.buttonFind.Text = "Find";
          this.buttonFind.Click += new System.EventHandler(this.OnFindClick);
          // 
          // textBoxWhat
          // 
          this.textBoxWhat.Location = new System.Drawing.Point(71, 15);
          this.textBoxWhat.Name = "textBoxWhat";
          this.textBoxWhat.Size = new System.Drawing.Size(216, 20);
          this.textBoxWhat.TabIndex = 9;
          this.textBoxWhat.Text = "";
          // 
          // label1
          // 
          this.label1.Location = new System.Drawing.Point(7, 15);
          this.label1.Name = "label1";
          this.label1.Size = new System.Drawing.Size(56, 16);
          this.label1.TabIndex = 8;
          this.label1.Text = "Find what:";
          // 
          // FindDialog
          // 
          this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
          this.ClientSize = new System.Drawing.Size(326, 150);
          this.Controls.Add(this.labelMatchCase);
          this.Controls.Add(this.checkBoxMatchCase);
          this.Controls.Add(this.labelSearchUp);
          this.Controls.Add(this.checkBoxSearchUp);
          this.Controls.Add(this.buttonClose);
          this.Controls.Add(this.buttonFind);
          this.Controls.Add(this.textBoxWhat);
          this.Controls.Add(this.label1);
          this.Name = "FindDialog";
          this.Text = "FindDialog";
          this.ResumeLayout(false);

        }
        #endregion

        private void OnFindClick(object sender, EventArgs e) {
            FindModel.FindArgs args = new FindModel.FindArgs(textBoxWhat.Text, checkBoxMatchCase.Checked, checkBoxSearchUp.Checked);
            Model.OnFindInvoked(myOwnerTreeView, myFocusedNode, args);
            // The cast requires the owner tree to be a DevExpressTreeControl. If nothing matched
            // and focus did not move, the next click starts again from the same node.
            myFocusedNode = (IAbstractTreeNode) ((DevExpressTreeControl) myOwnerTreeView).FocusedNode;
        }

        /// <summary>
        /// The label is a separate control from its 16-pixel check box, so clicking the label text
        /// toggles the box here.
        /// </summary>
        private void OnMatchCaseClick(object sender, EventArgs e) {
            checkBoxMatchCase.Checked = !checkBoxMatchCase.Checked;
        }

        private void OnSearchUpClick(object sender, EventArgs e) {
            checkBoxSearchUp.Checked = !checkBoxSearchUp.Checked;
        }

        /// <summary>
        /// A button's Cancel DialogResult closes only a form shown with ShowDialog, so a modeless
        /// dialog must be closed here explicitly.
        /// </summary>
        private void OnCloseClick(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Activate brings the newly shown dialog to the front and gives it focus.
        /// </summary>
        public void ShowModeless() {
            this.Show();
            this.Activate();
        }
    }
}
