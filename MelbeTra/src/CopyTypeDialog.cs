/*
 * A dialog for the name and namespace of a type's copy: the caller fills and reads both through
 * TypeName and NamespaceName. Every text change in either box reruns UpdateState, which enables OK
 * only when the name and each dotted namespace part pass the identifier check. The OK state is
 * first computed on the first text change, and that includes the caller setting either property to
 * a new value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
	/// <summary>
	/// Asks for the name and namespace of the copy of a type; OK needs a valid name and a valid
	/// (possibly empty) dotted namespace.
	/// </summary>
	public class CopyTypeDialog : Form
	{
		private Label myNameLabel = new Label();
		private TextBox myNameTextBox = new TextBox();
		private Label myNamespaceLabel = new Label();
		private TextBox myNamespaceTextBox = new TextBox();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		public CopyTypeDialog(ITypeElement typeElement)
		{
			myNameLabel.Text = "&Name:";
			myNameLabel.Location = new Point(8, 12);
			myNameLabel.AutoSize = true;
			myNameTextBox.Location = new Point(96, 8);
			myNameTextBox.Size = new Size(264, 20);
			myNamespaceLabel.Text = "N&amespace:";
			myNamespaceLabel.Location = new Point(8, 44);
			myNamespaceLabel.AutoSize = true;
			myNamespaceTextBox.Location = new Point(96, 40);
			myNamespaceTextBox.Size = new Size(264, 20);
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(204, 76);
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(286, 76);
			myNameTextBox.TextChanged += new EventHandler(UpdateState);
			myNamespaceTextBox.TextChanged += new EventHandler(UpdateState);

			ClientSize = new Size(368, 108);
			Controls.AddRange(new Control[] {myNameLabel, myNameTextBox, myNamespaceLabel, myNamespaceTextBox, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			// The caption gives the kind and name of the type being copied.
			Text = "Copy " + DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(typeElement);
		}

		public string TypeName
		{
			get { return myNameTextBox.Text; }
			// Setting a different value raises TextChanged and so updates OK.
			set { myNameTextBox.Text = value; }
		}

		public string NamespaceName
		{
			get { return myNamespaceTextBox.Text; }
			set { myNamespaceTextBox.Text = value; }
		}

		private void UpdateState(object sender, EventArgs e)
		{
			bool valid = ValidityChecker.IsValidIdentifier(TypeName);
			// An empty namespace skips the loop and is accepted; otherwise, for "A.B" the parts
			// "A" and "B" are checked, and &= keeps valid false once any check fails.
			if (NamespaceName.Length > 0)
				foreach (string part in NamespaceName.Split('.'))
					valid &= ValidityChecker.IsValidIdentifier(part);
			myOKButton.Enabled = valid;
		}
	}
}
