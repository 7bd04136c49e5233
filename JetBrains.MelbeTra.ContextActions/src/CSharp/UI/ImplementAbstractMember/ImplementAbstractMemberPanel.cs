/*
 * Shows a check-box tree of type elements and reports the user's choice through DialogFinished.
 * The constructor keeps the tree structure, lays out the controls, and outside design mode builds
 * a tree builder over the structure and fills the tree. Tree callbacks map nodes back to type
 * elements through the builder and read or flip their checked state in the shared structure. The
 * OnKeyDown override turns Enter into OK and Escape into Cancel.
 */
namespace JetBrains.MelbeTra.ContextActions.CSharp.UI.ImplementAbstractMember
{
	#region Using directives
	using System.Drawing;
	using System.Windows.Forms;

	using JetBrains.MelbeTra.CommonControls;
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
	using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
	using JetBrains.MelbeTra.Util;
	#endregion

	public class ImplementAbstractMemberPanel : Panel, IConstrainableControl
	{
		public event DialogResultDelegate   DialogFinished;

		#region Private fields
		private TreeControlWithCheckBoxes   myTreeControl;
	    private AbstractTreeBuilder         myTreeBuilder;
	    private CheckBoxTreeStructure       myTreeStructure;
		private Panel                       myPanelLabel;
		private Label                       myLabelCaption;
		private Panel                       myPanelTree;
		#endregion

		#region Infrastractural code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

