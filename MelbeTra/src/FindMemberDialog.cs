/*
 * Base find-usages options shared by the member, class and interface dialogs: a scope list and a
 * Search in libraries box inside an Options group. Subclasses override the two library properties
 * to allow library search. The scope handler enables the library box only for the Solution scope.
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
	public class FindMemberDialog : FindUsagesDialog
	{
		#region GUI elements and constructors

		protected System.Windows.Forms.ComboBox comboBoxSearchScope;
		protected System.Windows.Forms.Label labelScope;
		protected System.Windows.Forms.CheckBox checkBoxSearchLibraries;
		protected System.Windows.Forms.GroupBox groupBoxOptions;

		internal FindUsagesScope Scope
		{
			// The cast ties the order of the list items to FindUsagesScope values, so reordering
			// the items changes the returned scope.
			get {return (FindUsagesScope) comboBoxSearchScope.SelectedIndex;}
		}

		protected virtual bool IsUsagesSearchInLibrariesEnabled
		{
			get { return false; }
		}

		protected virtual bool IsInheritorsSearchInLibrariesEnabled
		{
			get { return false; }
		}

		protected virtual bool IsSearchInLibrariesEnabled
		{
			get { return IsUsagesSearchInLibrariesEnabled || IsInheritorsSearchInLibrariesEnabled; }
		}
		
		internal bool DoSearchInLibraries
		{
			// A box that is checked but disabled counts as no library search.
			get { return checkBoxSearchLibraries.Enabled  &&  checkBoxSearchLibraries.Checked; }
		}

		public FindMemberDialog( Psi.IDeclaredElement declaredElement ) : base( declaredElement )
		{
			InitializeComponent();
      this.defaultClientWidth = ClientSize.Width;
			
			checkBoxSearchLibraries.Enabled = IsSearchInLibrariesEnabled;
			// Selecting index 0 also raises SelectedIndexChanged, which reapplies the library rule
			// for the Solution item.
			comboBoxSearchScope.SelectedIndex = 0;

			Psi.IModifiersOwner modifiersOwner = declaredElement as Psi.IModifiersOwner;
			// Private elements get the whole Options group disabled, which leaves the scope and
			// library settings at their defaults.
			if (modifiersOwner != null && modifiersOwner.GetAccessRights() == Psi.AccessRights.PRIVATE) {
				groupBoxOptions.Enabled = false;
			}

		  AdjustSize();
		}

		public FindMemberDialog()
		{
			InitializeComponent();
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FindMemberDialog));
			this.checkBoxSearchLibraries = new System.Windows.Forms.CheckBox();
			this.comboBoxSearchScope = new System.Windows.Forms.ComboBox();
			this.labelScope = new System.Windows.Forms.Label();
			this.groupBoxOptions = new System.Windows.Forms.GroupBox();
			this.groupBoxOptions.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonFind
			// 
			this.buttonFind.Location = new System.Drawing.Point(128, 160);
			this.buttonFind.Name = "buttonFind";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(216, 160);
			this.buttonCancel.Name = "buttonCancel";
			// 
			// labelDeclarationName
			// 
			this.labelDeclarationName.Name = "labelDeclarationName";
			// 
			// checkBoxSearchLibraries
			// 
			this.checkBoxSearchLibraries.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxSearchLibraries.Location = new System.Drawing.Point(8, 24);
			this.checkBoxSearchLibraries.Name = "checkBoxSearchLibraries";
			this.checkBoxSearchLibraries.Size = new System.Drawing.Size(120, 16);
			this.checkBoxSearchLibraries.TabIndex = 1;
			this.checkBoxSearchLibraries.TabStop = false;
			this.checkBoxSearchLibraries.Text = "Search in &libraries";
			// 
			// comboBoxSearchScope
			// 
			this.comboBoxSearchScope.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxSearchScope.Items.AddRange(new object[] {
																														 "Solution",
																														 "Current file",
																														 "Current project"});
			this.comboBoxSearchScope.Location = new System.Drawing.Point(8, 64);
			this.comboBoxSearchScope.Name = "comboBoxSearchScope";
			this.comboBoxSearchScope.Size = new System.Drawing.Size(104, 21);
			this.comboBoxSearchScope.TabIndex = 2;
			this.comboBoxSearchScope.TabStop = false;
			this.comboBoxSearchScope.SelectedIndexChanged += new System.EventHandler(this.comboBoxSearchScope_SelectedIndexChanged);
			// 
			// labelScope
			// 
			this.labelScope.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelScope.Location = new System.Drawing.Point(8, 48);
			this.labelScope.Name = "labelScope";
			this.labelScope.Size = new System.Drawing.Size(104, 16);
			this.labelScope.TabIndex = 3;
			this.labelScope.Text = "Search scope:";
			// 
			// groupBoxOptions
			// 
			this.groupBoxOptions.Controls.Add(this.labelScope);
			this.groupBoxOptions.Controls.Add(this.comboBoxSearchScope);
			this.groupBoxOptions.Controls.Add(this.checkBoxSearchLibraries);
			this.groupBoxOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBoxOptions.Location = new System.Drawing.Point(8, 40);
			this.groupBoxOptions.Name = "groupBoxOptions";
			this.groupBoxOptions.Size = new System.Drawing.Size(288, 112);
			this.groupBoxOptions.TabIndex = 4;
			this.groupBoxOptions.TabStop = false;
			this.groupBoxOptions.Text = "Options";
			// 
			// FindMemberDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(306, 192);
			this.Controls.Add(this.groupBoxOptions);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FindMemberDialog";
			this.Text = "Find Usages";
			this.Controls.SetChildIndex(this.groupBoxOptions, 0);
			this.Controls.SetChildIndex(this.buttonFind, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.Controls.SetChildIndex(this.labelDeclarationName, 0);
			this.groupBoxOptions.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void comboBoxSearchScope_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Compares the item text, so renaming the Solution item would keep the library box
			// disabled for every scope.
			checkBoxSearchLibraries.Enabled = IsSearchInLibrariesEnabled &&
				comboBoxSearchScope.SelectedItem.Equals("Solution");
		}
	}
}
