/*
 * A dialog shown as the trial nears its end. It puts an HTML message into the inherited browser
 * area, showing the days left and a feedback link. Continue Evaluation returns Cancel and is also
 * the Escape button, and Purchase returns OK. Enter License runs the shell's license entry and
 * closes the dialog with Cancel only if that succeeds. Link clicks arrive through
 * OnBrowserNavigating, and only the feedback URL is acted on there.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;

using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.License;

namespace JetBrains.UI.Shell.License
{
  public class EvaluationExpirationForm : FormWithWebBrowser
  {
    private System.Windows.Forms.Button myContinueButton;
    private System.Windows.Forms.Button myEnterLicenseButton;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private System.Windows.Forms.Button myPurchaseButton;

    /// <summary>
    /// The parameterless form shows 3 days left.
    /// </summary>
    public EvaluationExpirationForm() : this(3)
    {
    }

    public EvaluationExpirationForm(int daysLeft)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      myEnterLicenseButton.Click += new EventHandler(OnEnterLicensClick);

      // For example, 1 gives "1 day" and 4 gives "4 days".
      string daysLeftText = (daysLeft == 1) ? "1 day" : String.Format("{0} days", daysLeft);
      string textFormat = "<p>You are using the trial copy of " + UIApplicationShell.Instance.Descriptor.ProductName +
        ", and evaluation period will expire in <em>{0}</em></p>\r\n" +
        "<ul>\r\n" +
        "   <li>If you already received your License Key, please click the <strong>Enter License</strong> button</li>\r\n" +
        "   <li>If you wish to purchase " + UIApplicationShell.Instance.Descriptor.ProductName + ", please click the <strong>Purchase</strong> button</li></ul>\r\n" +
        "<p>If you have any technical questions, questions about licensing or purchasing, please use the <a href=\"{1}\">Feedback Form</a></p>";
      // {1} becomes the link's href, which is the same URL that OnBrowserNavigating compares
      // against.
      string text = String.Format(textFormat, daysLeftText, UIApplicationShell.Instance.SubmitFeedbackUrl);

      SetBrowserText(text);
      
      ShowInTaskbar = UIApplicationShell.Instance.Descriptor.ShowLicenseWindowsInTaskbar;
      // The form is kept on top only when it also appears in the taskbar.
      if (ShowInTaskbar)
      {
        TopMost = true;
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.myContinueButton = new System.Windows.Forms.Button();
      this.myEnterLicenseButton = new System.Windows.Forms.Button();
      this.myPurchaseButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // myContinueButton
      // 
      this.myContinueButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      this.myContinueButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.myContinueButton.Location = new System.Drawing.Point(468, 288);
      this.myContinueButton.Name = "myContinueButton";
      this.myContinueButton.Size = new System.Drawing.Size(120, 23);
      this.myContinueButton.TabIndex = 2;
      this.myContinueButton.Text = "Continue Evaluation";
      // 
      // myEnterLicenseButton
      // 
      this.myEnterLicenseButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      this.myEnterLicenseButton.Location = new System.Drawing.Point(344, 288);
      this.myEnterLicenseButton.Name = "myEnterLicenseButton";
      this.myEnterLicenseButton.Size = new System.Drawing.Size(120, 23);
      this.myEnterLicenseButton.TabIndex = 3;
      this.myEnterLicenseButton.Text = "&Enter License";
      // 
      // myPurchaseButton
      // 
      this.myPurchaseButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
      this.myPurchaseButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.myPurchaseButton.Location = new System.Drawing.Point(218, 288);
      this.myPurchaseButton.Name = "myPurchaseButton";
      this.myPurchaseButton.Size = new System.Drawing.Size(120, 23);
      this.myPurchaseButton.TabIndex = 4;
      this.myPurchaseButton.Text = "&Purchase";
      // 
      // EvaluationExpirationForm
      // 
      this.CancelButton = this.myContinueButton;
      this.ClientSize = new System.Drawing.Size(599, 316);
      this.Controls.Add(this.myPurchaseButton);
      this.Controls.Add(this.myEnterLicenseButton);
      this.Controls.Add(this.myContinueButton);
      this.Name = "EvaluationExpirationForm";
      this.Text = "Evaluation Expiration";
      this.Controls.SetChildIndex(this.myContinueButton, 0);
      this.Controls.SetChildIndex(this.myEnterLicenseButton, 0);
      this.Controls.SetChildIndex(this.myPurchaseButton, 0);
      this.ResumeLayout(false);

    }

    /// <summary>
    /// If license entry returns false, the dialog stays open.
    /// </summary>
    private void OnEnterLicensClick(object sender, EventArgs e)
    {
      if (UIApplicationShell.Instance.EnterLicense(true))
      {
        // Success closes the dialog with the same result as Continue Evaluation.
        DialogResult = DialogResult.Cancel;
      }
    }

    protected override void OnBrowserNavigating(string cref)
    {
      // An exact string match with the URL placed in the message sends the click to the shell's
      // feedback submission.
      if (cref == UIApplicationShell.Instance.SubmitFeedbackUrl)
      {
        UIApplicationShell.Instance.SubmitFeedback();
      }
    }
  }
}
