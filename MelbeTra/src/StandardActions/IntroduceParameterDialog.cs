/*
 * Edits an IntroduceParameterRefactoring. The constructor seeds the type and name combos through a
 * TypeNameSelector, which uses a parameter-naming suggester built from the refactoring's
 * expression, variable and expressions, and seeds the replace-all checkbox from the refactoring.
 * OK copies the name, type and flag back; Cancel leaves the refactoring unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Services.Refactoring.IntroduceParameter;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Util;
using MelbeTra;
using Psi = JetBrains.MelbeTra.Psi;

namespace StandardActions
{
	/// <summary>
	/// Asks for the type and name of the new parameter and whether every occurrence of the
	/// expression is replaced; OK writes them into the refactoring.
	/// </summary>
	public class IntroduceParameterDialog : Form
	{
		private IntroduceParameterRefactoring myRefactoring;
		private TypeNameSelector mySelector;
		private Label myTypeLabel = new Label();
		private ComboBox myTypeCombo = new ComboBox();
		private Label myNameLabel = new Label();
		private ComboBox myNameCombo = new ComboBox();
		private CheckBox myReplaceAllOccurencesCheckbox = new CheckBox();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		public IntroduceParameterDialog(IntroduceParameterRefactoring refactoring)
		{
			Logger.Assert(refactoring != null, "refactoring != null");
			myRefactoring = refactoring;
			// This must run before the checkbox lines below, because it sets the checkbox Text
			// that the occurrence count is appended to; run later, it would overwrite the count.
			InitializeComponent();

			mySelector = new TypeNameSelector(myTypeCombo, myNameCombo, GetSuggester());
			mySelector.Type = refactoring.Type;
			myReplaceAllOccurencesCheckbox.Checked = refactoring.ReplaceAllOccurences;
			// One occurrence, or a variable, leaves nothing else to replace.
			int occurences = refactoring.Expressions == null ? 0 : refactoring.Expressions.Length;
			// With three expressions, the box stays enabled and reads "... of expression (3
			// occurences)". With a variable, or zero or one expression, it is disabled but keeps
			// the refactoring's value.
			if (refactoring.Variable != null || occurences <= 1)
				myReplaceAllOccurencesCheckbox.Enabled = false;
			else
				myReplaceAllOccurencesCheckbox.Text += String.Format(" ({0} occurences)", occurences);
		}

		private void InitializeComponent()
		{
			myTypeLabel.Text = "Parameter &type:";
			myTypeLabel.Location = new Point(8, 12);
			myTypeLabel.AutoSize = true;
			myTypeCombo.Location = new Point(120, 8);
			myTypeCombo.Size = new Size(240, 21);
			myNameLabel.Text = "Parameter &name:";
			myNameLabel.Location = new Point(8, 44);
			myNameLabel.AutoSize = true;
			myNameCombo.Location = new Point(120, 40);
			myNameCombo.Size = new Size(240, 21);
			myReplaceAllOccurencesCheckbox.Text = "R&eplace all occurences of expression";
			myReplaceAllOccurencesCheckbox.Location = new Point(8, 72);
			myReplaceAllOccurencesCheckbox.Size = new Size(352, 24);
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(204, 108);
			myOKButton.Click += new EventHandler(myOKButton_Click);
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(286, 108);

			ClientSize = new Size(368, 140);
			Controls.AddRange(new Control[] {myTypeLabel, myTypeCombo, myNameLabel, myNameCombo, myReplaceAllOccurencesCheckbox, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Introduce Parameter";
		}

		private ITypeNameSuggester GetSuggester()
		{
			return TypeSuggestionUtil.GetSuggester(myRefactoring.Expression, myRefactoring.Variable, myRefactoring.Expressions, Psi.CodeStyle.NamingEntityKind.PARAMETER);
		}

		private void myOKButton_Click(object sender, EventArgs e)
		{
			// This runs on click, before ShowDialog returns OK, so the caller finds the
			// refactoring already updated.
			myRefactoring.Name = mySelector.Name;
			myRefactoring.Type = mySelector.Type;
			myRefactoring.ReplaceAllOccurences = myReplaceAllOccurencesCheckbox.Checked;
		}
	}
}