	    /// <summary>
	    /// treeStructure serves as both structure arguments of the builder; when no builder is
	    /// created, the handlers below see a null builder and do nothing.
	    /// </summary>
	    public ImplementAbstractMemberPanel(CheckBoxTreeStructure treeStructure)
	    {
	        myTreeStructure = treeStructure;
	        InitializeComponent();

	        if (!DesignMode)
	        {
	            Logger.Assert(treeStructure != null);
	            myTreeStructure = treeStructure;
	            myTreeBuilder = new AbstractTreeBuilder(myTreeControl, myTreeStructure, myTreeStructure, false);
	            myTreeBuilder.UpdateAll();
	        }
	    }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
          if ( disposing )
          {
            if (components != null) 
            {
              components.Dispose();
            }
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
            this.myPanelLabel = new System.Windows.Forms.Panel();
            this.myLabelCaption = new System.Windows.Forms.Label();
            this.myPanelTree = new System.Windows.Forms.Panel();
            this.myTreeControl = new JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.TreeControlWithCheckBoxes();
            this.myPanelLabel.SuspendLayout();
            this.myPanelTree.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.myTreeControl)).BeginInit();
            this.SuspendLayout();
            // 
            // myPanelLabel
            // 
            this.myPanelLabel.Controls.Add(this.myLabelCaption);
            this.myPanelLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.myPanelLabel.Location = new System.Drawing.Point(0, 0);
            this.myPanelLabel.Name = "myPanelLabel";
            this.myPanelLabel.Size = new System.Drawing.Size(230, 24);
            this.myPanelLabel.TabIndex = 0;
            // 
            // myLabelCaption
            // 
            this.myLabelCaption.AutoSize = true;
            this.myLabelCaption.Location = new System.Drawing.Point(5, 6);
            this.myLabelCaption.Name = "myLabelCaption";
            this.myLabelCaption.Size = new System.Drawing.Size(180, 13);
            this.myLabelCaption.TabIndex = 0;
            this.myLabelCaption.Text = "Select classes to implement member:";
            // 
            // myPanelTree
            // 
            this.myPanelTree.Controls.Add(this.myTreeControl);
            this.myPanelTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myPanelTree.Location = new System.Drawing.Point(0, 24);
            this.myPanelTree.Name = "myPanelTree";
            this.myPanelTree.Size = new System.Drawing.Size(230, 26);
            this.myPanelTree.TabIndex = 1;
            // 
            // myTreeControl
            // 
            this.myTreeControl.Appearance.Empty.BackColor = System.Drawing.SystemColors.Window;
            this.myTreeControl.Appearance.Empty.Options.UseBackColor = true;
            this.myTreeControl.Appearance.FocusedRow.BackColor = System.Drawing.SystemColors.Highlight;
            this.myTreeControl.Appearance.FocusedRow.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.myTreeControl.Appearance.FocusedRow.Options.UseBackColor = true;
            this.myTreeControl.Appearance.FocusedRow.Options.UseForeColor = true;
            this.myTreeControl.Appearance.HideSelectionRow.BackColor = System.Drawing.SystemColors.Control;
            this.myTreeControl.Appearance.HideSelectionRow.ForeColor = System.Drawing.SystemColors.ControlText;
            this.myTreeControl.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.myTreeControl.Appearance.HideSelectionRow.Options.UseForeColor = true;
            this.myTreeControl.Appearance.Row.BackColor = System.Drawing.SystemColors.Window;
            this.myTreeControl.Appearance.Row.ForeColor = System.Drawing.SystemColors.WindowText;
            this.myTreeControl.Appearance.Row.Options.UseBackColor = true;
            this.myTreeControl.Appearance.Row.Options.UseForeColor = true;
            this.myTreeControl.Appearance.SelectedRow.BackColor = System.Drawing.SystemColors.Highlight;
            this.myTreeControl.Appearance.SelectedRow.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.myTreeControl.Appearance.SelectedRow.Options.UseBackColor = true;
            this.myTreeControl.Appearance.SelectedRow.Options.UseForeColor = true;
            this.myTreeControl.CyclicScroll = false;
            this.myTreeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.myTreeControl.Location = new System.Drawing.Point(0, 0);
            this.myTreeControl.Name = "myTreeControl";
            this.myTreeControl.OptionsBehavior.AutoNodeHeight = false;
            this.myTreeControl.OptionsBehavior.Editable = false;
            this.myTreeControl.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.myTreeControl.OptionsView.AutoWidth = false;
            this.myTreeControl.OptionsView.ShowColumns = false;
            this.myTreeControl.OptionsView.ShowFocusedFrame = false;
            this.myTreeControl.OptionsView.ShowHorzLines = false;
            this.myTreeControl.OptionsView.ShowIndicator = false;
            this.myTreeControl.OptionsView.ShowRoot = false;
            this.myTreeControl.OptionsView.ShowVertLines = false;
            this.myTreeControl.RootNodeVisible = false;
            this.myTreeControl.Size = new System.Drawing.Size(230, 26);
            this.myTreeControl.TabIndex = 0;
            this.myTreeControl.OnGetTreeNodeCheckState += new JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.GetTreeNodeCheckStateHandler(this.myTreeControl_OnGetTreeNodeCheckState);
            this.myTreeControl.OnToggleTreeNodeCheckState += new JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree.ToggleTreeNodeCheckStateHandler(this.MyTreeControl_OnToggleTreeNodeCheckState);
            this.myTreeControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
            // 
            // ImplementAbstractMemberPanel
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.myPanelTree);
            this.Controls.Add(this.myPanelLabel);
            this.Name = "ImplementAbstractMemberPanel";
            this.Size = new System.Drawing.Size(230, 50);
            this.myPanelLabel.ResumeLayout(false);
            this.myPanelLabel.PerformLayout();
            this.myPanelTree.ResumeLayout(false);
            this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            ((System.ComponentModel.ISupportInitialize)(this.myTreeControl)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion
		#endregion

		/// <summary>
		/// Flips the checked state of each toggled node that maps to a type element; nodes for
		/// other items are skipped.
		/// </summary>
		private void MyTreeControl_OnToggleTreeNodeCheckState(System.Collections.ICollection nodes)
		{
            if (myTreeBuilder != null)
            {
                foreach( DevExpressTreeNode node in nodes )
                {
                    ITypeElement item = myTreeBuilder.ItemByNode(node) as ITypeElement;

                    if (item != null)
                    {
                        myTreeStructure.SelectionChanged(item, !myTreeStructure.IsChecked(item));
                    }
                }
            }
		}

        /// <summary>
        /// Raises nothing when no handler is subscribed.
        /// </summary>
        protected virtual void RaiseDialogFinished(DialogResult result)
        {
            if (DialogFinished != null)
                DialogFinished(result);
        }

		private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			base.OnKeyDown(e);
		}

		protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				RaiseDialogFinished( DialogResult.OK );
			else if (e.KeyCode == Keys.Escape)
				RaiseDialogFinished( DialogResult.Cancel );
		}

        /// <summary>
        /// Only nodes that map to a type element get a check box, showing the structure's state;
        /// every other node gets none and reads as unchecked, since both out values must be set on
        /// every path.
        /// </summary>
        private void myTreeControl_OnGetTreeNodeCheckState(DevExpressTreeNode node, out CheckState state, out bool hasCheckBox)
        {
            if (myTreeBuilder != null)
            {
                ITypeElement item = myTreeBuilder.ItemByNode(node) as ITypeElement;
                if (item != null)
                {
                    hasCheckBox = true;
                    state = myTreeStructure.IsChecked(item) ? CheckState.Checked : CheckState.Unchecked;
                    return;
                }
            }
            hasCheckBox = false;
            state = CheckState.Unchecked;
        }

	    #region IConstrainableControl Members
		/// <summary>
		/// Returns a fixed 230 by 450, whatever the constraint.
		/// </summary>
		public Size GetPreferredSize(SizeConstraint constraint)
		{
			return new Size(230, 450);
		}

		public Control Control
		{
			get
			{
				return this;
			}
		}
		#endregion
	}
}
