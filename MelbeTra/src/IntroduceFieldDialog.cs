/*
 * Shows the settings for introducing a field from an expression and copies them into the
 * IntroduceFieldRefactoring when OK is clicked. The constructor loads the refactoring's type,
 * read-only flag, replace-all flag and initialization place into the controls, then disables
 * options the refactoring reports as impossible. A TypeNameSelector fills the type and name combos
 * from a suggester, and the suggester is rebuilt each time the expression set or naming kind
 * changes. Checking the constant box forces field-declaration initialization and saves the earlier
 * place in a field, so that unchecking the box can restore it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Services.Refactoring.IntroduceField;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
	/// <summary>
	/// Dialog for the introduce field refactoring.
	/// </summary>
	public class IntroduceFieldDialog : Form
	{
		/// <summary>
		/// Supplies the starting values and the capability flags, and receives the results; it is
		/// asserted non-null in the constructor.
		/// </summary>
		private readonly IntroduceFieldRefactoring myRefactoring;
		private Label label1;
		private ComboBox myTypeCombo;
		private Label label2;
		private ComboBox myNameCombo;
		private Label label3;
		private Label label4;
		private RadioButton myPrviateRadio;
		private RadioButton myProtectedRadio;
		private RadioButton myInternalRadio;
		private RadioButton myPublicRadio;
		private JetBrains.UI.Components.SaveStateCheckBox myRadonlyCheckbox;
		private CheckBox myReplaceAllOccurencesCheckbox;
		private Button myCancelButton;
		private Button myOKButton;
		private Panel panel1;
		private RadioButton myConstructorRadio;
		private RadioButton myFieldDeclarationRadio;
		private RadioButton myCurrentMemberRadio;
		private CheckBox myIntroduceConstantCheckbox;
		/// <summary>
		/// Built in the constructor after InitializeComponent, since it wraps the type and name
		/// combos created there.
		/// </summary>
		private TypeNameSelector mySelector;
		private RadioButton myProtectedInternalRadio;
		/// <summary>
		/// Written when the constant box becomes checked and read back when it is unchecked.
		/// </summary>
		private IntroduceFieldRefactoring.InitializationContext myOriginalContext;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public IntroduceFieldDialog(IntroduceFieldRefactoring refactoring)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Logger.Assert(refactoring != null, "refactoring != null");

			myRefactoring = refactoring;
			// GetSuggester reads myRefactoring and the constant checkbox, so it has to run after
			// the assignment above and after InitializeComponent.
			mySelector = new TypeNameSelector(myTypeCombo, myNameCombo, GetSuggester());
			mySelector.Type = refactoring.Type;
			myRadonlyCheckbox.Checked = myRefactoring.DeclareFinal;
			myReplaceAllOccurencesCheckbox.Checked = myRefactoring.ReplaceAllOccurences;
			
			// Checks one initialization radio to match the refactoring's starting context.
			SetContext(myRefactoring.Context);

			if (!DesignMode)
			{
				if (myRefactoring.Occurences.Length > 1)
				{
					// This fills the {0} in the designer text. For example, with 3 occurrences the
					// text reads "R&eplace all occurences of expression (3 occurences)".
					myReplaceAllOccurencesCheckbox.Text = String.Format(myReplaceAllOccurencesCheckbox.Text, 
						String.Format("({0} occurences)", myRefactoring.Occurences.Length));
				}
				else
				{
					// With zero or one occurrence, the placeholder becomes empty and there is
					// nothing more to replace, so the box is disabled.
					myReplaceAllOccurencesCheckbox.Text = String.Format(myReplaceAllOccurencesCheckbox.Text, "");
					myReplaceAllOccurencesCheckbox.Enabled = false;
				}
			}

			// With a variable, only the single expression is used (see GetExpressions), so
			// replacing all occurrences is never offered.
			if (myRefactoring.Variable != null)
				myReplaceAllOccurencesCheckbox.Enabled = false;

			// Private is the default visibility. The visibility radios sit directly on the form,
			// while the initialization radios sit in panel1. Because of this, WinForms treats them
			// as two separate exclusive groups.
			myPrviateRadio.Checked = true;

			myCurrentMemberRadio.Enabled = myRefactoring.CanCreateInCurrentMethod;
			myFieldDeclarationRadio.Enabled = myRefactoring.CanCreateInInitializer;
			myConstructorRadio.Enabled = myRefactoring.CanCreateInConstructors;

			// When only one initialization place remains enabled, it is disabled as well, so no
			// single-choice option is offered. The checked state set by SetContext above stays as
			// it is.
			if (!myCurrentMemberRadio.Enabled && !myFieldDeclarationRadio.Enabled)
				myConstructorRadio.Enabled = false;
			if (!myCurrentMemberRadio.Enabled && !myConstructorRadio.Enabled)
				myFieldDeclarationRadio.Enabled = false;
			if (!myConstructorRadio.Enabled && !myFieldDeclarationRadio.Enabled)
				myCurrentMemberRadio.Enabled = false;

			// A C# readonly field can only be assigned in its declaration or in a constructor. So
			// read-only is offered only when the field is not initialized in the current member.
			myRadonlyCheckbox.Enabled = !myCurrentMemberRadio.Checked;
			// A checkbox that stays disabled here never fires its CheckedChanged handler, so the
			// constant-related rebuilding below cannot run.
			myIntroduceConstantCheckbox.Enabled = myRefactoring.CanCreateConstant;
		}

		/// <summary>
		/// Checks exactly one radio for each of the three known contexts. Any other value falls
		/// through the switch and leaves the radios unchanged.
		/// </summary>
		private void SetContext(IntroduceFieldRefactoring.InitializationContext context)
		{
			switch (context)
			{
				case IntroduceFieldRefactoring.InitializationContext.CONSTRUCTOR:
					myConstructorRadio.Checked = true;
					myFieldDeclarationRadio.Checked = false;
					myCurrentMemberRadio.Checked = false;
					break;
				case IntroduceFieldRefactoring.InitializationContext.CURRENT_MEMBER:
					myConstructorRadio.Checked = false;
					myFieldDeclarationRadio.Checked = false;
					myCurrentMemberRadio.Checked = true;
					break;
				case IntroduceFieldRefactoring.InitializationContext.FIELD_INITIALIZER:
					myConstructorRadio.Checked = false;
					myFieldDeclarationRadio.Checked = true;
					myCurrentMemberRadio.Checked = false;
					break;
			}
		}

		private ITypeNameSuggester GetSuggester()
		{
			// The result depends on the current checkbox state and ReplaceAllOccurences, so
			// callers fetch a new suggester after either one changes.
			return TypeSuggestionUtil.GetSuggester(myRefactoring.Expression, myRefactoring.Variable, GetExpressions(), GetEntityKind());
		}

		private Psi.CodeStyle.NamingEntityKind GetEntityKind()
		{
			// Constant takes precedence over static when choosing the naming kind.
			if (myIntroduceConstantCheckbox.Checked)
				return Psi.CodeStyle.NamingEntityKind.CONTSTANT;
			if (!myRefactoring.IsStatic)
				return Psi.CodeStyle.NamingEntityKind.FIELD;
			return Psi.CodeStyle.NamingEntityKind.STATIC_FIELD;
		}

		private Psi.IExpression[] GetExpressions()
		{
			// Name suggestions draw on every occurrence only when all will be replaced and there
			// is no variable.
			if (myRefactoring.ReplaceAllOccurences && myRefactoring.Variable == null)
				return myRefactoring.Occurences;
			// For example, with 3 occurrences and replace-all off, this is a one-element array
			// holding only the selected expression.
			return new Psi.IExpression[] {myRefactoring.Expression};
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IntroduceFieldDialog));
			this.label1 = new System.Windows.Forms.Label();
			this.myTypeCombo = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.myNameCombo = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.myPrviateRadio = new System.Windows.Forms.RadioButton();
			this.myProtectedRadio = new System.Windows.Forms.RadioButton();
			this.myInternalRadio = new System.Windows.Forms.RadioButton();
			this.myPublicRadio = new System.Windows.Forms.RadioButton();
			this.myRadonlyCheckbox = new JetBrains.UI.Components.SaveStateCheckBox();
			this.myReplaceAllOccurencesCheckbox = new System.Windows.Forms.CheckBox();
			this.myCancelButton = new System.Windows.Forms.Button();
			this.myOKButton = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.myConstructorRadio = new System.Windows.Forms.RadioButton();
			this.myFieldDeclarationRadio = new System.Windows.Forms.RadioButton();
			this.myCurrentMemberRadio = new System.Windows.Forms.RadioButton();
			this.myIntroduceConstantCheckbox = new System.Windows.Forms.CheckBox();
			this.myProtectedInternalRadio = new System.Windows.Forms.RadioButton();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 11);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(40, 16);
			this.label1.TabIndex = 2;
			this.label1.Text = "&Type:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// myTypeCombo
			// 
			this.myTypeCombo.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.myTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.myTypeCombo.Location = new System.Drawing.Point(48, 8);
			this.myTypeCombo.Name = "myTypeCombo";
			this.myTypeCombo.Size = new System.Drawing.Size(272, 21);
			this.myTypeCombo.TabIndex = 3;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(40, 19);
			this.label2.TabIndex = 0;
			this.label2.Text = "&Name:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// myNameCombo
			// 
			this.myNameCombo.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.myNameCombo.Location = new System.Drawing.Point(48, 40);
			this.myNameCombo.Name = "myNameCombo";
			this.myNameCombo.Size = new System.Drawing.Size(272, 21);
			this.myNameCombo.TabIndex = 1;
			this.myNameCombo.SelectedIndexChanged += new System.EventHandler(this.myNameCombo_SelectedIndexChanged);
			this.myNameCombo.TextChanged += new System.EventHandler(this.myNameCombo_SelectedIndexChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 72);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(120, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Initialize in:";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(168, 72);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 16);
			this.label4.TabIndex = 9;
			this.label4.Text = "Visibility:";
			// 
			// myPrviateRadio
			// 
			this.myPrviateRadio.Location = new System.Drawing.Point(176, 88);
			this.myPrviateRadio.Name = "myPrviateRadio";
			this.myPrviateRadio.TabIndex = 10;
			this.myPrviateRadio.Text = "Pri&vate";
			// 
			// myProtectedRadio
			// 
			this.myProtectedRadio.Location = new System.Drawing.Point(176, 112);
			this.myProtectedRadio.Name = "myProtectedRadio";
			this.myProtectedRadio.TabIndex = 11;
			this.myProtectedRadio.Text = "P&rotected";
			// 
			// myInternalRadio
			// 
			this.myInternalRadio.Location = new System.Drawing.Point(176, 136);
			this.myInternalRadio.Name = "myInternalRadio";
			this.myInternalRadio.TabIndex = 12;
			this.myInternalRadio.Text = "&Internal";
			// 
			// myPublicRadio
			// 
			this.myPublicRadio.Location = new System.Drawing.Point(176, 184);
			this.myPublicRadio.Name = "myPublicRadio";
			this.myPublicRadio.TabIndex = 14;
			this.myPublicRadio.Text = "P&ublic";
			// 
			// myRadonlyCheckbox
			// 
			this.myRadonlyCheckbox.Location = new System.Drawing.Point(8, 248);
			this.myRadonlyCheckbox.Name = "myRadonlyCheckbox";
			this.myRadonlyCheckbox.Size = new System.Drawing.Size(240, 24);
			this.myRadonlyCheckbox.TabIndex = 16;
			this.myRadonlyCheckbox.Text = "Declare read&only";
			// 
			// myReplaceAllOccurencesCheckbox
			// 
			this.myReplaceAllOccurencesCheckbox.Location = new System.Drawing.Point(8, 272);
			this.myReplaceAllOccurencesCheckbox.Name = "myReplaceAllOccurencesCheckbox";
			this.myReplaceAllOccurencesCheckbox.Size = new System.Drawing.Size(312, 24);
			this.myReplaceAllOccurencesCheckbox.TabIndex = 17;
			this.myReplaceAllOccurencesCheckbox.Text = "R&eplace all occurences of expression {0}";
			this.myReplaceAllOccurencesCheckbox.CheckedChanged += new System.EventHandler(this.myReplaceAllOccurencesCheckbox_CheckedChanged);
			// 
			// myCancelButton
			// 
			this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.myCancelButton.Location = new System.Drawing.Point(248, 304);
			this.myCancelButton.Name = "myCancelButton";
			this.myCancelButton.TabIndex = 19;
			this.myCancelButton.Text = "Cancel";
			// 
			// myOKButton
			// 
			this.myOKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.myOKButton.Location = new System.Drawing.Point(160, 304);
			this.myOKButton.Name = "myOKButton";
			this.myOKButton.TabIndex = 18;
			this.myOKButton.Text = "OK";
			this.myOKButton.Click += new System.EventHandler(this.myOKButton_Click);
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.myConstructorRadio,
																				 this.myFieldDeclarationRadio,
																				 this.myCurrentMemberRadio});
			this.panel1.Location = new System.Drawing.Point(8, 88);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(160, 96);
			this.panel1.TabIndex = 5;
			// 
			// myConstructorRadio
			// 
			this.myConstructorRadio.Location = new System.Drawing.Point(8, 48);
			this.myConstructorRadio.Name = "myConstructorRadio";
			this.myConstructorRadio.TabIndex = 8;
			this.myConstructorRadio.Text = "&Constructor(s)";
			// 
			// myFieldDeclarationRadio
			// 
			this.myFieldDeclarationRadio.Location = new System.Drawing.Point(8, 24);
			this.myFieldDeclarationRadio.Name = "myFieldDeclarationRadio";
			this.myFieldDeclarationRadio.Size = new System.Drawing.Size(128, 24);
			this.myFieldDeclarationRadio.TabIndex = 7;
			this.myFieldDeclarationRadio.Text = "Fiel&d declaration";
			// 
			// myCurrentMemberRadio
			// 
			this.myCurrentMemberRadio.Location = new System.Drawing.Point(8, 0);
			this.myCurrentMemberRadio.Name = "myCurrentMemberRadio";
			this.myCurrentMemberRadio.Size = new System.Drawing.Size(120, 24);
			this.myCurrentMemberRadio.TabIndex = 6;
			this.myCurrentMemberRadio.Text = "Current &member";
			this.myCurrentMemberRadio.CheckedChanged += new System.EventHandler(this.myCurrentMemberRadio_CheckedChanged);
			// 
			// myIntroduceConstantCheckbox
			// 
			this.myIntroduceConstantCheckbox.Location = new System.Drawing.Point(8, 224);
			this.myIntroduceConstantCheckbox.Name = "myIntroduceConstantCheckbox";
			this.myIntroduceConstantCheckbox.Size = new System.Drawing.Size(240, 24);
			this.myIntroduceConstantCheckbox.TabIndex = 15;
			this.myIntroduceConstantCheckbox.Text = "Introduce con&stant";
			this.myIntroduceConstantCheckbox.CheckedChanged += new System.EventHandler(this.myIntroduceConstantCheckbox_CheckedChanged);
			// 
			// myProtectedInternalRadio
			// 
			this.myProtectedInternalRadio.Location = new System.Drawing.Point(176, 160);
			this.myProtectedInternalRadio.Name = "myProtectedInternalRadio";
			this.myProtectedInternalRadio.Size = new System.Drawing.Size(136, 24);
			this.myProtectedInternalRadio.TabIndex = 13;
			this.myProtectedInternalRadio.Text = "Protected Intern&al";
			// 
			// IntroduceFieldDialog
			// 
			this.AcceptButton = this.myOKButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.myCancelButton;
			this.ClientSize = new System.Drawing.Size(328, 336);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.myProtectedInternalRadio,
																		  this.myIntroduceConstantCheckbox,
																		  this.panel1,
																		  this.myOKButton,
																		  this.myCancelButton,
																		  this.myReplaceAllOccurencesCheckbox,
																		  this.myRadonlyCheckbox,
																		  this.myPublicRadio,
																		  this.myInternalRadio,
																		  this.myProtectedRadio,
																		  this.myPrviateRadio,
																		  this.label4,
																		  this.label3,
																		  this.myNameCombo,
																		  this.label2,
																		  this.myTypeCombo,
																		  this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "IntroduceFieldDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Introduce Field";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void myReplaceAllOccurencesCheckbox_CheckedChanged(object sender, System.EventArgs e)
		{
			// This is written to the refactoring straight away, before the suggester is rebuilt,
			// because GetExpressions reads the flag from the refactoring, not from the checkbox.
			// Cancel does not undo this write.
			myRefactoring.ReplaceAllOccurences = myReplaceAllOccurencesCheckbox.Checked;
			// Suggestions depend on the expression set, so the suggester is rebuilt whenever that
			// set changes.
			mySelector.Suggester = GetSuggester();
		}

		private void myCurrentMemberRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only Enabled changes. If the box was checked earlier, it stays checked, and the OK
			// handler still reads that value.
			myRadonlyCheckbox.Enabled = !myCurrentMemberRadio.Checked;
		}

		private void myOKButton_Click(object sender, System.EventArgs e)
		{
			// If no visibility radio is checked, AccessRights keeps its previous value.
			if (myPrviateRadio.Checked)
				myRefactoring.AccessRights = Psi.AccessRights.PRIVATE;
			if (myInternalRadio.Checked)
				myRefactoring.AccessRights = Psi.AccessRights.INTERNAL;
			if (myProtectedRadio.Checked)
				myRefactoring.AccessRights = Psi.AccessRights.PROTECTED;
			if (myProtectedInternalRadio.Checked)
				myRefactoring.AccessRights = Psi.AccessRights.PROTECTED_INTERNAL;
			if (myPublicRadio.Checked)
				myRefactoring.AccessRights = Psi.AccessRights.PUBLIC;

			// This copies the dialog state back into the refactoring before the OK DialogResult
			// closes the form.
			myRefactoring.Context = GetContext();
			// Repeats the value the CheckedChanged handler has already stored, so the refactoring
			// matches the checkbox even if the handler never ran.
			myRefactoring.ReplaceAllOccurences = myReplaceAllOccurencesCheckbox.Checked;
			myRefactoring.DeclareFinal = myRadonlyCheckbox.Checked;
			// The name and type come from the selector rather than from the combos directly.
			myRefactoring.FieldName = mySelector.Name;
			myRefactoring.Type = mySelector.Type;
			myRefactoring.DeclareConstant = myIntroduceConstantCheckbox.Checked;
		}

		private IntroduceFieldRefactoring.InitializationContext GetContext()
		{
			// This is the fallback when no initialization radio is checked. If several are
			// checked, the later checks win, so constructor takes priority.
			IntroduceFieldRefactoring.InitializationContext context = IntroduceFieldRefactoring.InitializationContext.FIELD_INITIALIZER;
			if (myCurrentMemberRadio.Checked)
				context =  IntroduceFieldRefactoring.InitializationContext.CURRENT_MEMBER;
			if (myFieldDeclarationRadio.Checked)
				context =  IntroduceFieldRefactoring.InitializationContext.FIELD_INITIALIZER;
			if (myConstructorRadio.Checked)
				context = IntroduceFieldRefactoring.InitializationContext.CONSTRUCTOR;
			return context;
		}

		/// <summary>
		/// Both SelectedIndexChanged and TextChanged are wired to this handler, so names typed in
		/// and names picked from the list are both validated. OK stays disabled while the text is
		/// not a valid identifier.
		/// </summary>
		private void myNameCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (Psi.ValidityChecker.IsValidIdentifier(myNameCombo.Text))
				myOKButton.Enabled = true;
			else
				myOKButton.Enabled = false;
		}

		private void myIntroduceConstantCheckbox_CheckedChanged(object sender, System.EventArgs e)
		{
			if (myIntroduceConstantCheckbox.Checked)
			{
				// Remembers the user's initialization place so that unchecking the constant box at
				// 461 can restore it.
				myOriginalContext = GetContext();
				// The context is saved before the field-declaration radio is forced below, because
				// GetContext would otherwise return the forced value.
				myRadonlyCheckbox.SetDisable(false);
				// A C# constant must get its value in its declaration, so the field initializer is
				// forced. Constructor and current member are disabled until the box is unchecked.
				myFieldDeclarationRadio.Checked = true;
				// Disabling a radio does not uncheck it. The other two were unchecked when the
				// field-declaration radio was checked, since all three share panel1.
				myConstructorRadio.Enabled = false;
				myCurrentMemberRadio.Enabled = false;
				// GetEntityKind now returns the constant kind, so the name suggestions change.
				mySelector.Suggester = GetSuggester();
				return;
			}

			// This runs before SetContext so that, when the saved place is the current member,
			// that radio's CheckedChanged handler can disable read-only again.
			myRadonlyCheckbox.SetEnable();
			// These two radios are re-enabled from the refactoring's capability flags alone,
			// without the single-choice checks the constructor applies.
			myConstructorRadio.Enabled = myRefactoring.CanCreateInConstructors;
			myCurrentMemberRadio.Enabled = myRefactoring.CanCreateInCurrentMethod;
			// Checking the saved radio unchecks the field-declaration radio. If the saved place
			// was the field initializer, nothing visibly changes.
			SetContext(myOriginalContext);
			// The naming kind reverts to field or static field, so the suggester is rebuilt again.
			mySelector.Suggester = GetSuggester();
		}

	}
}
