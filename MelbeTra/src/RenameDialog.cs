/*
 * Two public constructors feed one private constructor. For a declared element, the label shows
 * the element's kind-and-name presentation and validation checks identifiers; for a plain name,
 * the label repeats the name and validation checks file-name characters. Every text change re-runs
 * IsValidName to enable or disable OK, and the caller reads NewName after DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
	/// <summary>
	/// Asks for a new name, the current one filled in. OK needs a name that differs from the
	/// current one: for a declared element a valid identifier (for a namespace, a dotted name of
	/// identifiers), for a file a name without characters files cannot have.
	/// </summary>
	public class RenameDialog : Form
	{
		private Label myLabel = new Label();
		private TextBox myNameTextBox = new TextBox();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();
		private IDeclaredElement myElement;
		private string myCurrentName;

		public RenameDialog(IDeclaredElement element) : this(element.ShortName, DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(element))
		{
			myElement = element;
			// The private constructor already ran the check while myElement was still null, that
			// is, with file-name rules. This call repeats it under identifier rules now that the
			// element is set.
			OnNameChanged(this, EventArgs.Empty);
		}

		public RenameDialog(string currentName) : this(currentName, currentName)
		{
		}

		private RenameDialog(string currentName, string presentation)
		{
			myCurrentName = currentName;
			myLabel.Text = "Rename " + presentation + " to:";
			myLabel.Location = new Point(8, 8);
			myLabel.AutoSize = true;
			myNameTextBox.Location = new Point(8, 28);
			myNameTextBox.Size = new Size(320, 20);
			myNameTextBox.Text = currentName;
			myNameTextBox.TextChanged += new EventHandler(OnNameChanged);
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(172, 60);
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(254, 60);

			ClientSize = new Size(336, 92);
			Controls.AddRange(new Control[] {myLabel, myNameTextBox, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Rename";
			// The box starts with the current name, which equals myCurrentName, so OK starts
			// disabled.
			OnNameChanged(this, EventArgs.Empty);
		}

		public string NewName
		{
			get { return myNameTextBox.Text; }
		}

		private bool IsValidName(string name)
		{
			if (name.Length == 0 || name == myCurrentName)
				return false;
			if (myElement == null)
				return name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
			// Only namespaces are split on dots. For example, "Company.Tools" is checked as
			// Company and Tools, and any part failing the identifier check rejects the whole name.
			string[] parts = myElement is INamespace ? name.Split('.') : new string[] {name};
			foreach (string part in parts)
				if (!ValidityChecker.IsValidIdentifier(part))
					return false;
			return true;
		}

		private void OnNameChanged(object sender, EventArgs e)
		{
			myOKButton.Enabled = IsValidName(myNameTextBox.Text);
		}
	}
}
