/*
 * Runs a dialog that collects a user name and a license key and enables OK only while the key
 * validates. Edits in the name box, the key box or the small four-character box all call the same
 * validator. The validator strips the key to base64 characters and requires exactly 32 of them. It
 * then builds a LicenseChecker from the public key, the name and the key, and requires a good
 * checksum, an accepted license type and an unexpired date. Callers set the public key and the
 * accepted types before showing the dialog. After OK they read UserName and LicenseString.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;

namespace JetBrains.License
{
  /// <summary>
  /// A dialog box for entering user and license data
  /// </summary>
  public class RegistrationForm : System.Windows.Forms.Form
  {
    #region Form designer data

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    /// <summary>
    /// Name box. Its raw text is tested for emptiness, and the UserName property returns it
    /// trimmed.
    /// </summary>
    private System.Windows.Forms.TextBox _userName;
    private System.Windows.Forms.Label label9;
    /// <summary>
    /// Four-character box whose edits also trigger revalidation; CheckLicense does not read its
    /// text.
    /// </summary>
    private System.Windows.Forms.TextBox _license8;
    private System.Windows.Forms.Button _cancelButton;
    /// <summary>
    /// Created disabled; only a passing CheckLicense enables it.
    /// </summary>
    private System.Windows.Forms.Button _okButton;
    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Raw key text, which may hold separators or spaces; LicenseString strips them.
    /// </summary>
    private System.Windows.Forms.TextBox _edtLicenseKey;
    private System.Windows.Forms.LinkLabel _link;
    #endregion
    /// <summary>
    /// Null hides the link and makes clicking it do nothing.
    /// </summary>
    private string _linkURL;
    /// <summary>
    /// Handed unchanged to LicenseChecker; stays null unless SetPublicKey runs before the user
    /// edits.
    /// </summary>
    private string _publicKey;
    private System.Windows.Forms.TextBox textBox1;
    /// <summary>
    /// Holds the message from the latest validation.
    /// </summary>
    private System.Windows.Forms.Label _detailsLabel;

    /// <summary>
    /// Creates a new instance of the RegistrationForm class in default mode
    /// </summary>
    public RegistrationForm()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Creates a new instance of the RegistrationForm class
    /// </summary>
    /// <param name="productName">The product name. Will appear in the title.</param>
    /// <param name="linkText">Text for the link</param>
    /// <param name="linkURL">URL of the link</param>
    public RegistrationForm(string productName, string linkText, string linkURL) : this()
    {
      // Appends to the designer title, giving for example "Enter Registration Data for X".
      this.Text += " for "+productName;
      SetLink(linkText, linkURL);
    }

    /// <summary>
    /// Sets the link's text and url.
    /// </summary>
    /// <param name="linkText">Text for the link</param>
    /// <param name="linkURL">URL of the link</param>
    public void SetLink(string linkText, string linkURL)
    {
      this._link.Text = linkText;
      this._linkURL = linkURL;
      this._link.Visible = linkURL!=null;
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
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegistrationForm));
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this._userName = new System.Windows.Forms.TextBox();
      this.label9 = new System.Windows.Forms.Label();
      this._license8 = new System.Windows.Forms.TextBox();
      this._cancelButton = new System.Windows.Forms.Button();
      this._okButton = new System.Windows.Forms.Button();
      this._edtLicenseKey = new System.Windows.Forms.TextBox();
      this._link = new System.Windows.Forms.LinkLabel();
      this.textBox1 = new System.Windows.Forms.TextBox();
      this._detailsLabel = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.label1.Location = new System.Drawing.Point(7, 94);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(64, 20);
      this.label1.TabIndex = 0;
      this.label1.Text = "User Name:";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // label2
      // 
      this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.label2.Location = new System.Drawing.Point(12, 123);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(64, 20);
      this.label2.TabIndex = 1;
      this.label2.Text = "License Key:";
      this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
      // 
      // _userName
      // 
      this._userName.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
      this._userName.Location = new System.Drawing.Point(81, 95);
      this._userName.Name = "_userName";
      this._userName.Size = new System.Drawing.Size(312, 21);
      this._userName.TabIndex = 0;
      this._userName.TextChanged += new System.EventHandler(this._userName_TextChanged);
      // 
      // label9
      // 
      this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
      this.label9.Location = new System.Drawing.Point(472, 48);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(8, 20);
      this.label9.TabIndex = 15;
      this.label9.Text = "-";
      this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // _license8
      // 
      this._license8.Location = new System.Drawing.Point(480, 48);
      this._license8.MaxLength = 4;
      this._license8.Name = "_license8";
      this._license8.Size = new System.Drawing.Size(50, 21);
      this._license8.TabIndex = 8;
      this._license8.TextChanged += new System.EventHandler(this._userName_TextChanged);
      // 
      // _cancelButton
      // 
      this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._cancelButton.Location = new System.Drawing.Point(318, 174);
      this._cancelButton.Name = "_cancelButton";
      this._cancelButton.Size = new System.Drawing.Size(75, 24);
      this._cancelButton.TabIndex = 3;
      this._cancelButton.Text = "Cancel";
      // 
      // _okButton
      // 
      this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this._okButton.Enabled = false;
      this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._okButton.Location = new System.Drawing.Point(237, 174);
      this._okButton.Name = "_okButton";
      this._okButton.Size = new System.Drawing.Size(75, 24);
      this._okButton.TabIndex = 2;
      this._okButton.Text = "OK";
      // 
      // _edtLicenseKey
      // 
      this._edtLicenseKey.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
      this._edtLicenseKey.Location = new System.Drawing.Point(81, 122);
      this._edtLicenseKey.Name = "_edtLicenseKey";
      this._edtLicenseKey.Size = new System.Drawing.Size(312, 21);
      this._edtLicenseKey.TabIndex = 1;
      this._edtLicenseKey.TextChanged += new System.EventHandler(this._userName_TextChanged);
      // 
      // _link
      // 
      this._link.AutoSize = true;
      this._link.Location = new System.Drawing.Point(12, 180);
      this._link.Name = "_link";
      this._link.Size = new System.Drawing.Size(47, 13);
      this._link.TabIndex = 17;
      this._link.TabStop = true;
      this._link.Text = "Register";
      this._link.Visible = false;
      this._link.Click += new System.EventHandler(this._link_Click);
      // 
      // textBox1
      // 
      this.textBox1.Location = new System.Drawing.Point(10, 6);
      this.textBox1.Multiline = true;
      this.textBox1.Name = "textBox1";
      this.textBox1.ReadOnly = true;
      this.textBox1.RightToLeft = System.Windows.Forms.RightToLeft.No;
      this.textBox1.Size = new System.Drawing.Size(383, 81);
      this.textBox1.TabIndex = 18;
      this.textBox1.Text = resources.GetString("textBox1.Text");
      // 
      // _detailsLabel
      // 
      this._detailsLabel.AutoSize = true;
      this._detailsLabel.Location = new System.Drawing.Point(12, 155);
      this._detailsLabel.Name = "_detailsLabel";
      this._detailsLabel.Size = new System.Drawing.Size(209, 13);
      this._detailsLabel.TabIndex = 19;
      this._detailsLabel.Text = "User name does not match the license key";
      // 
      // RegistrationForm
      // 
      this.AcceptButton = this._okButton;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
      this.CancelButton = this._cancelButton;
      this.ClientSize = new System.Drawing.Size(396, 202);
      this.ControlBox = false;
      this.Controls.Add(this._detailsLabel);
      this.Controls.Add(this.textBox1);
      this.Controls.Add(this._link);
      this.Controls.Add(this._edtLicenseKey);
      this.Controls.Add(this._license8);
      this.Controls.Add(this._userName);
      this.Controls.Add(this._okButton);
      this.Controls.Add(this._cancelButton);
      this.Controls.Add(this.label9);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(554, 300);
      this.MinimizeBox = false;
      this.Name = "RegistrationForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Enter Registration Data";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Sets the public key.
    /// </summary>
    /// <param name="publicKey">Public key as a string of decimal digits</param>
    public void SetPublicKey(string publicKey)
    {
      _publicKey = publicKey;
    }

    /// <summary>
    /// Sets a valid value for the license type. This form will ask for a license key of this type.
    /// </summary>
    /// <param name="type">License type as a numeric value.</param>
    public void SetLicenseType(int type)
    {
      _licenseTypes = new int[] { type };
    }

    /// <summary>
    /// Holds one zero by default, so until a setter runs only license type 0 is accepted.
    /// </summary>
    private int[] _licenseTypes = new int[1];
    /// <summary>
    /// Sets a valid license type. This form will ask for a license key with matching license type.
    /// </summary>
    /// <param name="types">Array of license types as numeric values.</param>
    public void SetLicenseTypes(int[] types)
    {
      _licenseTypes = types;
    }

    /// <summary>
    /// Shared by the name, key and four-character boxes, so every edit in any of them revalidates.
    /// </summary>
    private void _userName_TextChanged(object sender, System.EventArgs e)
    {
      CheckLicense();
    }

    /// <summary>
    /// Characters kept in a key: letters, digits, '+', '/' and the padding '='.
    /// </summary>
    private static string base64charset="QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm1234567890+/=";

    private string RemoveNonBase64Chars(string licstr)
    {
      int i=0;
      // The index advances only when a character is kept, so runs of rejected characters are all
      // removed: "AB-CD EF" becomes "ABCDEF".
      while (i<licstr.Length)
      {
        if (base64charset.IndexOf(licstr[i])>=0)
          i++;
        else
          licstr = licstr.Remove(i,1);
      }
      return licstr;
    }

    /// <summary>
    /// Gets the entered user name property
    /// </summary>
    public string UserName
    {
      get { return _userName.Text.Trim(); }
    }

    /// <summary>
    /// Gets valid license key entered in the dialog
    /// </summary>
    public string LicenseString
    {
      get { return RemoveNonBase64Chars(_edtLicenseKey.Text); }
    }

    private bool CheckLicense()
    {
      // Disabled first so that every failing path below leaves OK unusable.
      _okButton.Enabled = false;
      
      // Tests raw lengths, so a name of only spaces passes this check.
      if (_userName.Text.Length==0 || _edtLicenseKey.Text.Length==0)
      {
        _detailsLabel.Text = "Please enter or paste user name and corresponding license key";
        return false;
      }
      
      string src = LicenseString;
      // Only exactly 32 kept characters are parsed; a 33-character entry with one dash qualifies,
      // while any other length gets the invalid message.
      if (src.Length==32)
      {
        // The checker receives the name as typed, untrimmed, plus an empty third argument.
        LicenseChecker lc = new LicenseChecker(_publicKey, _userName.Text, "", src);
        if (lc.IsChecksumOK && Array.IndexOf<int>(_licenseTypes, lc.Type)>=0)
        {
          // The key must expire after today's UTC date and after its generation date; failing
          // either reports expiry.
          if (lc.ExpirationDate > DateTime.Now.ToUniversalTime().Date && lc.ExpirationDate>lc.GenerationDate)
          {
            // DateTime.MaxValue marks a key without expiry and is shown as "never".
            _detailsLabel.Text = "Expiration date: "+(lc.ExpirationDate==DateTime.MaxValue ? "never" : lc.ExpirationDate.ToLongDateString());
            _okButton.Enabled = true;
            return true;
          }
          else
          {
            _detailsLabel.Text = "Your license has expired on " + lc.ExpirationDate.ToLongDateString();
            return false;
          }
        }
      }

      _detailsLabel.Text = "The license key is invalid";
      return false;
    }

    private void _link_Click(object sender, System.EventArgs e)
    {
      if (_linkURL!=null)
      {
        try
        {
          // Launch failures are swallowed, so the dialog stays open and unchanged.
          System.Diagnostics.Process.Start(_linkURL);
        }
        catch (Exception)
        {
        }
      }
    }
  }
}
