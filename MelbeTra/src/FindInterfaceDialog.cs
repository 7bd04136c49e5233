/*
 * Interface variant of FindClassDialog that relabels the inheritors box as Implementations and
 * adds an Extending interfaces box. Its private InitializeComponent runs after the base
 * constructor has already built and laid out the class dialog. It therefore only adds that box and
 * moves the groups, the buttons and the form's height down by 16 pixels.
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
	public class FindInterfaceDialog : FindClassDialog
	{
		#region GUI elements and constructors

		private System.Windows.Forms.CheckBox checkBoxExtendingInterfaces;

		internal override Psi.Search.SearchPattern Pattern
		{
			get {
				// Adds EXTENDING_INTERFACES to the class dialog's flags, so this box combines
				// freely with the other three.
				Psi.Search.SearchPattern pattern = base.Pattern;
				if (checkBoxExtendingInterfaces.Checked) pattern |= Psi.Search.SearchPattern.EXTENDING_INTERFACES;
				return pattern;
			}
		}

		public FindInterfaceDialog( Psi.IDeclaredElement declaredElement ) : base( declaredElement )
		{
			InitializeComponent();
      // Recorded again because this InitializeComponent changed ClientSize after the base
      // constructor stored it.
      this.defaultClientWidth = ClientSize.Width;
      
			AdjustSize();
		}

		public FindInterfaceDialog()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FindInterfaceDialog));
			this.checkBoxExtendingInterfaces = new System.Windows.Forms.CheckBox();
			this.groupBoxFind.SuspendLayout();
			// 
			// checkBoxFindUsages
			// 
			this.checkBoxFindUsages.Name = "checkBoxFindUsages";
			// 
			// checkBoxFindMemberUsages
			// 
			this.checkBoxFindMemberUsages.Name = "checkBoxFindMemberUsages";
			// 
			// checkBoxFindInheritors
			// 
			this.checkBoxFindInheritors.Name = "checkBoxFindInheritors";
			this.checkBoxFindInheritors.Text = "&Implementations";
			// 
			// groupBoxFind
			// 
			this.groupBoxFind.Controls.Add(this.checkBoxExtendingInterfaces);
			this.groupBoxFind.Name = "groupBoxFind";
			this.groupBoxFind.Size = new System.Drawing.Size(181, 128);
			this.groupBoxFind.Controls.SetChildIndex(this.checkBoxFindUsages, 0);
			this.groupBoxFind.Controls.SetChildIndex(this.checkBoxFindMemberUsages, 0);
			this.groupBoxFind.Controls.SetChildIndex(this.checkBoxExtendingInterfaces, 0);
			this.groupBoxFind.Controls.SetChildIndex(this.checkBoxFindInheritors, 0);
			// 
			// comboBoxSearchScope
			// 
			this.comboBoxSearchScope.Name = "comboBoxSearchScope";
			this.comboBoxSearchScope.TabStop = true;
			// 
			// labelScope
			// 
			this.labelScope.Name = "labelScope";
			// 
			// groupBoxOptions
			// 
			this.groupBoxOptions.Location = new System.Drawing.Point(197, 40);
			this.groupBoxOptions.Name = "groupBoxOptions";
			this.groupBoxOptions.Size = new System.Drawing.Size(181, 128);
			// 
			// buttonFind
			// 
			this.buttonFind.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.buttonFind.Location = new System.Drawing.Point(200, 176);
			this.buttonFind.Name = "buttonFind";
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.buttonCancel.Location = new System.Drawing.Point(288, 176);
			this.buttonCancel.Name = "buttonCancel";
			// 
			// labelDeclarationName
			// 
			this.labelDeclarationName.Name = "labelDeclarationName";
			// 
			// checkBoxExtendingInterfaces
			// 
			this.checkBoxExtendingInterfaces.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBoxExtendingInterfaces.Location = new System.Drawing.Point(8, 96);
			this.checkBoxExtendingInterfaces.Name = "checkBoxExtendingInterfaces";
			this.checkBoxExtendingInterfaces.Size = new System.Drawing.Size(144, 24);
			this.checkBoxExtendingInterfaces.TabIndex = 3;
			this.checkBoxExtendingInterfaces.Text = "&Extending interfaces";
			this.checkBoxExtendingInterfaces.CheckedChanged += new System.EventHandler(this.checkBoxExtendingInterfaces_CheckedChanged);
			// 
			// FindInterfaceDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(386, 208);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FindInterfaceDialog";
			this.groupBoxFind.ResumeLayout(false);
		}
		#endregion

		#region State and enforcement of consistency

		protected override void UpdateState()
		{
			// Counts the fourth box too, so Extending interfaces alone is enough to enable Find.
			buttonFind.Enabled = checkBoxFindUsages.Checked || checkBoxFindInheritors.Checked ||
				checkBoxFindMemberUsages.Checked || checkBoxExtendingInterfaces.Checked;
		}
		#endregion

		#region Layout control
		private void checkBoxExtendingInterfaces_CheckedChanged(object sender, System.EventArgs e)
		{ UpdateState(); }
		#endregion
	}
}
