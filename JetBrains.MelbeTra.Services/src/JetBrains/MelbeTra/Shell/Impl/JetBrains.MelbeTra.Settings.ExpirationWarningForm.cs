/*
 * Shows a fixed-border dialog warning of an expiration date, with an OK button that also answers
 * Enter, a link that opens a purchase web page, and a don't-show-again check box whose state
 * callers read through DoNotShowAgain.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Shell.Impl
{
	public class ExpirationWarningForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label myExpirationDateLabel;
		private System.Windows.Forms.Button myButtonOK;
		private System.Windows.Forms.LinkLabel myLabelBuy;
		private System.Windows.Forms.CheckBox myCheckBoxDontShowAgain;
		private System.ComponentModel.Container components = null;

		public ExpirationWarningForm(DateTime expirationDate)
		{
			InitializeComponent();
			Icon = JetBrains.MelbeTra.Resources.ResourceLoader.GetIcon("MelbeTra.ico");
			// Fills the format item in the label's designer text, so changing that text's format
			// changes how the date appears.
			myExpirationDateLabel.Text = string.Format (myExpirationDateLabel.Text, expirationDate);
		}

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
            this.myExpirationDateLabel.Text = "Your MelbeTra license will expire on {0:dd/MM/yyyy}";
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
            this.myLabelBuy.Size = new System.Drawing.Size(96, 18);
            this.myLabelBuy.TabIndex = 2;
            this.myLabelBuy.TabStop = true;
            this.myLabelBuy.Text = "Buy MelbeTra";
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
            this.Text = "MelbeTra";
            this.ResumeLayout(false);
        }

		public bool DoNotShowAgain
		{
			get
			{
				return myCheckBoxDontShowAgain.Checked;
			}
		}

		/// <summary>
		/// Hands the page address to Process.Start, which opens it with the system's default
		/// handler.
		/// </summary>
		private void myLabelBuy_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.shop.example/buy/index.html");
		}
	}
}
