namespace JetBrains.License {
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

#if false // older copy of LicenseChecker: the built copy is 024 License/LicenseChecker.cs
public class LicenseChecker
{
  static byte[] GetBytesFromString(String s)
  {
    byte[] data = new byte[s.Length];
    for (int index = 0; index < s.Length; index++)
    {
      char ch = s[index];
      int nByte = (int)ch;
      data[index] = (byte)(nByte & 0x7F);
    }

    return data;
  }

  public LicenseChecker(string publickey, string username, string company, string license)
	{
    _hasLicense = license.Length > 0;

    N = new BigInteger(publickey, 10);
    _username = username.Trim();
    _company = company;
    try
    {
      _code = new BigInteger(System.Convert.FromBase64String(license));
    }
    catch(FormatException)
    {
      _code = _zero;
      return;
    }

    byte[] userBytes = GetBytesFromString(username);
    BigInteger userInt = new BigInteger(userBytes);
    userInt |= 1;

    _code = _code.modPow(userInt, N);
	}

  public bool HasLicense { get { return _hasLicense; }}

  public bool IsChecksumOK
  {
    get
    {
      return _code != _zero &&
              ((_code.IntValue() & 0xFFFF) % 65521) == UserHash();
    }
  }
  public int Version     { get { return _code.IntValue() >> 16; } }
  public int Type        { get { return ((_code >> 32).IntValue() & 0xFF); }}
  public DateTime GenerationDate
  {
    get
    {
      int DMY = (_code >> 40).IntValue() & 0xFFFF;
      try
      {
        return new DateTime(2003 + (DMY & 0x7F), (DMY >> 7) & 0xF, (DMY >> 11));
      }
      catch(Exception)
      {
        return DateTime.MinValue;
      }
    }
  }
  public DateTime ExpirationDate
  {
    get
    {
      int DMY = (_code >> 56).IntValue() & 0xFFFF;
      if (DMY == 0xFFFF)
        return DateTime.MaxValue;
      try
      {
        return new DateTime(2003 + (DMY & 0x7F), (DMY >> 7) & 0xF, (DMY >> 11));
      }
      catch(Exception)
      {
        return DateTime.MinValue;
      }
    }
  }
  

  private int UserHash()
  {
    int hash = 0;
    int i;
    for (i = 0; i < _username.Length; i++)
      hash = ((hash << 7) + _username[i]) % 65521;
    for (i = 0; i < _company.Length; i++)
      hash = ((hash << 7) + _company[i]) % 65521;
    return hash;
  }


  private static BigInteger _zero = new BigInteger();
  private BigInteger N;
  private bool   _hasLicense;
  private string _username;
  private string _company;
  private BigInteger _code;
}
#endif

public class PasteTextBox : TextBox
{
	private System.ComponentModel.Container components;
  private EventHandler _textPasted;
  public event EventHandler TextPasted {
  [MethodImpl(MethodImplOptions.Synchronized)]
    add {
      _textPasted = (EventHandler) Delegate.Combine(_textPasted, value);
    }
  [MethodImpl(MethodImplOptions.Synchronized)]
    remove {
      _textPasted = (EventHandler) Delegate.Remove(_textPasted, value);
    }
  }
  protected override void WndProc(ref Message m)
  {
    if (m.Msg == 770 && _textPasted != null)
    {
      _textPasted(this, System.EventArgs.Empty);
      return;
    }
    base.WndProc (ref m);
  }

	public PasteTextBox()
	{
		InitializeComponent();
	}
	
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
				components.Dispose();
		}
		base.Dispose( disposing );
	}
		
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
	}
}

public class EnterLicenseForm : System.Windows.Forms.Form
{
  public EnterLicenseForm()
  {
    InitializeComponent();
  }
  public EnterLicenseForm(string productName, string linkText, string linkURL) : this()
  {
    Text += " for " + productName;
    SetLink(linkText, linkURL);
  }

