using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;

namespace MelbeTra.LiveTemplates
{
	/// <summary>
	/// A small dialog asking for one value of a macro's parameter, in a text box or a list.
	/// </summary>
	public class ValueEntryForm : Form
	{
		private Label myLabel = new Label();
		/// <summary>
		/// Set once by the constructor. Each subclass casts it back to the control type it passed
		/// to the base constructor, so that cast holds only for that type.
		/// </summary>
		protected Control myInput;
		protected Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		protected ValueEntryForm(string caption, string label, Control input)
		{
			myInput = input;
			myLabel.Text = label;
			myLabel.Location = new Point(8, 12);
			myLabel.AutoSize = true;
			// The base places and sizes the input, so subclasses pass in a bare control.
			input.Location = new Point(96, 8);
			input.Size = new Size(232, 21);
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(172, 44);
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(254, 44);

			ClientSize = new Size(336, 76);
			Controls.AddRange(new Control[] {myLabel, input, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = caption;
		}
	}

	/// <summary>A constant text for the parameter.</summary>
	public class StringValueEntryForm : ValueEntryForm
	{
		public StringValueEntryForm() : base("Enter Value", "&Value:", new TextBox())
		{
		}

		/// <summary>
		/// This cast holds because this class always hands a TextBox to the base constructor.
		/// </summary>
		private TextBox myTextBox
		{
			get { return (TextBox) myInput; }
		}

		public string StringValue
		{
			get { return myTextBox.Text; }
			set { myTextBox.Text = value; }
		}
	}

	/// <summary>A type, by its (qualified) name; OK needs a name.</summary>
	public class TypeEntryForm : ValueEntryForm
	{
		public TypeEntryForm() : base("Enter Type", "&Type name:", new TextBox())
		{
			myTextBox.TextChanged += new EventHandler(OnTextChanged);
			// Called once by hand so that OK starts disabled while the box is empty, since
			// TextChanged would not fire until the first edit.
			OnTextChanged(this, EventArgs.Empty);
		}

		private TextBox myTextBox
		{
			get { return (TextBox) myInput; }
		}

		public string TypeName
		{
			get { return myTextBox.Text; }
			set { myTextBox.Text = value; }
		}

		private void OnTextChanged(object sender, EventArgs e)
		{
			// Whitespace counts as empty: "  " trims to length 0 and disables OK. TypeName still
			// returns the untrimmed text.
			myOKButton.Enabled = myTextBox.Text.Trim().Length > 0;
		}
	}

	/// <summary>One of the template's variables.</summary>
	public class VariableChooseForm : ValueEntryForm
	{
		public VariableChooseForm(VariablesManager variablesManager) : base("Choose Variable", "&Variable:", new ComboBox())
		{
			myComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			foreach (TemplateField field in variablesManager.Fields)
				myComboBox.Items.Add(field.Name);
			if (myComboBox.Items.Count > 0)
				myComboBox.SelectedIndex = 0;
			// With no template variables the list stays empty and OK is disabled, which leaves
			// only Cancel.
			myOKButton.Enabled = myComboBox.Items.Count > 0;
		}

		private ComboBox myComboBox
		{
			get { return (ComboBox) myInput; }
		}

		public string VariableName
		{
			// Null when nothing is selected.
			get { return (string) myComboBox.SelectedItem; }
			set { myComboBox.SelectedItem = value; }
		}
	}

	/// <summary>
	/// The macro that computes a template variable, from all the macros there are, or none.
	/// </summary>
	public class ChooseMacroForm : Form
	{
		private ListBox myMacros = new ListBox();
		private Label myDescription = new Label();
		private Button myOKButton = new Button();
		private Button myCancelButton = new Button();

		public ChooseMacroForm()
		{
			myMacros.Location = new Point(8, 8);
			myMacros.Size = new Size(400, 200);
			// Index 0 is a plain string, not a MacroItem. The Macro getter turns it into null
			// through the as-cast, and the setter's loop starts at 1 so its hard cast never meets
			// it.
			myMacros.Items.Add("<none>");
			foreach (IMacro macro in MacroManager.Instance.Macros)
				myMacros.Items.Add(new MacroItem(macro));
			myMacros.SelectedIndex = 0;
			myMacros.SelectedIndexChanged += new EventHandler(OnSelectionChanged);
			myMacros.DoubleClick += new EventHandler(OnDoubleClick);
			myDescription.Location = new Point(8, 212);
			myDescription.Size = new Size(400, 40);
			myOKButton.Text = "OK";
			myOKButton.DialogResult = DialogResult.OK;
			myOKButton.Location = new Point(252, 260);
			myCancelButton.Text = "Cancel";
			myCancelButton.DialogResult = DialogResult.Cancel;
			myCancelButton.Location = new Point(334, 260);

			ClientSize = new Size(416, 292);
			Controls.AddRange(new Control[] {myMacros, myDescription, myOKButton, myCancelButton});
			AcceptButton = myOKButton;
			CancelButton = myCancelButton;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Choose Macro";
		}

		/// <summary>The chosen macro; null for none.</summary>
		public IMacro Macro
		{
			get
			{
				MacroItem item = myMacros.SelectedItem as MacroItem;
				return item == null ? null : item.Macro;
			}
			set
			{
				myMacros.SelectedIndex = 0;
				for (int i = 1; i < myMacros.Items.Count; i++)
					if (((MacroItem) myMacros.Items[i]).Macro == value)
						myMacros.SelectedIndex = i;
			}
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			IMacro macro = Macro;
			myDescription.Text = macro == null ? "" : macro.LongDescription;
		}

		private void OnDoubleClick(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private class MacroItem
		{
			private IMacro myMacro;

			public MacroItem(IMacro macro)
			{
				myMacro = macro;
			}

			public IMacro Macro
			{
				get { return myMacro; }
			}

			public override string ToString()
			{
				// The list shows each macro by its Description; LongDescription goes into the
				// label below the list.
				return myMacro.Description;
			}
		}
	}
}
