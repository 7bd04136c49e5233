/*
 * Shows the product's current licence in a fixed dialog and lets the user enter a new one. The
 * constructor builds the controls and keeps the info box's designer text as a template. It then
 * fills the box from stored settings. The Enter License button opens a second dialog, saves what
 * was entered and refills the box through the same ReadLicenseData call. ReadLicenseData depends
 * on the template captured in the constructor, so it must not run before InitializeComponent and
 * that capture.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JetBrains.License;
using JetBrains.MelbeTra.UI;

namespace JetBrains.MelbeTra.Shell.License
{
	public class LicenseInfoForm : System.Windows.Forms.Form
	{
		private readonly ApplicationDescriptor myApplicationDescriptor;

		private System.Windows.Forms.Label myLabelCurrentLicense;
		private System.Windows.Forms.TextBox myTextBoxLicenseInfo;
		private System.Windows.Forms.Button myButtonEnterLicense;
		private System.Windows.Forms.Button myButtonClose;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Always keeps the placeholders; writing a formatted string here would leave nothing to
		/// fill on later refreshes.
		/// </summary>
		private string myTextBoxLicenseInfoText;

		public LicenseInfoForm(ApplicationDescriptor applicationDescriptor)
		{
			myApplicationDescriptor = applicationDescriptor;

			InitializeComponent();
			Icon = myApplicationDescriptor.ProductIcon;
			// The designer text is kept as a format template with {0} user, {1} key and {2}
			// expiry, so the box can be refilled each time the licence changes.
			myTextBoxLicenseInfoText = myTextBoxLicenseInfo.Text;
			ReadLicenseData();

			// Replaces the designer's "<Product>" caption with the real product name.
			Text = myApplicationDescriptor.ProductName;
		}

		/// <summary>
		/// Falls back to the evaluation licence when none is stored; if neither exists the fields
		/// are shown as blanks.
		/// </summary>
		public void ReadLicenseData()
		{
			LicenseData licenseData = LicenseData.GetLicenseDataFromUserSettings(myApplicationDescriptor.LicensePublicKey);
			if (licenseData == null)
				licenseData = LicenseData.GetEvaluationLicense(myApplicationDescriptor.LicensePublicKey);
			if (licenseData != null)
			{
				// An endless licence shows "never" rather than a date.
				string expDate = licenseData.IsEndless ? "never" : string.Format("{0:dd/MM/yyyy}", licenseData.ExpirationDate);
				// Example: an expiry of 5 March 2030 formats as 05/03/2030, with the slash taken
				// as the culture's date separator.
				myTextBoxLicenseInfo.Text = string.Format(myTextBoxLicenseInfoText, licenseData.UserName, licenseData.LicenseKey, expDate);
			}
			else 
				myTextBoxLicenseInfo.Text = string.Format(myTextBoxLicenseInfoText, " ", " ", " ");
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
			this.myLabelCurrentLicense = new System.Windows.Forms.Label();
			this.myTextBoxLicenseInfo = new System.Windows.Forms.TextBox();
			this.myButtonEnterLicense = new System.Windows.Forms.Button();
			this.myButtonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// myLabelCurrentLicense
			// 
			this.myLabelCurrentLicense.Location = new System.Drawing.Point(8, 16);
			this.myLabelCurrentLicense.Name = "myLabelCurrentLicense";
			this.myLabelCurrentLicense.Size = new System.Drawing.Size(128, 16);
			this.myLabelCurrentLicense.TabIndex = 0;
			this.myLabelCurrentLicense.Text = "Current license:";
			// 
			// myTextBoxLicenseInfo
			// 
			this.myTextBoxLicenseInfo.Location = new System.Drawing.Point(8, 40);
			this.myTextBoxLicenseInfo.Multiline = true;
			this.myTextBoxLicenseInfo.Name = "myTextBoxLicenseInfo";
			this.myTextBoxLicenseInfo.ReadOnly = true;
			this.myTextBoxLicenseInfo.Size = new System.Drawing.Size(368, 88);
			this.myTextBoxLicenseInfo.TabIndex = 1;
			this.myTextBoxLicenseInfo.TabStop = false;
			this.myTextBoxLicenseInfo.Text = "User Name:{0}\r\nLicense Key:{1}\r\nExpiration Date:{2}";
			// 
			// myButtonEnterLicense
			// 
			this.myButtonEnterLicense.Location = new System.Drawing.Point(176, 136);
			this.myButtonEnterLicense.Name = "myButtonEnterLicense";
			this.myButtonEnterLicense.Size = new System.Drawing.Size(96, 32);
			this.myButtonEnterLicense.TabIndex = 2;
			this.myButtonEnterLicense.Text = "Enter License";
			this.myButtonEnterLicense.Click += new System.EventHandler(this.myButtonEnterLicense_Click);
			// 
			// myButtonClose
			// 
			this.myButtonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.myButtonClose.Location = new System.Drawing.Point(280, 136);
			this.myButtonClose.Name = "myButtonClose";
			this.myButtonClose.Size = new System.Drawing.Size(96, 32);
			this.myButtonClose.TabIndex = 3;
			this.myButtonClose.Text = "Close";
			// 
			// LicenseInfoForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.myButtonClose;
			this.ClientSize = new System.Drawing.Size(384, 179);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.myButtonClose,
																		  this.myButtonEnterLicense,
																		  this.myTextBoxLicenseInfo,
																		  this.myLabelCurrentLicense});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "LicenseInfoForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "<Product>";
			this.ResumeLayout(false);

		}
		#endregion

		private void myButtonEnterLicense_Click(object sender, System.EventArgs e)
		{
			// The using block disposes the entry dialog once it closes, whether it was accepted or
			// cancelled.
			using (EnterLicenseForm form = new EnterLicenseForm(myApplicationDescriptor.ProductName,
																"Buy " + myApplicationDescriptor.ProductName,
																myApplicationDescriptor.BuyURL))
			{
				form.SetPublicKey(myApplicationDescriptor.LicensePublicKey);
				form.Icon = myApplicationDescriptor.ProductIcon;

				// Only OK stores anything; cancelling leaves the saved licence and the box
				// unchanged.
				if (WindowUtil.ShowDialog(form) == DialogResult.OK)
				{
					LicenseData licenseData =
						new LicenseData(myApplicationDescriptor.LicensePublicKey, form.LicenseString, form.UserName, String.Empty);
					// The box is refilled from settings, not from the form's fields, so it shows
					// exactly what was stored.
					licenseData.SaveToUserSettings();
					ReadLicenseData();
				}
			}
		}
	}
}
