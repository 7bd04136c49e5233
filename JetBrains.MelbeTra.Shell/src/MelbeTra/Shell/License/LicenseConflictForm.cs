/*
 * Shows a fixed-size dialog when another machine is running with the same license, naming that
 * machine and letting the user either enter a different license or give up. The constructor
 * resolves a display name for the other host, builds the label and two buttons, and sizes the
 * window from their measured sizes. Clicking "Enter license" asks the shell's license support for
 * a license and keeps asking while the user enters the one already stored. A different license is
 * saved to user settings and the dialog closes with an OK result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using DevExpress.XtraEditors;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Shell.License
{
	public class LicenseConflictForm : Form
	{
		private readonly ApplicationDescriptor myApplicationDescriptor;
		private SimpleButton myEnterLicense = new SimpleButton();
		private SimpleButton myDisable = new SimpleButton();
		private Label myTextLabel = new Label();

		public LicenseConflictForm(IPAddress anotherHostAddress, ApplicationDescriptor applicationDescriptor)
		{
			myApplicationDescriptor = applicationDescriptor;

			Text = "MelbeTra";

			Icon = ResourceLoader.ProductIcon;
			ShowInTaskbar = false;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = false;
			MinimizeBox = false;

			string hostName = anotherHostAddress.ToString();
			try
			{
				IPHostEntry hostEntry = Dns.GetHostByAddress(anotherHostAddress);
				if (hostEntry.HostName != null)
					hostName = hostEntry.HostName + " (" + hostName + ")";
			}
			catch(SocketException)
			{
			}
	
			myTextLabel.AutoSize = true;
			myTextLabel.Text = string.Format(
				"Another instance of MelbeTra with the same license is running on {0}.\n" + 
				"Enter another license or MelbeTra at Your computer will be disabled", hostName);
			Controls.Add(myTextLabel); 

			myEnterLicense.Text = "Enter license";
			myEnterLicense.Dock = DockStyle.None;
			Controls.Add(myEnterLicense);

			myDisable.Text = "Disable MelbeTra";
			myDisable.Dock = DockStyle.None;
			Controls.Add(myDisable);

			// Both buttons get the width of the wider one so the pair looks even.
			int buttonWidth = Math.Max(myDisable.CalcBestSize().Width, myEnterLicense.CalcBestSize().Width);
			myEnterLicense.Size = new Size(buttonWidth, myEnterLicense.Height);
			myDisable.Size = new Size(buttonWidth, myDisable.Height);

			const int MARGIN = 8;
			// Example with MARGIN 8, label width 300 and buttonWidth 100: max(300, 208) gives 300,
			// so width is 316. The height is three margins plus the label and one button row.
			int width = 2*MARGIN + Math.Max(myTextLabel.Width, 2*buttonWidth + MARGIN);
			ClientSize = new Size(width, 3*MARGIN + myTextLabel.Height + myEnterLicense.Height); 
			myTextLabel.Location = new Point(MARGIN, MARGIN);
			// Centres the pair with one MARGIN between them: with width 316 and buttonWidth 100,
			// Enter license sits at x 54 and ends at 154, and Disable starts at (316+8)/2 = 162.
			myEnterLicense.Location = new Point((width-MARGIN)/2-buttonWidth, myTextLabel.Height + 2*MARGIN);
			myDisable.Location = new Point((width+MARGIN)/2, myTextLabel.Height + 2*MARGIN);
			myDisable.DialogResult = DialogResult.Cancel;

			myEnterLicense.Click += new EventHandler(OnEnterLicense);
		}

		private void OnEnterLicense(object sender, EventArgs e)
		{
			// The stored license is read once, before the loop, so each new entry is compared with
			// the license that caused the conflict.
			LicenseData original = LicenseData.GetLicenseDataFromUserSettings(myApplicationDescriptor.LicensePublicKey);
			LicenseData licenseData = null;
			while (true)
			{
				try
				{
					ILicenseSupport licenseSupport = UIApplicationShell.Instance.Descriptor.LicenseSupport;
					if (licenseSupport != null)
						licenseData = licenseSupport.RequestLicenceFromUser();

				}
				catch(LicenseCheckFailureException)
				{
				}

				// Both the user name and the key must match for an entry to count as the same
				// license; changing either one is accepted.
				if (licenseData != null && original != null &&
					licenseData.UserName == original.UserName &&
					licenseData.LicenseKey == original.LicenseKey)
				{
					MessageBox.Show("You have to enter another license", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
					licenseData = null;
					continue;
				}

				// A null result, from a cancelled request, a LicenseCheckFailureException or no
				// license support, leaves the dialog open so the user can pick again.
				if (licenseData != null) 
				{
					licenseData.SaveToUserSettings();
					DialogResult = DialogResult.OK;
					Close();
				}
				break;
			}
		}
	}
}