  public void SetLink(string linkText, string linkURL)
  {
    _link.Text = linkText;
    _linkURL = linkURL;
    _link.Visible = linkURL != null;
  }

  protected override void Dispose( bool disposing )
  {
    if( disposing )
    {
      if(components != null)
        components.Dispose();
    }
    base.Dispose( disposing );
  }

  private void InitializeComponent()
  {
    this.label1 = new System.Windows.Forms.Label();
    this.label2 = new System.Windows.Forms.Label();
    this._userName = new System.Windows.Forms.TextBox();
    this.label9 = new System.Windows.Forms.Label();
    this._license8 = new JetBrains.License.PasteTextBox();
    this._cancelButton = new System.Windows.Forms.Button();
    this._okButton = new System.Windows.Forms.Button();
    this._detailsLabel = new System.Windows.Forms.Label();
    this._edtLicenseKey = new System.Windows.Forms.TextBox();
    this._link = new System.Windows.Forms.LinkLabel();
    this.SuspendLayout();
    // 
    // label1
    // 
    this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.label1.Location = new System.Drawing.Point(16, 16);
    this.label1.Name = "label1";
    this.label1.Size = new System.Drawing.Size(64, 20);
    this.label1.TabIndex = 0;
    this.label1.Text = "User Name:";
    this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
    // 
    // label2
    // 
    this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this.label2.Location = new System.Drawing.Point(16, 41);
    this.label2.Name = "label2";
    this.label2.Size = new System.Drawing.Size(64, 20);
    this.label2.TabIndex = 1;
    this.label2.Text = "License Key:";
    this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
    // 
    // _userName
    // 
    this._userName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right)));
    this._userName.Location = new System.Drawing.Point(88, 16);
    this._userName.Name = "_userName";
    this._userName.Size = new System.Drawing.Size(312, 21);
    this._userName.TabIndex = 0;
    this._userName.Text = "";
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
    this._license8.Text = "";
    this._license8.TextChanged += new System.EventHandler(this._userName_TextChanged);
    // 
    // _cancelButton
    // 
    this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this._cancelButton.Location = new System.Drawing.Point(323, 112);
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
    this._okButton.Location = new System.Drawing.Point(243, 112);
    this._okButton.Name = "_okButton";
    this._okButton.Size = new System.Drawing.Size(75, 24);
    this._okButton.TabIndex = 2;
    this._okButton.Text = "OK";
    // 
    // _detailsLabel
    // 
    this._detailsLabel.AutoSize = true;
    this._detailsLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
    this._detailsLabel.Location = new System.Drawing.Point(16, 80);
    this._detailsLabel.Name = "_detailsLabel";
    this._detailsLabel.Size = new System.Drawing.Size(320, 17);
    this._detailsLabel.TabIndex = 16;
    this._detailsLabel.Text = "Please enter or paste user name and corresponding license key";
    // 
    // _edtLicenseKey
    // 
    this._edtLicenseKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
      | System.Windows.Forms.AnchorStyles.Right)));
    this._edtLicenseKey.Location = new System.Drawing.Point(88, 40);
    this._edtLicenseKey.Name = "_edtLicenseKey";
    this._edtLicenseKey.Size = new System.Drawing.Size(312, 21);
    this._edtLicenseKey.TabIndex = 1;
    this._edtLicenseKey.Text = "";
    this._edtLicenseKey.TextChanged += new System.EventHandler(this._userName_TextChanged);
    // 
    // _link
    // 
    this._link.AutoSize = true;
    this._link.Location = new System.Drawing.Point(16, 112);
    this._link.Name = "_link";
    this._link.Size = new System.Drawing.Size(116, 17);
    this._link.TabIndex = 17;
    this._link.TabStop = true;
    this._link.Text = "<Enter link text here>";
    this._link.Visible = false;
    this._link.Click += new System.EventHandler(this._link_Click);
    // 
    // EnterLicenseForm
    // 
    this.AcceptButton = this._okButton;
    this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
    this.CancelButton = this._cancelButton;
    this.ClientSize = new System.Drawing.Size(410, 142);
    this.ControlBox = false;
    this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                 this._link,
                                                                 this._edtLicenseKey,
                                                                 this._license8,
                                                                 this._userName,
                                                                 this._detailsLabel,
                                                                 this._okButton,
                                                                 this._cancelButton,
                                                                 this.label9,
                                                                 this.label2,
                                                                 this.label1});
    this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
    this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
    this.MaximizeBox = false;
    this.MaximumSize = new System.Drawing.Size(554, 224);
    this.MinimizeBox = false;
    this.Name = "EnterLicenseForm";
    this.ShowInTaskbar = false;
    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
    this.Text = "Enter License Key";
    this.ResumeLayout(false);
  }
  public void SetPublicKey(string publicKey)
  {
    _publicKey = publicKey;
  }
  public void SetLicenseType(int type)
  {
    _licenseTypes = new int [] { type };
  }
  public void SetLicenseTypes(int[] types)
  {
    _licenseTypes = types;
  }

  private void _userName_TextChanged(object sender, System.EventArgs e)
  {
    CheckLicense();
  }

  static string base64charset = "QWERTYUIOPASDFGHJKLZXCVBNMqwertyuiopasdfghjklzxcvbnm1234567890+/=";
  private System.Windows.Forms.Label label1;
  private System.Windows.Forms.Label label2;
  private System.Windows.Forms.TextBox _userName;
  private System.Windows.Forms.Label label9;
  private PasteTextBox _license8;
  private System.Windows.Forms.Button _cancelButton;
  private System.Windows.Forms.Button _okButton;
  private System.ComponentModel.Container components;

  private string RemoveNonBase64Chars(string licstr)
  {
    int i = 0;
    while(i < licstr.Length)
    {
      if (base64charset.IndexOf(licstr[i]) >= 0)
      {
        ++i;
      }
      else
      {
        licstr = licstr.Remove(i, 1);
      }
    }
    return licstr;
  }

  public string UserName { get { return _userName.Text.Trim(); }}
  public string LicenseString { get { return RemoveNonBase64Chars(_edtLicenseKey.Text);  }}
  private string _publicKey;
  private int[] _licenseTypes = new int[1];

  private bool CheckLicense()
  {
    _okButton.Enabled = false;
    if (_userName.Text.Length == 0 || _edtLicenseKey.Text.Length == 0)
    {
      _detailsLabel.Text = "Please enter or paste user name and corresponding license key";
      return false;
    }

    string licenseString = LicenseString;
    if (licenseString.Length == 32)
    {
      LicenseChecker check = new LicenseChecker(_publicKey, _userName.Text, "", licenseString);
      if (check.IsChecksumOK && Array.IndexOf(_licenseTypes, check.Type) >= 0)
      {
        if (check.ExpirationDate > DateTime.Now.ToUniversalTime().Date && check.ExpirationDate > check.GenerationDate)
        {
          _detailsLabel.Text = "Expiration date: " + ((check.ExpirationDate == DateTime.MaxValue) ? "never" : check.ExpirationDate.ToLongDateString());
          _okButton.Enabled = true;
          return true;
        }
        else
        {
          _detailsLabel.Text = "Your license has expired on " + check.ExpirationDate.ToLongDateString();
          return false;
        }
      }
    }
    _detailsLabel.Text = "The license key is invalid";
    return false;
  }

  private System.Windows.Forms.Label _detailsLabel;
  private System.Windows.Forms.TextBox _edtLicenseKey;
  private System.Windows.Forms.LinkLabel _link;
  private string _linkURL;

  private void _link_Click(object sender, System.EventArgs e)
  {
    if (_linkURL != null)
    {
      try
      {
        System.Diagnostics.Process.Start(_linkURL);
      }
      catch(Exception)
      {
      }
    }
  }
}
}
