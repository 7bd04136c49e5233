/*
 * Collects where a type is moved: a radio pair picks a target namespace or a target file, and
 * MoveType, Namespace and FileName return the choice. Any change of either radio button or text
 * box runs UpdateState. UpdateState enables the text box of the chosen mode and enables OK only
 * for valid input. The namespace box starts with the type's containing namespace, and the caller
 * may set the file name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
	/// <summary>
	/// Moving a type: into another namespace, or (where the type's declaration allows it) out into
	/// a file of its own.
	/// </summary>
	public class MoveRefactoringDialog : Form
	{
		public enum enMoveType
		{
			Move,
			Extract
		}

		private RadioButton myMoveRadio = new RadioButton();
		private TextBox myNamespaceTextBox = new TextBox();
		private RadioButton myExtractRadio = new RadioButton();
		private TextBox myFileNameTextBox = new TextBox();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		public MoveRefactoringDialog(ITypeElement typeElement, bool canExtract)
		{
			myMoveRadio.Text = "Move to &namespace:";
			myMoveRadio.Location = new Point(8, 8);
			myMoveRadio.Size = new Size(160, 20);
			myMoveRadio.Checked = true;
			myNamespaceTextBox.Location = new Point(176, 8);
			myNamespaceTextBox.Size = new Size(232, 20);
			INamespace ns = typeElement.GetContainingNamespace();
			myNamespaceTextBox.Text = ns == null ? "" : ns.QualifiedName;
			myExtractRadio.Text = "Move to &file:";
			myExtractRadio.Location = new Point(8, 40);
			myExtractRadio.Size = new Size(160, 20);
			// Without canExtract the file radio cannot be chosen, so MoveType stays Move.
			myExtractRadio.Enabled = canExtract;
			myFileNameTextBox.Location = new Point(176, 40);
			myFileNameTextBox.Size = new Size(232, 20);
			// Disabled by hand because UpdateState has not run yet; it first runs on the first
			// change event after the handlers are hooked.
			myFileNameTextBox.Enabled = false;
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(252, 76);
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(334, 76);
			myMoveRadio.CheckedChanged += new EventHandler(UpdateState);
			myExtractRadio.CheckedChanged += new EventHandler(UpdateState);
			myNamespaceTextBox.TextChanged += new EventHandler(UpdateState);
			myFileNameTextBox.TextChanged += new EventHandler(UpdateState);

			ClientSize = new Size(416, 108);
			Controls.AddRange(new Control[] {myMoveRadio, myNamespaceTextBox, myExtractRadio, myFileNameTextBox, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Move " + DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(typeElement);
		}

		public enMoveType MoveType
		{
			get { return myExtractRadio.Checked ? enMoveType.Extract : enMoveType.Move; }
		}

		public string Namespace
		{
			get { return myNamespaceTextBox.Text; }
		}

		public string FileName
		{
			get { return myFileNameTextBox.Text; }
			set { myFileNameTextBox.Text = value; }
		}

		/// <summary>
		/// OK needs a dotted namespace of identifiers (empty for the global one), or a file name.
		/// </summary>
		private void UpdateState(object sender, EventArgs e)
		{
			myNamespaceTextBox.Enabled = myMoveRadio.Checked;
			myFileNameTextBox.Enabled = myExtractRadio.Checked;
			bool valid;
			// Example: "Foo.cs" is valid, while "   " or a name with any character from
			// GetInvalidFileNameChars disables OK.
			if (myExtractRadio.Checked)
				valid = FileName.Trim().Length > 0 && FileName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0;
			else
			{
				valid = true;
				// An empty namespace skips the loop and stays valid. Otherwise every part between
				// dots is checked: "A.B" checks "A" and "B", and "A..B" also checks an empty part.
				if (Namespace.Length > 0)
					foreach (string part in Namespace.Split('.'))
						valid &= ValidityChecker.IsValidIdentifier(part);
			}
			myOKButton.Enabled = valid;
		}
	}
}
