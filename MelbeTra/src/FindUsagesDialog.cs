using System;
using System.Drawing;
using System.Windows.Forms;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
	/// <summary>
	/// Base of the dialogs that ask what to find for a declared element: it names the element and
	/// has the Find and Cancel buttons. The subclasses add the options and say which search pattern
	/// they make.
	/// </summary>
	public class FindUsagesDialog : Form
	{
		protected System.ComponentModel.Container components = null;
		protected System.Windows.Forms.Button buttonFind;
		protected System.Windows.Forms.Button buttonCancel;
		protected System.Windows.Forms.Label labelDeclarationName;
		protected Psi.IDeclaredElement myDeclaredElement;
		protected int defaultClientWidth;

		public FindUsagesDialog(Psi.IDeclaredElement declaredElement) : this()
		{
			myDeclaredElement = declaredElement;
			labelDeclarationName.Text = Psi.DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(declaredElement);
		}

		public FindUsagesDialog()
		{
			buttonFind = new Button();
			buttonCancel = new Button();
			labelDeclarationName = new Label();

			buttonFind.Text = "&Find";
			buttonFind.DialogResult = DialogResult.OK;
			buttonFind.FlatStyle = FlatStyle.System;
			buttonFind.TabIndex = 10;
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.FlatStyle = FlatStyle.System;
			buttonCancel.TabIndex = 11;
			labelDeclarationName.Location = new Point(8, 8);
			labelDeclarationName.AutoSize = true;

			Controls.Add(labelDeclarationName);
			Controls.Add(buttonFind);
			Controls.Add(buttonCancel);
			AcceptButton = buttonFind;
			CancelButton = buttonCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		/// <summary>
		/// The text that names the element.
		/// </summary>
		protected string DeclarationName
		{
			get { return labelDeclarationName.Text; }
			set { labelDeclarationName.Text = value; }
		}

		/// <summary>
		/// Fixes an option the element leaves no choice for: the box shows the state and cannot be
		/// changed.
		/// </summary>
		protected void EnforceState(CheckBox checkBox, bool isChecked)
		{
			checkBox.Checked = isChecked;
			checkBox.Enabled = false;
		}

		/// <summary>
		/// What to search for; the plain dialog finds references.
		/// </summary>
		internal virtual Psi.Search.SearchPattern Pattern
		{
			get { return Psi.Search.SearchPattern.REFERENCES; }
		}

		/// <summary>
		/// Widens the dialog so the element's name fits, never below the width it was designed with;
		/// the buttons keep their distance from the right edge.
		/// </summary>
		protected void AdjustSize()
		{
			int needed = labelDeclarationName.Left + labelDeclarationName.PreferredWidth + labelDeclarationName.Left;
			int width = Math.Max(defaultClientWidth, needed);
			int shift = width - ClientSize.Width;
			if (shift == 0)
				return;
			ClientSize = new Size(width, ClientSize.Height);
			buttonFind.Left += shift;
			buttonCancel.Left += shift;
		}
	}
}
