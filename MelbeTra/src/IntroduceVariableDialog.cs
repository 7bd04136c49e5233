/*
 * Collects the settings of an introduce-variable refactoring in a fixed-size dialog. The
 * constructor copies the refactoring's type, replace and constant flags into the controls. A
 * TypeNameSelector drives the type and name combo boxes together. Only the OK click writes name,
 * type and both flags back, so Cancel leaves the refactoring as it was.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Services.Refactoring.IntroduceVariable;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Util;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
	/// <summary>
	/// Asks for the type and name of the new variable, whether every occurrence of the expression
	/// is replaced and whether it becomes a constant; OK writes them into the refactoring.
	/// </summary>
	public class IntroduceVariableDialog : Form
	{
		private IntroduceVariableRefactoring myRefactoring;
		private TypeNameSelector mySelector;
		private Label myTypeLabel = new Label();
		private ComboBox myTypeCombo = new ComboBox();
		private Label myNameLabel = new Label();
		private ComboBox myNameCombo = new ComboBox();
		private CheckBox myReplaceUsagesCheckbox = new CheckBox();
		private CheckBox myConstantCheckbox = new CheckBox();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		public IntroduceVariableDialog(IntroduceVariableRefactoring refactoring)
		{
			// The refactoring must be given, since the rest of the dialog reads it with no null
			// checks.
			Logger.Assert(refactoring != null, "refactoring != null");
			myRefactoring = refactoring;
			InitializeComponent();

			// The suggester is built once, from the ReplaceUsages value at opening. Ticking the
			// replace box later does not change the suggestions.
			mySelector = new TypeNameSelector(myTypeCombo, myNameCombo, GetSuggester());
			mySelector.Type = refactoring.Type;
			myReplaceUsagesCheckbox.Checked = refactoring.ReplaceUsages;
			// A single occurrence leaves nothing else to replace.
			if (refactoring.Usages.Length > 1)
				myReplaceUsagesCheckbox.Text += String.Format(" ({0} occurences)", refactoring.Usages.Length);
			else
				myReplaceUsagesCheckbox.Enabled = false;
			myConstantCheckbox.Checked = refactoring.IntroduceConstant;
			// When a constant is not possible, the box is disabled but still shows
			// IntroduceConstant, and OK writes that same value back.
			myConstantCheckbox.Enabled = refactoring.CanIntroduceConstant;
		}

		private void InitializeComponent()
		{
			myTypeLabel.Text = "Variable &type:";
			myTypeLabel.Location = new Point(8, 12);
			myTypeLabel.AutoSize = true;
			myTypeCombo.Location = new Point(112, 8);
			myTypeCombo.Size = new Size(248, 21);
			myNameLabel.Text = "Variable &name:";
			myNameLabel.Location = new Point(8, 44);
			myNameLabel.AutoSize = true;
			myNameCombo.Location = new Point(112, 40);
			myNameCombo.Size = new Size(248, 21);
			myReplaceUsagesCheckbox.Text = "R&eplace all occurences of expression";
			myReplaceUsagesCheckbox.Location = new Point(8, 72);
			myReplaceUsagesCheckbox.Size = new Size(352, 24);
			myConstantCheckbox.Text = "Introduce &constant";
			myConstantCheckbox.Location = new Point(8, 96);
			myConstantCheckbox.Size = new Size(352, 24);
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(204, 132);
			myOKButton.Click += new EventHandler(myOKButton_Click);
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(286, 132);

			ClientSize = new Size(368, 164);
			Controls.AddRange(new Control[] {myTypeLabel, myTypeCombo, myNameLabel, myNameCombo, myReplaceUsagesCheckbox, myConstantCheckbox, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Introduce Variable";
		}

		/// <summary>
		/// Name suggestions draw on every occurrence only when all will be replaced.
		/// </summary>
		private ITypeNameSuggester GetSuggester()
		{
			Psi.IExpression[] expressions = myRefactoring.ReplaceUsages ? myRefactoring.Usages : new Psi.IExpression[] {myRefactoring.Expression};
			return TypeSuggestionUtil.GetSuggester(myRefactoring.Expression, null, expressions, Psi.CodeStyle.NamingEntityKind.LOCAL_VARIABLE);
		}

		private void myOKButton_Click(object sender, EventArgs e)
		{
			// This runs on the OK click, before the button's DialogResult closes the dialog, so
			// the caller finds the refactoring already updated when ShowDialog returns.
			myRefactoring.Name = mySelector.Name;
			myRefactoring.Type = mySelector.Type;
			myRefactoring.ReplaceUsages = myReplaceUsagesCheckbox.Checked;
			myRefactoring.IntroduceConstant = myConstantCheckbox.Checked;
		}
	}
}
