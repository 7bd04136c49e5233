/*
 * A license dialog lets the user choose free evaluation, a user name with a license key, or a
 * license server, and keeps OK enabled only while the chosen mode has usable input. The
 * constructors fill the controls from an ILicenseInformation and an ApplicationDescriptor. Radio
 * and check-box events go through the LicenseMode setter or UpdateControls, which recompute the
 * checked and enabled states. Edits to the name or key go through CheckLicense, which builds
 * license data from the descriptor's license support and shows the expiry. Callers read the
 * outcome back through UserName, LicenseString, CustomServerUrl, UseCustomServerUrl and
 * LicenseMode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell.License
{
  public class LicenseInformationForm : Form
  {
    /// <summary>
    /// The set of characters that RemoveNonBase64Chars keeps in a typed or pasted key; any other
    /// character, such as a space or line break, is dropped.
    /// </summary>
    private static readonly string base64charset = "QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm1234567890+/=";
    private System.Windows.Forms.Button myCancelButton;
    private System.Windows.Forms.Button myOkButton;
    private System.Windows.Forms.Button myPurchaseButton;
    private System.Windows.Forms.TextBox myUserNameEdit;
    private System.Windows.Forms.TextBox myLicenseKeyEdit;
    private System.Windows.Forms.TextBox myCustomUrlEdit;
    private System.Windows.Forms.RadioButton myUserLicenseRadio;
    private System.Windows.Forms.RadioButton myLicenseServerRadio;
    private System.Windows.Forms.RadioButton myEvaluationRadio;
    private System.Windows.Forms.CheckBox myUseCustomUrlCheck;
    private System.Windows.Forms.Label myDetailsLabel;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label myReasonLabel;
    private System.Windows.Forms.Label myEvaluationDetailsLabel;
    private System.ComponentModel.Container components = null;

    private LicenseMode myLicenseMode;

    private ApplicationDescriptor myDescriptor = null;

    public LicenseInformationForm()
    {
      InitializeComponent();
      // Each radio handler acts only when its radio becomes checked, so the event from the radio
      // being unchecked in the same switch does not overwrite the mode.
      myEvaluationRadio.CheckedChanged += delegate
        {
          if ( myEvaluationRadio.Checked )
            LicenseMode = LicenseMode.EVALUATION;
        };
      myUserLicenseRadio.CheckedChanged += delegate
        {
          if ( myUserLicenseRadio.Checked )
            LicenseMode = LicenseMode.USER_LICENSE;
        };
      myLicenseServerRadio.CheckedChanged += delegate
        {
          if ( myLicenseServerRadio.Checked )
            LicenseMode = LicenseMode.LICENSE_SERVER;
        };
      myPurchaseButton.Click += delegate
        {
          // Turns TopMost off, which the constructor may have set, so windows opened by Buy can
          // come in front of this dialog.
          TopMost = false;
          UIApplicationShell.Instance.Buy();
        };
      myUseCustomUrlCheck.CheckedChanged += delegate { UpdateControls(); };
      myCustomUrlEdit.TextChanged += delegate { UpdateControls(); };
    }

    public LicenseInformationForm( ApplicationDescriptor descriptor , string reason , ILicenseInformation info )
      : this( descriptor , reason , info , info.IsEvaluationAvailable )
    {
    }

    /// <summary>
    /// evaluationEnabled offers the evaluation even when the mode chosen since rules it out.
    /// </summary>
    public LicenseInformationForm( ApplicationDescriptor descriptor , string reason , ILicenseInformation info , bool evaluationEnabled ) : this()
    {
      Descriptor = descriptor;
      myReasonLabel.Text = reason;
      // Must be set before LicenseMode is assigned, because UpdateControls reads this Enabled flag
      // to move a disabled evaluation choice over to the user license.
      myEvaluationRadio.Enabled = evaluationEnabled;
      LicenseMode = info.LicenseMode;
      if ( myEvaluationRadio.Enabled )
      {
        myEvaluationDetailsLabel.Text = info.GetEvaluationLicenseInfo();
      } else
      {
        myEvaluationDetailsLabel.Visible = false;
        myEvaluationRadio.Text += " not available";
      }
      LicenseData userLicense = info.UserLicense;
      if ( userLicense != null )
      {
        SetUserLicenseInfo( userLicense.UserName , userLicense.LicenseKey );
      }
      SetLicenseServerInfo( info.UseCustomLicenseServerUrl , info.CustomLicenseServerUrl );

      if ( descriptor.ShowLicenseWindowsInTaskbar )
      {
        ShowInTaskbar = true;
        TopMost = true;
      }
      // Runs after the saved name, key and server settings are loaded so the OK button matches
      // them.
      UpdateControls();
    }

    /// <summary>
    /// The form offers no choice of edition: the product's default one.
    /// </summary>
    public src.ApplicationDescriptor.ProductEdition Edition
    {
      get { return new src.ApplicationDescriptor.ProductEdition(); }
    }

    public string CustomServerUrl
    {
      get { return myCustomUrlEdit.Text; }
    }

    public LicenseMode LicenseMode
    {
      set
      {
            myLicenseMode = value;
            // NONE is mapped to EVALUATION, so a caller setting NONE reads back EVALUATION.
            if (myLicenseMode == LicenseMode.NONE)
                myLicenseMode = LicenseMode.EVALUATION;
        UpdateControls();
      }
      get { return myLicenseMode; }
    }

    /// <summary>
    /// Setting Checked below fires the radio handlers again, but they re-enter the LicenseMode
    /// setter only for a radio that turns checked, so the recursion stops.
    /// </summary>
    private void UpdateControls()
    {
      myEvaluationRadio.Checked = myLicenseMode == LicenseMode.EVALUATION;
      myUserLicenseRadio.Checked = myLicenseMode == LicenseMode.USER_LICENSE;
      myLicenseServerRadio.Checked = myLicenseMode == LicenseMode.LICENSE_SERVER;

      // Example: info.LicenseMode is NONE, which becomes EVALUATION, but evaluation is disabled;
      // checking the user radio fires its handler, which sets USER_LICENSE and reruns this method.
      if ( myEvaluationRadio.Checked && !myEvaluationRadio.Enabled )
      {
        myUserLicenseRadio.Checked = true;
      }

      myUserNameEdit.Enabled = myUserLicenseRadio.Checked;
      myLicenseKeyEdit.Enabled = myUserLicenseRadio.Checked;
      myUseCustomUrlCheck.Enabled = myLicenseServerRadio.Checked;
      // The URL box is editable only in server mode with the check box ticked.
      myCustomUrlEdit.Enabled = myUseCustomUrlCheck.Enabled && myUseCustomUrlCheck.Checked;

      switch ( myLicenseMode )
      {
        case LicenseMode.EVALUATION :
          myOkButton.Enabled = true;
          break;
        case LicenseMode.USER_LICENSE :
          myOkButton.Enabled = CheckLicense();
          break;
        case LicenseMode.LICENSE_SERVER :
          // OK stays off only when a custom URL is requested but the box is empty; an unticked box
          // always allows OK in server mode.
          myOkButton.Enabled = !myUseCustomUrlCheck.Checked || myCustomUrlEdit.Text != string.Empty;
          break;
      }
    }

    public ApplicationDescriptor Descriptor
    {
      set
      {
        myDescriptor = value;
        Logger.Assert( myDescriptor != null , "myDescriptor != null" );

        // Text starts as the format string "{0} License Information". Once formatted it has no
        // placeholder, so setting Descriptor a second time keeps the first product name.
        Text = string.Format( Text , myDescriptor.ProductName );
        Icon = myDescriptor.ProductIcon;
      }
    }

    private void SetUserLicenseInfo( string userName , string licenseKey )
    {
      myUserNameEdit.Text = userName;
      myLicenseKeyEdit.Text = licenseKey;
      // The result is ignored here; the constructor's later UpdateControls call decides OK for the
      // current mode.
      CheckLicense();
    }

    private void SetLicenseServerInfo( bool useCustomUrl , string customUrl )
    {
      myUseCustomUrlCheck.Checked = useCustomUrl;
      myCustomUrlEdit.Text = customUrl;
    }

    protected override void Dispose( bool disposing )
    {
      if ( disposing && components != null )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.myUserNameEdit = new System.Windows.Forms.TextBox();
      this.myCancelButton = new System.Windows.Forms.Button();
      this.myOkButton = new System.Windows.Forms.Button();
      this.myLicenseKeyEdit = new System.Windows.Forms.TextBox();
      this.myUserLicenseRadio = new System.Windows.Forms.RadioButton();
      this.myLicenseServerRadio = new System.Windows.Forms.RadioButton();
      this.myEvaluationRadio = new System.Windows.Forms.RadioButton();
      this.myUseCustomUrlCheck = new System.Windows.Forms.CheckBox();
      this.myCustomUrlEdit = new System.Windows.Forms.TextBox();
      this.myReasonLabel = new System.Windows.Forms.Label();
      this.myPurchaseButton = new System.Windows.Forms.Button();
      this.myDetailsLabel = new System.Windows.Forms.Label();
      this.myEvaluationDetailsLabel = new System.Windows.Forms.Label();
      this.SuspendLayout();
      //
      // label1
      //
      this.label1.FlatStyle = FlatStyle.System;
      this.label1.Location = new System.Drawing.Point(31, 94);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(64, 20);
      this.label1.TabIndex = 0;
      this.label1.Text = "User Name:";
      this.label1.TextAlign = ContentAlignment.MiddleLeft;
      //
      // label2
      //
      this.label2.FlatStyle = FlatStyle.System;
      this.label2.Location = new System.Drawing.Point(31, 119);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(64, 20);
      this.label2.TabIndex = 1;
      this.label2.Text = "License Key:";
      this.label2.TextAlign = ContentAlignment.MiddleLeft;
      //
      // myUserNameEdit
      //
      this.myUserNameEdit.Anchor = ( (AnchorStyles)( ( AnchorStyles.Top | AnchorStyles.Left ) | AnchorStyles.Right ) );
      this.myUserNameEdit.Location = new System.Drawing.Point(101, 93);
      this.myUserNameEdit.Name = "myUserNameEdit";
      this.myUserNameEdit.Size = new System.Drawing.Size(499, 21);
      this.myUserNameEdit.TabIndex = 3;
      this.myUserNameEdit.TextChanged += new System.EventHandler(this._userName_TextChanged);
      //
      // myCancelButton
      //
      this.myCancelButton.Anchor = ( AnchorStyles.Bottom | AnchorStyles.Right );
      this.myCancelButton.DialogResult = DialogResult.Cancel;
      this.myCancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.myCancelButton.Location = new System.Drawing.Point(526, 203);
      this.myCancelButton.Name = "myCancelButton";
      this.myCancelButton.Size = new System.Drawing.Size(75, 24);
      this.myCancelButton.TabIndex = 9;
      this.myCancelButton.Text = "Cancel";
      //
      // myOkButton
      //
      this.myOkButton.Anchor = ( AnchorStyles.Bottom | AnchorStyles.Right );
      this.myOkButton.DialogResult = DialogResult.OK;
      this.myOkButton.Enabled = false;
      this.myOkButton.FlatStyle = FlatStyle.System;
      this.myOkButton.Location = new System.Drawing.Point(445, 203);
      this.myOkButton.Name = "myOkButton";
      this.myOkButton.Size = new System.Drawing.Size(75, 24);
      this.myOkButton.TabIndex = 8;
      this.myOkButton.Text = "OK";
      //
      // myLicenseKeyEdit
      //
      this.myLicenseKeyEdit.Anchor = ( (AnchorStyles)( ( AnchorStyles.Top | AnchorStyles.Left ) | AnchorStyles.Right ) );
      this.myLicenseKeyEdit.Location = new System.Drawing.Point(101, 120);
      this.myLicenseKeyEdit.Name = "myLicenseKeyEdit";
      this.myLicenseKeyEdit.Size = new System.Drawing.Size(499, 21);
      this.myLicenseKeyEdit.TabIndex = 4;
      this.myLicenseKeyEdit.TextChanged += new System.EventHandler(this._userName_TextChanged);
      //
      // myUserLicenseRadio
      //
      this.myUserLicenseRadio.Location = new System.Drawing.Point(13, 70);
      this.myUserLicenseRadio.Name = "myUserLicenseRadio";
      this.myUserLicenseRadio.Size = new System.Drawing.Size(272, 17);
      this.myUserLicenseRadio.TabIndex = 1;
      this.myUserLicenseRadio.TabStop = true;
      this.myUserLicenseRadio.Text = "&Enter user name and corresponding license key";
      //
      // myLicenseServerRadio
      //
      this.myLicenseServerRadio.Location = new System.Drawing.Point(12, 147);
      this.myLicenseServerRadio.Name = "myLicenseServerRadio";
      this.myLicenseServerRadio.Size = new System.Drawing.Size(204, 17);
      this.myLicenseServerRadio.TabIndex = 2;
      this.myLicenseServerRadio.TabStop = true;
      this.myLicenseServerRadio.Text = "Obtain from &License server";
      //
      // myEvaluationRadio
      //
      this.myEvaluationRadio.Location = new System.Drawing.Point(13, 47);
      this.myEvaluationRadio.Name = "myEvaluationRadio";
      this.myEvaluationRadio.Size = new System.Drawing.Size(200, 17);
      this.myEvaluationRadio.TabIndex = 0;
      this.myEvaluationRadio.TabStop = true;
      this.myEvaluationRadio.Text = "&Free evaluation";
      //
      // myUseCustomUrlCheck
      //
      this.myUseCustomUrlCheck.Location = new System.Drawing.Point(34, 174);
      this.myUseCustomUrlCheck.Name = "myUseCustomUrlCheck";
      this.myUseCustomUrlCheck.Size = new System.Drawing.Size(141, 17);
      this.myUseCustomUrlCheck.TabIndex = 5;
      this.myUseCustomUrlCheck.Text = "&Use TCP/IP Connection:";
      //
      // myCustomUrlEdit
      //
      this.myCustomUrlEdit.Anchor = ( (AnchorStyles)( ( AnchorStyles.Top | AnchorStyles.Left ) | AnchorStyles.Right ) );
      this.myCustomUrlEdit.Location = new System.Drawing.Point(177, 170);
      this.myCustomUrlEdit.Name = "myCustomUrlEdit";
      this.myCustomUrlEdit.Size = new System.Drawing.Size(423, 21);
      this.myCustomUrlEdit.TabIndex = 6;
      //
      // myReasonLabel
      //
      this.myReasonLabel.Location = new System.Drawing.Point(10, 9);
      this.myReasonLabel.Name = "myReasonLabel";
      this.myReasonLabel.Size = new System.Drawing.Size(424, 35);
      this.myReasonLabel.TabIndex = 23;
      this.myReasonLabel.Text = "Reason of show \nSecond line";
      //
      // myPurchaseButton
      //
      this.myPurchaseButton.Anchor = ( AnchorStyles.Bottom | AnchorStyles.Right );
      this.myPurchaseButton.FlatStyle = FlatStyle.System;
      this.myPurchaseButton.Location = new System.Drawing.Point(364, 203);
      this.myPurchaseButton.Name = "myPurchaseButton";
      this.myPurchaseButton.Size = new System.Drawing.Size(75, 23);
      this.myPurchaseButton.TabIndex = 7;
      this.myPurchaseButton.Text = "&Purchase";
      //
      // myDetailsLabel
      //
      this.myDetailsLabel.Anchor = ( (AnchorStyles)( ( AnchorStyles.Top | AnchorStyles.Left ) | AnchorStyles.Right ) );
      this.myDetailsLabel.Location = new System.Drawing.Point(291, 72);
      this.myDetailsLabel.Name = "myDetailsLabel";
      this.myDetailsLabel.Size = new System.Drawing.Size(309, 13);
      this.myDetailsLabel.TabIndex = 25;
      this.myDetailsLabel.TextAlign = ContentAlignment.MiddleRight;
      //
      // myEvaluationDetailsLabel
      //
      this.myEvaluationDetailsLabel.Anchor = ( (AnchorStyles)( ( AnchorStyles.Top | AnchorStyles.Left ) | AnchorStyles.Right ) );
      this.myEvaluationDetailsLabel.Location = new System.Drawing.Point(323, 51);
      this.myEvaluationDetailsLabel.Name = "myEvaluationDetailsLabel";
      this.myEvaluationDetailsLabel.Size = new System.Drawing.Size(277, 13);
      this.myEvaluationDetailsLabel.TabIndex = 26;
      this.myEvaluationDetailsLabel.Text = "5 days left";
      this.myEvaluationDetailsLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      //
      // LicenseInformationForm
      //
      this.AcceptButton = this.myOkButton;
      this.CancelButton = this.myCancelButton;
      this.ClientSize = new System.Drawing.Size(612, 238);
      this.Controls.Add(this.myEvaluationDetailsLabel);
      this.Controls.Add(this.myDetailsLabel);
      this.Controls.Add(this.myPurchaseButton);
      this.Controls.Add(this.myReasonLabel);
      this.Controls.Add(this.myCustomUrlEdit);
      this.Controls.Add(this.myUseCustomUrlCheck);
      this.Controls.Add(this.myEvaluationRadio);
      this.Controls.Add(this.myLicenseServerRadio);
      this.Controls.Add(this.myUserLicenseRadio);
      this.Controls.Add(this.myLicenseKeyEdit);
      this.Controls.Add(this.myUserNameEdit);
      this.Controls.Add(this.myOkButton);
      this.Controls.Add(this.myCancelButton);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((System.Byte)(204)));
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "LicenseInformationForm";
      this.ShowInTaskbar = false;
      this.StartPosition = FormStartPosition.CenterParent;
      this.Text = "{0} License Information";
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

    /// <summary>
    /// Shared by both the user name and license key edits.
    /// </summary>
    private void _userName_TextChanged(object sender, System.EventArgs e)
    {
      CheckLicense();
    }

    /// <summary>
    /// Removes unlisted characters in place and advances only past kept ones, so runs of bad
    /// characters are all removed; for example "AB CD" becomes "ABCD".
    /// </summary>
    private string RemoveNonBase64Chars( string licstr )
    {
      var pos = 0;
      while( pos < licstr.Length )
      {
        if( base64charset.IndexOf( licstr[pos] ) >= 0 )
          pos++;
        else
          licstr = licstr.Remove( pos , 1 );
      }
      return licstr;
    }

    public string UserName
    {
      get { return myUserNameEdit.Text.Trim(); }
    }

    public string LicenseString
    {
      get { return RemoveNonBase64Chars( myLicenseKeyEdit.Text ); }
    }

    public bool UseCustomServerUrl
    {
      get { return myUseCustomUrlCheck.Checked; }
    }

    /// <summary>
    /// Turns OK off first and on again only when a key is valid, regardless of mode. Empty fields
    /// clear the details and fail. The cleaned key must be exactly 32 characters and must not check
    /// as LICENSE_INVALID; otherwise the key is reported as invalid.
    /// </summary>
    private bool CheckLicense()
    {
      myOkButton.Enabled = false;
      if ( myUserNameEdit.Text.Length == 0 || myLicenseKeyEdit.Text.Length == 0 )
      {
        myDetailsLabel.Text = "";
        return false;
      }
      String key = LicenseString;
      if ( key.Length == 32 )
      {
        LicenseData licenseData = myDescriptor.LicenseSupport.CreateLicenseData( key , myUserNameEdit.Text , "" );
        if ( licenseData.Check() != LicenseCheckResult.LICENSE_INVALID )
        {
          DateTime expDate = licenseData.ExpirationDate;
          DateTime now = DateTime.Now;
          // Converts to UTC before taking the date, so the expiry is compared against today's UTC
          // calendar date.
          now = now.ToUniversalTime();

          // Expiry must be strictly after today, so a key expiring today counts as expired. It
          // must also come after the generation date.
          if ( expDate > now.Date && licenseData.ExpirationDate > licenseData.GenerationDate )
          {
            // DateTime.MaxValue is the only value shown as "never".
            myDetailsLabel.Text = @"Expiration date: " + ( licenseData.ExpirationDate == DateTime.MaxValue ? @"never" : licenseData.ExpirationDate.ToLongDateString() );
            myOkButton.Enabled = true;
            return true;
          }
          else
          {
            myDetailsLabel.Text = @"Your license has expired on " + licenseData.ExpirationDate.ToLongDateString();
            return false;
          }
        }
      }
      myDetailsLabel.Text = @"The license key is invalid";
      return false;
    }
  }
}
