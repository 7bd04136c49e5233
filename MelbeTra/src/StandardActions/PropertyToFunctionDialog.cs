/*
 * Fills the name boxes and check boxes from the property, then re-runs UpdateState whenever a
 * check box or name changes. UpdateState validates each accessor through CheckName and enables OK
 * from both results. After the dialog closes, callers read the choices through the four public
 * properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Psi = JetBrains.MelbeTra.Psi;

namespace StandardActions
{
	/// <summary>
	/// Asks which of the property's accessors become methods and what they are called: Get and Set
	/// before the property's name, at first. Only accessors the property has are offered, and OK
	/// needs valid names for the ones chosen.
	/// </summary>
	public class PropertyToFunctionDialog : Form
	{
		private CheckBox myGetterCheckBox = new CheckBox();
		private TextBox myGetterTextBox = new TextBox();
		private CheckBox mySetterCheckBox = new CheckBox();
		private TextBox mySetterTextBox = new TextBox();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();
		private ErrorProvider myErrorProvider = new ErrorProvider();

		public PropertyToFunctionDialog(Psi.IProperty property)
		{
			InitializeComponent();
			Text = "Convert Property to Methods: " + property.ShortName;
			myGetterTextBox.Text = "Get" + property.ShortName;
			mySetterTextBox.Text = "Set" + property.ShortName;
			myGetterCheckBox.Checked = myGetterCheckBox.Enabled = property.Getter != null;
			mySetterCheckBox.Checked = mySetterCheckBox.Enabled = property.Setter != null;
			// The change events are already wired, but an assignment that leaves a value unchanged
			// raises none, so this call makes OK and the error marks match the defaults.
			UpdateState(this, EventArgs.Empty);
		}

		public string GetterName { get { return myGetterTextBox.Text; } }
		public string SetterName { get { return mySetterTextBox.Text; } }
		public bool CreateGetter { get { return myGetterCheckBox.Checked; } }
		public bool CreateSetter { get { return mySetterCheckBox.Checked; } }

		private void InitializeComponent()
		{
			myGetterCheckBox.Text = "&Getter:";
			myGetterCheckBox.Location = new Point(8, 8);
			myGetterTextBox.Location = new Point(96, 8);
			myGetterTextBox.Size = new Size(240, 20);
			mySetterCheckBox.Text = "&Setter:";
			mySetterCheckBox.Location = new Point(8, 40);
			mySetterTextBox.Location = new Point(96, 40);
			mySetterTextBox.Size = new Size(240, 20);
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(180, 76);
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(262, 76);

			myGetterCheckBox.CheckedChanged += new EventHandler(UpdateState);
			mySetterCheckBox.CheckedChanged += new EventHandler(UpdateState);
			myGetterTextBox.TextChanged += new EventHandler(UpdateState);
			mySetterTextBox.TextChanged += new EventHandler(UpdateState);

			ClientSize = new Size(360, 108);
			Controls.AddRange(new Control[] {myGetterCheckBox, myGetterTextBox, mySetterCheckBox, mySetterTextBox, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
		}

		private bool CheckName(CheckBox checkBox, TextBox textBox)
		{
			textBox.Enabled = checkBox.Checked;
			// An unchecked accessor counts as valid whatever its box holds, so a stale name never
			// blocks OK.
			bool valid = !checkBox.Checked || Psi.ValidityChecker.IsValidIdentifier(textBox.Text);
			// Passing null clears any earlier error mark.
			myErrorProvider.SetError(textBox, valid ? null : JetBrains.MelbeTra.Resources.ResourcesMessages.GetInvalidMethodName());
			return valid;
		}

		private void UpdateState(object sender, EventArgs e)
		{
			bool getterValid = CheckName(myGetterCheckBox, myGetterTextBox);
			bool setterValid = CheckName(mySetterCheckBox, mySetterTextBox);
			// If both accessors are unchecked, OK stays disabled even though both checks pass.
			myOKButton.Enabled = getterValid && setterValid && (CreateGetter || CreateSetter);
		}
	}
}
