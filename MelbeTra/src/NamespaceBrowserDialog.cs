/*
 * Wraps a NamespaceBrowser for the given project in a resizable modal OK/Cancel form. The
 * Namespace property reads and writes the browser's own selection, so a caller can set a starting
 * namespace before ShowDialog and read the chosen one afterwards. Enter and Escape close the form
 * through AcceptButton and CancelButton with the matching DialogResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.ProjectModel;

namespace MelbeTra
{
	/// <summary>
	/// Lets the user pick one of a project's namespaces in a NamespaceBrowser.
	/// </summary>
	public class NamespaceBrowserDialog : Form
	{
		private NamespaceBrowser myBrowser;
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		public NamespaceBrowserDialog(IProject project)
		{
			myBrowser = new NamespaceBrowser(project);
			myBrowser.Location = new Point(8, 8);
			myBrowser.Size = new Size(344, 280);
			// Anchored on all four sides, the browser grows with the form, while the buttons,
			// anchored bottom-right, keep their distance from that corner.
			myBrowser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(196, 296);
			myOKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(278, 296);
			myCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

			ClientSize = new Size(360, 328);
			Controls.AddRange(new Control[] {myBrowser, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Choose Namespace";
		}

		public string Namespace
		{
			get { return myBrowser.Namespace; }
			set { myBrowser.Namespace = value; }
		}
	}
}
