/*
 * Shows a fixed dialog saying that the product licence expires on a given date. It offers a buy
 * link, shown only when the descriptor has a BuyURL, and a check box whose state the caller reads
 * through DoNotShowAgain after the dialog closes. The designer texts are format templates that the
 * constructor fills in.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Shell.License
{
  public class ExpirationWarningForm : Form
  {
    private Label myExpirationDateLabel;
    private Button myButtonOK;
    private LinkLabel myLabelBuy;
    private CheckBox myCheckBoxDontShowAgain;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    private readonly ApplicationDescriptor myApplicationDescriptor;

    public ExpirationWarningForm(ApplicationDescriptor applicationDescriptor, DateTime expirationDate)
    {
      myApplicationDescriptor = applicationDescriptor;

      InitializeComponent();

      Icon = myApplicationDescriptor.ProductIcon;
      myLabelBuy.Visible = myApplicationDescriptor.BuyURL != null;
      // Fills the designer templates: {0} becomes the product name and {1} the expiration date.
      myLabelBuy.Text = string.Format(myLabelBuy.Text, myApplicationDescriptor.ProductName);
      myExpirationDateLabel.Text = string.Format(myExpirationDateLabel.Text, myApplicationDescriptor.ProductName, expirationDate);
      this.Text = myApplicationDescriptor.ProductName;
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
      this.myExpirationDateLabel = new System.Windows.Forms.Label();
      this.myButtonOK = new System.Windows.Forms.Button();
      this.myLabelBuy = new System.Windows.Forms.LinkLabel();
      this.myCheckBoxDontShowAgain = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // myExpirationDateLabel
      // 
      this.myExpirationDateLabel.Location = new System.Drawing.Point(8, 16);
      this.myExpirationDateLabel.Name = "myExpirationDateLabel";
      this.myExpirationDateLabel.Size = new System.Drawing.Size(328, 16);
      this.myExpirationDateLabel.TabIndex = 0;
      this.myExpirationDateLabel.Text = "Your {0} license will expire on {1}";
      // 
      // myButtonOK
      // 
      this.myButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.myButtonOK.Location = new System.Drawing.Point(240, 128);
      this.myButtonOK.Name = "myButtonOK";
      this.myButtonOK.Size = new System.Drawing.Size(104, 32);
      this.myButtonOK.TabIndex = 1;
      this.myButtonOK.Text = "OK";
      // 
      // myLabelBuy
      // 
      this.myLabelBuy.AutoSize = true;
      this.myLabelBuy.Location = new System.Drawing.Point(8, 48);
      this.myLabelBuy.Name = "myLabelBuy";
      this.myLabelBuy.Size = new System.Drawing.Size(48, 18);
      this.myLabelBuy.TabIndex = 2;
      this.myLabelBuy.TabStop = true;
      this.myLabelBuy.Text = "Buy {0}";
      this.myLabelBuy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.myLabelBuy_LinkClicked);
      // 
      // myCheckBoxDontShowAgain
      // 
      this.myCheckBoxDontShowAgain.Location = new System.Drawing.Point(8, 136);
      this.myCheckBoxDontShowAgain.Name = "myCheckBoxDontShowAgain";
      this.myCheckBoxDontShowAgain.Size = new System.Drawing.Size(192, 24);
      this.myCheckBoxDontShowAgain.TabIndex = 3;
      this.myCheckBoxDontShowAgain.Text = "Don\'t show again";
      // 
      // ExpirationWarningForm
      // 
      this.AcceptButton = this.myButtonOK;
      this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
      this.ClientSize = new System.Drawing.Size(354, 173);
      this.ControlBox = false;
      this.Controls.Add(this.myCheckBoxDontShowAgain);
      this.Controls.Add(this.myLabelBuy);
      this.Controls.Add(this.myButtonOK);
      this.Controls.Add(this.myExpirationDateLabel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Name = "ExpirationWarningForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "<Product>";
      this.ResumeLayout(false);

    }
    #endregion

    private void myLabelBuy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Opens BuyURL with the system's default handler. The link is hidden when BuyURL is null.
      Process.Start(myApplicationDescriptor.BuyURL);
    }

    public bool DoNotShowAgain
    {
      get { return myCheckBoxDontShowAgain.Checked; }
    }
  }
}
