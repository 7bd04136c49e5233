/*
 * Find-usages dialog for types that turns three check boxes into SearchPattern flags, on top of
 * FindMemberDialog's scope and library options. Each class in the chain runs its own private
 * InitializeComponent, base first, so this one only adds the Find group and moves inherited
 * controls. Check box changes call UpdateState, and resizes of the form or the options group rerun
 * OnSizeChanged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.VisualStudio.OLE.Interop;
using Psi = JetBrains.MelbeTra.Psi;
using Services = JetBrains.MelbeTra.Services;
using Editor = JetBrains.MelbeTra.Editor;
using Shell = JetBrains.MelbeTra.Shell;

namespace MelbeTra
{
	public class FindClassDialog : FindMemberDialog
	{
		protected System.Windows.Forms.CheckBox checkBoxFindUsages;
		protected System.Windows.Forms.CheckBox checkBoxFindMemberUsages;
		protected System.Windows.Forms.CheckBox checkBoxFindInheritors;
		protected System.Windows.Forms.GroupBox groupBoxFind;

		internal override Psi.Search.SearchPattern Pattern
		{
			get {
				// Starts with no flags, so clearing every box gives 0; with Usages and Derived
				// classes checked it gives REFERENCES | INHERITORS.
				Psi.Search.SearchPattern pattern = 0;
				if (checkBoxFindInheritors.Checked) pattern |= Psi.Search.SearchPattern.INHERITORS;
				if (checkBoxFindUsages.Checked) pattern |= Psi.Search.SearchPattern.REFERENCES;
				if (checkBoxFindMemberUsages.Checked) pattern |= Psi.Search.SearchPattern.MEMBERS;
				return pattern;
			}
		}

		protected override bool IsInheritorsSearchInLibrariesEnabled
		{
			// Library search for inheritors is offered only when the element itself is compiled.
			get { return myDeclaredElement is Psi.ICompiledElement; }
		}

		protected override bool IsUsagesSearchInLibrariesEnabled
		{
			get { return myDeclaredElement is Psi.ICompiledElement; }
		}

		#region GUI elements and constructors
		public FindClassDialog( Psi.IDeclaredElement declaredElement ) : base( declaredElement )
		{
			InitializeComponent();
      this.defaultClientWidth = ClientSize.Width;

			// Only classes and interfaces keep the inheritors box visible.
			ShowInheritors = declaredElement is Psi.IClass || declaredElement is Psi.IInterface;
		  // Subscribed after InitializeComponent, so later size changes of the inherited options
		  // group also rerun the two-column layout.
		  this.groupBoxOptions.SizeChanged += new EventHandler(groupBoxOptions_SizeChanged);
		  AdjustSize();
		}

		public FindClassDialog()
		{
			InitializeComponent();
		}

		public bool ShowInheritors
		{
			set {
				checkBoxFindInheritors.Visible = value;
				// Hiding the box does not clear Checked, which Pattern and UpdateState still read,
				// so the hidden case also goes through EnforceState.
				if (!value) EnforceState(checkBoxFindInheritors, false);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FindClassDialog));
			this.groupBoxFind = new System.Windows.Forms.GroupBox();
			this.checkBoxFindInheritors = new System.Windows.Forms.CheckBox();
			this.checkBoxFindMemberUsages = new System.Windows.Forms.CheckBox();
			this.checkBoxFindUsages = new System.Windows.Forms.CheckBox();
			this.groupBoxFind.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBoxSearchScope
			// 
			this.comboBoxSearchScope.Name = "comboBoxSearchScope";
			// 
			// labelScope
			// 
			this.labelScope.Name = "labelScope";
			// 
			// groupBoxOptions
			// 
			this.groupBoxOptions.Location = new System.Drawing.Point(192, 40);
			this.groupBoxOptions.Name = "groupBoxOptions";
			this.groupBoxOptions.Size = new System.Drawing.Size(176, 112);
			// 
			// buttonFind
			// 
			this.buttonFind.Location = new System.Drawing.Point(200, 160);
			this.buttonFind.Name = "buttonFind";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(288, 160);
			this.buttonCancel.Name = "buttonCancel";
			// 
			// labelDeclarationName
			// 
			this.labelDeclarationName.Name = "labelDeclarationName";
			// 
			// groupBoxFind
			// 
			this.groupBoxFind.Controls.Add(this.checkBoxFindInheritors);
			this.groupBoxFind.Controls.Add(this.checkBoxFindMemberUsages);
			this.groupBoxFind.Controls.Add(this.checkBoxFindUsages);
			this.groupBoxFind.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxFind.Location = new System.Drawing.Point(8, 40);
			this.groupBoxFind.Name = "groupBoxFind";
			this.groupBoxFind.Size = new System.Drawing.Size(176, 112);
			this.groupBoxFind.TabIndex = 3;
			this.groupBoxFind.TabStop = false;
			this.groupBoxFind.Text = "Find";
			// 
			// checkBoxFindInheritors
			// 
			this.checkBoxFindInheritors.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxFindInheritors.Location = new System.Drawing.Point(8, 72);
			this.checkBoxFindInheritors.Name = "checkBoxFindInheritors";
			this.checkBoxFindInheritors.Size = new System.Drawing.Size(144, 24);
			this.checkBoxFindInheritors.TabIndex = 2;
			this.checkBoxFindInheritors.TabStop = false;
			this.checkBoxFindInheritors.Text = "&Derived classes";
			this.checkBoxFindInheritors.CheckedChanged += new System.EventHandler(this.checkBoxFindInheritors_CheckedChanged);
			// 
			// checkBoxFindMemberUsages
			// 
			this.checkBoxFindMemberUsages.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxFindMemberUsages.Location = new System.Drawing.Point(8, 48);
			this.checkBoxFindMemberUsages.Name = "checkBoxFindMemberUsages";
			this.checkBoxFindMemberUsages.Size = new System.Drawing.Size(144, 24);
			this.checkBoxFindMemberUsages.TabIndex = 1;
			this.checkBoxFindMemberUsages.TabStop = false;
			this.checkBoxFindMemberUsages.Text = "Usages of &members";
			this.checkBoxFindMemberUsages.CheckedChanged += new System.EventHandler(this.checkBoxFindMemberUsages_CheckedChanged);
			// 
			// checkBoxFindUsages
			// 
			this.checkBoxFindUsages.Checked = true;
			this.checkBoxFindUsages.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxFindUsages.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxFindUsages.Location = new System.Drawing.Point(8, 24);
			this.checkBoxFindUsages.Name = "checkBoxFindUsages";
			this.checkBoxFindUsages.Size = new System.Drawing.Size(144, 24);
			this.checkBoxFindUsages.TabIndex = 0;
			this.checkBoxFindUsages.TabStop = false;
			this.checkBoxFindUsages.Text = "&Usages";
			this.checkBoxFindUsages.CheckedChanged += new System.EventHandler(this.checkBoxFindUsages_CheckedChanged);
			// 
			// FindClassDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(378, 192);
			this.Controls.Add(this.groupBoxFind);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FindClassDialog";
			this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
			this.Controls.SetChildIndex(this.groupBoxOptions, 0);
			this.Controls.SetChildIndex(this.labelDeclarationName, 0);
			this.Controls.SetChildIndex(this.groupBoxFind, 0);
			this.Controls.SetChildIndex(this.buttonFind, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.groupBoxFind.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region State and enforcement of consistency

		protected virtual void UpdateState()
		{
			// Usages of members alone never enables the library box; that needs a checked box
			// whose search type allows libraries for this element.
			checkBoxSearchLibraries.Enabled = (checkBoxFindUsages.Checked && IsUsagesSearchInLibrariesEnabled) ||
				(checkBoxFindInheritors.Checked && IsInheritorsSearchInLibrariesEnabled);

			// With every box cleared Pattern would be 0, so Find stays disabled.
			buttonFind.Enabled = checkBoxFindInheritors.Checked || checkBoxFindMemberUsages.Checked || checkBoxFindUsages.Checked;
		}
		#endregion

		#region Layout control

		private void OnSizeChanged(object sender, EventArgs e)
		{
			this.SuspendLayout();
			// Splits the width into two equal columns with 8-pixel margins and gap: at the
			// designer width of 378, each group is 177 wide, and Options starts at 193 and ends at
			// 370.
			int groupBoxWidth = (this.ClientSize.Width-24)/2;
			groupBoxOptions.ClientSize = groupBoxFind.ClientSize = 
				new Size(groupBoxWidth, groupBoxFind.ClientSize.Height);
			groupBoxOptions.Left = this.ClientSize.Width/2+4;
			this.ResumeLayout();
		}

		private void checkBoxFindUsages_CheckedChanged(object sender, System.EventArgs e)
		{ UpdateState(); }

		private void checkBoxFindMemberUsages_CheckedChanged(object sender, System.EventArgs e)
		{ UpdateState(); }

		private void checkBoxFindInheritors_CheckedChanged(object sender, System.EventArgs e)
		{ UpdateState(); }

		private void groupBoxOptions_SizeChanged(object sender, EventArgs e)
		{
		  this.OnSizeChanged(sender, e);
		}

		#endregion
	}
}
