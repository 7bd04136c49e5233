/*
 * Builds a fixed-size confirmation form. Its label names the scope of an Optimize Usings run,
 * worded from the files context, and its checkbox is exposed as ShortenReferences for the caller
 * to preset and read back. The form performs no optimization itself; the caller inspects the
 * DialogResult set by the OK or Cancel button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MelbeTra
{
	/// <summary>
	/// Confirms an Optimize Usings run over more than the current file, naming its scope, and asks
	/// whether qualified references are shortened too.
	/// </summary>
	public class OptimizeUsingsDialog : Form
	{
		private Label myScopeLabel = new Label();
		private CheckBox myShortenReferencesCheckbox = new CheckBox();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		public OptimizeUsingsDialog(ActionFilesCollector.Context filesContext, OptimizeUsingsScope scope)
		{
			// The label text is fixed at construction. For example, a MULTIPLE_FILES scope over
			// three project items reads "Optimize usings in 3 files."
			myScopeLabel.Text = "Optimize usings in " + DescribeScope(filesContext, scope) + ".";
			myScopeLabel.Location = new Point(8, 8);
			myScopeLabel.AutoSize = true;
			myShortenReferencesCheckbox.Text = "&Shorten qualified references";
			myShortenReferencesCheckbox.Location = new Point(8, 32);
			myShortenReferencesCheckbox.Size = new Size(300, 24);
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(156, 68);
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(238, 68);

			ClientSize = new Size(320, 100);
			Controls.AddRange(new Control[] {myScopeLabel, myShortenReferencesCheckbox, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Optimize Usings";
		}

		public bool ShortenReferences
		{
			get { return myShortenReferencesCheckbox.Checked; }
			set { myShortenReferencesCheckbox.Checked = value; }
		}

		/// <summary>
		/// FILE and DIRECTIORY read the single projectItem's name, and MULTIPLE_FILES counts
		/// projectItems. Any other scope value falls through to the solution wording, so each scope
		/// needs only the context field its own branch reads.
		/// </summary>
		private static string DescribeScope(ActionFilesCollector.Context filesContext, OptimizeUsingsScope scope)
		{
			switch (scope)
			{
				case OptimizeUsingsScope.FILE:
					return "file " + filesContext.projectItem.Name;
				case OptimizeUsingsScope.DIRECTIORY:
					return "folder " + filesContext.projectItem.Name;
				case OptimizeUsingsScope.MULTIPLE_FILES:
					return filesContext.projectItems.Length + " files";
				default:
					return "the solution";
			}
		}
	}
}
