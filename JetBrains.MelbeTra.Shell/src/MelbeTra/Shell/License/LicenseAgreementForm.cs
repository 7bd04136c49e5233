/*
 * A modal license agreement dialog that shows RTF agreement text read-only and only lets the user
 * press OK after choosing the accept option. The descriptor constructor first runs the designer
 * setup through this(), and then fills the caption "{0} {1} License Agreement" with the product
 * name and a license type label. OK and Cancel carry DialogResult values, so a caller reads the
 * outcome from ShowDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Shell.License
{
	public class LicenseAgreementForm : Form
	{
    private System.Windows.Forms.RichTextBox myAgreementBox;
    private System.Windows.Forms.Button myOkButton;
    private System.Windows.Forms.Button myCancelButton;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private RadioButton myAccesptRadio;
    private RadioButton myDeclineRadio;

    public LicenseAgreementForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

    public LicenseAgreementForm(ApplicationDescriptor descriptor, LicenseType licenseType, string agreementText): this()
    {
      Icon = descriptor.ProductIcon;
      ShowInTaskbar = descriptor.ShowLicenseWindowsInTaskbar;
      string licenseTypeStr = "";
      // A license type not listed here leaves the label empty, so the caption becomes, for
      // example, "Product  License Agreement" with a double space.
      switch (licenseType)
      {
      case LicenseType.OPENSOURCE:
        licenseTypeStr = "Open Source";
        break;
      case LicenseType.PERSONAL:
        licenseTypeStr = "Personal";
        break;
      case LicenseType.ACADEMIC:
        licenseTypeStr = "Academic";
        break;
      case LicenseType.CLASSROOM:
        licenseTypeStr = "Classroom";
        break;
      }

      // Text still holds the format string set in InitializeComponent, so this works only once and
      // only after this() has run.
      Text = String.Format(Text, descriptor.ProductName, licenseTypeStr);

      myAgreementBox.Rtf = agreementText;

      // OK starts disabled and decline starts checked, so this handler is what enables OK, and
      // only while accept is checked.
      myAccesptRadio.CheckedChanged += delegate 
         { myOkButton.Enabled = myAccesptRadio.Checked; };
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

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
      this.myAgreementBox = new System.Windows.Forms.RichTextBox();
      this.myOkButton = new System.Windows.Forms.Button();
      this.myCancelButton = new System.Windows.Forms.Button();
      this.myAccesptRadio = new System.Windows.Forms.RadioButton();
      this.myDeclineRadio = new System.Windows.Forms.RadioButton();
      this.SuspendLayout();
      // 
      // myAgreementBox
      // 
      this.myAgreementBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
      this.myAgreementBox.Location = new System.Drawing.Point(12, 12);
      this.myAgreementBox.Name = "myAgreementBox";
      this.myAgreementBox.ReadOnly = true;
      this.myAgreementBox.Size = new System.Drawing.Size(582, 435);
      this.myAgreementBox.TabIndex = 0;
      this.myAgreementBox.TabStop = false;
      this.myAgreementBox.Text = "";
      // 
      // myOkButton
      // 
      this.myOkButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      this.myOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.myOkButton.Enabled = false;
      this.myOkButton.Location = new System.Drawing.Point(438, 491);
      this.myOkButton.Name = "myOkButton";
      this.myOkButton.Size = new System.Drawing.Size(75, 23);
      this.myOkButton.TabIndex = 2;
      this.myOkButton.Text = "OK";
      // 
      // myCancelButton
      // 
      this.myCancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.myCancelButton.Location = new System.Drawing.Point(519, 491);
      this.myCancelButton.Name = "myCancelButton";
      this.myCancelButton.Size = new System.Drawing.Size(75, 23);
      this.myCancelButton.TabIndex = 3;
      this.myCancelButton.Text = "Cancel";
      // 
      // myAccesptRadio
      // 
      this.myAccesptRadio.Location = new System.Drawing.Point(12, 453);
      this.myAccesptRadio.Name = "myAccesptRadio";
      this.myAccesptRadio.Size = new System.Drawing.Size(229, 17);
      this.myAccesptRadio.TabIndex = 0;
      this.myAccesptRadio.Text = "I &accept the terms of the license agreement";
      // 
      // myDeclineRadio
      // 
      this.myDeclineRadio.Checked = true;
      this.myDeclineRadio.Location = new System.Drawing.Point(12, 476);
      this.myDeclineRadio.Name = "myDeclineRadio";
      this.myDeclineRadio.Size = new System.Drawing.Size(265, 17);
      this.myDeclineRadio.TabIndex = 1;
      this.myDeclineRadio.TabStop = true;
      this.myDeclineRadio.Text = "I do &not accept the terms of the  license agreement";
      // 
      // LicenseAgreementForm
      // 
      this.AcceptButton = this.myOkButton;
      this.CancelButton = this.myCancelButton;
      this.ClientSize = new System.Drawing.Size(606, 526);
      this.Controls.Add(this.myDeclineRadio);
      this.Controls.Add(this.myAccesptRadio);
      this.Controls.Add(this.myCancelButton);
      this.Controls.Add(this.myOkButton);
      this.Controls.Add(this.myAgreementBox);
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(600, 400);
      this.Name = "LicenseAgreementForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "{0} {1} License Agreement";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
  }
}
