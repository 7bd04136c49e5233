/*
 * A modal dialog asks for the property name to use when a method is converted to a property. The
 * constructor fills the description with the method's qualified name. Every edit to the name box
 * is checked as an identifier: an invalid name shows an error icon and disables OK, and a valid
 * one clears the icon and enables OK. After the dialog closes with OK, the caller reads
 * PropertyName.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using MelbeTra;

using Psi = JetBrains.MelbeTra.Psi;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
	/// <summary>
	/// Summary description for FunctionToPropertyDialog.
	/// </summary>
	public class FunctionToPropertyDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox myPropertyNameTextBox;
		private System.Windows.Forms.Button myCancelButton;
		private System.Windows.Forms.Button myOKButton;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.Label myDescriptionLabel;

		/// <summary>
		/// Returns the box text as it stands. The name is checked only from TextChanged, so the OK
		/// button's state reflects the most recent edit.
		/// </summary>
		public string PropertyName
		{
			get
			{
				return myPropertyNameTextBox.Text;
			}
			set
			{
				// Assigning a different value raises TextChanged, which revalidates the name and
				// updates the OK button.
				myPropertyNameTextBox.Text = value;
			}
		}

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The method is used only to build the description text. No reference to it is kept.
		/// </summary>
		public FunctionToPropertyDialog(Psi.IMethod method)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Icon = Resources.ResourceLoader.GetIcon("MelbeTra.ico");

			if (!DesignMode)
			{
				// The label text holds a "{0}" template that is filled with the method name here,
				// so this can run only once. Being auto-sized, the label resizes and widens the
				// dialog.
				myDescriptionLabel.Text = string.Format(myDescriptionLabel.Text,
					Psi.DeclaredElementPresenter.KIND_QUALIFIED_NAME_PRESENTER.Format(method));
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// When disposing is false, the call comes from the finalizer, so managed components
			// are not touched.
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
			this.label1 = new System.Windows.Forms.Label();
			this.myPropertyNameTextBox = new System.Windows.Forms.TextBox();
			this.myCancelButton = new System.Windows.Forms.Button();
			this.myOKButton = new System.Windows.Forms.Button();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
			this.myDescriptionLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Property &name:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// myPropertyNameTextBox
			// 
			this.myPropertyNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.myPropertyNameTextBox.Location = new System.Drawing.Point(96, 24);
			this.myPropertyNameTextBox.Name = "myPropertyNameTextBox";
			this.myPropertyNameTextBox.Size = new System.Drawing.Size(248, 20);
			this.myPropertyNameTextBox.TabIndex = 1;
			this.myPropertyNameTextBox.Text = "";
			this.myPropertyNameTextBox.TextChanged += new System.EventHandler(this.myPropertyNameTextBox_TextChanged);
			// 
			// myCancelButton
			// 
			this.myCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.myCancelButton.Location = new System.Drawing.Point(296, 58);
			this.myCancelButton.Name = "myCancelButton";
			this.myCancelButton.TabIndex = 2;
			this.myCancelButton.Text = "Cancel";
			// 
			// myOKButton
			// 
			this.myOKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.myOKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.myOKButton.Location = new System.Drawing.Point(216, 58);
			this.myOKButton.Name = "myOKButton";
			this.myOKButton.TabIndex = 3;
			this.myOKButton.Text = "OK";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// myDescriptionLabel
			// 
			this.myDescriptionLabel.AutoSize = true;
			this.myDescriptionLabel.Location = new System.Drawing.Point(8, 8);
			this.myDescriptionLabel.Name = "myDescriptionLabel";
			this.myDescriptionLabel.Size = new System.Drawing.Size(121, 16);
			this.myDescriptionLabel.TabIndex = 4;
			this.myDescriptionLabel.Text = "Convert {0} to property.";
			this.myDescriptionLabel.Resize += new System.EventHandler(this.myDescriptionLabel_Resize);
			// 
			// FunctionToPropertyDialog
			// 
			this.AcceptButton = this.myOKButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.myCancelButton;
			this.ClientSize = new System.Drawing.Size(376, 88);
			this.Controls.Add(this.myDescriptionLabel);
			this.Controls.Add(this.myPropertyNameTextBox);
			this.Controls.Add(this.myOKButton);
			this.Controls.Add(this.myCancelButton);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FunctionToPropertyDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Convert Method to Property";
			this.ResumeLayout(false);

		}
		#endregion

		private void myPropertyNameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// An invalid name puts the resource message beside the box and disables OK until a
			// later edit passes the check.
			if (!Psi.ValidityChecker.IsValidIdentifier(myPropertyNameTextBox.Text))
			{
				errorProvider1.SetError(myPropertyNameTextBox,
					JetBrains.MelbeTra.Resources.ResourcesMessages.GetInvalidPropertyName());
				myOKButton.Enabled = false;
			}
			else
			{
				// Passing null clears the error icon.
				errorProvider1.SetError(myPropertyNameTextBox, null);
				myOKButton.Enabled = true;
			}
		}

		private void myDescriptionLabel_Resize(object sender, System.EventArgs e)
		{
			// The dialog only grows, never narrows. A 400-pixel label gives a client width of at
			// least 410.
			ClientSize = new Size(Math.Max(Width, myDescriptionLabel.Width + 10), ClientSize.Height);
		}
	}
}
