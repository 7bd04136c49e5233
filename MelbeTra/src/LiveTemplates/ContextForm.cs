/*
 * Lets the user edit where a live template is available. The constructor copies the template's
 * file context, file mask and execution-context flags into radio buttons, a text box and check
 * boxes. Every control change routes through UpdateUI, which enables the context check boxes only
 * for C# files and decides whether OK is enabled. UpdateTextBox separately flags an empty file
 * mask with the error provider and disables OK. Only the OK click writes back to the template, so
 * cancelling leaves it unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra.LiveTemplates {
    public class ContextForm : Form {
        #region Fields

        private TextBox myFileMaskTextBox;
        private RadioButton myFileMaskRadio;
        private RadioButton myAnyTextFileRadio;
        private RadioButton myCSHarpFileRadio;
        private Label label1;
        private Button myCancelButton;
        private Button myOKButton;
        private JetBrains.UI.Components.SaveStateCheckBox myWhereExpressionAllowedCheck;
        private JetBrains.UI.Components.SaveStateCheckBox myEverywhereCheck;
        private JetBrains.UI.Components.SaveStateCheckBox myWhereNamespaceDeclarationAllowedCheck;
        private JetBrains.UI.Components.SaveStateCheckBox myWhereMemberDeclarationAllowedCheck;
        private JetBrains.UI.Components.SaveStateCheckBox myWhereStatementAllowedCheck;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        /// <summary>
        /// The template being edited; it is changed in place, and only by myOKButton_Click.
        /// </summary>
        private JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates.ITemplate myTemplate;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion

        #region Construction & destruction

        public ContextForm(ITemplate template) {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            myTemplate = template;

            // Every context check box starts disabled; the UpdateUI call at the end re-enables
            // them only when the C# radio ends up checked.
            myWhereStatementAllowedCheck.Enabled = false;
            myWhereExpressionAllowedCheck.Enabled = false;
            myWhereMemberDeclarationAllowedCheck.Enabled = false;
            myWhereNamespaceDeclarationAllowedCheck.Enabled = false;
            myEverywhereCheck.Enabled = false;

            string fileMask = myTemplate.FileMask;
            // Setting a radio's Checked raises its CheckedChanged handler, so UI updates already
            // run here. For FileMask the radio is checked before the text is set, so UpdateTextBox
            // first sees an empty box and shows the error, then the TextChanged from the
            // assignment runs it again with the loaded mask. A value matching none of the cases
            // leaves all radios unchecked.
            switch (myTemplate.FileContext) {
                case TemplateFileContext.CSharp:
                    myCSHarpFileRadio.Checked = true;
                    break;
                case TemplateFileContext.FileMask:
                    myFileMaskRadio.Checked = true;
                    myFileMaskTextBox.Text = fileMask;
                    break;
                case TemplateFileContext.Text:
                    myAnyTextFileRadio.Checked = true;
                    break;
            }

            TemplateExecutionContext templateContext = myTemplate.Context;
            // Each flag is tested with a bitwise AND, so a combined value such as statement plus
            // member declaration checks both boxes.
            if ((((int)templateContext) & ((int)TemplateExecutionContext.WhereStatementAllowed)) != 0)
                myWhereStatementAllowedCheck.Checked = true;
            if ((((int)templateContext) & ((int)TemplateExecutionContext.WhereExpressionAllowed)) != 0)
                myWhereExpressionAllowedCheck.Checked = true;
            if ((((int)templateContext) & ((int)TemplateExecutionContext.WhereMemberDeclarationAllowed)) != 0)
                myWhereMemberDeclarationAllowedCheck.Checked = true;
            if ((((int)templateContext) & ((int)TemplateExecutionContext.WhereNamespaceDeclarationAllowed)) != 0)
                myWhereNamespaceDeclarationAllowedCheck.Checked = true;
            if ((((int) templateContext) & ((int) TemplateExecutionContext.Default)) != 0)
                myEverywhereCheck.Checked = true;

            // Runs once more so enabled states match the loaded values even when no CheckedChanged
            // handler fired above.
            UpdateUI();
        }
        #endregion Construction & destruction

        #region Methods

        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides layout, this wires the handlers. The statement, member and namespace check boxes
        /// share the namespace handler, which like the others just calls UpdateUI. The
        /// all-text-files radio has no handler and relies on the CheckedChanged of whichever radio
        /// it unchecks.
        /// </summary>
        private void InitializeComponent()
        {
            this.myEverywhereCheck = new JetBrains.UI.Components.SaveStateCheckBox();
            this.myWhereNamespaceDeclarationAllowedCheck = new JetBrains.UI.Components.SaveStateCheckBox();
            this.myWhereMemberDeclarationAllowedCheck = new JetBrains.UI.Components.SaveStateCheckBox();
            this.myWhereExpressionAllowedCheck = new JetBrains.UI.Components.SaveStateCheckBox();
            this.myWhereStatementAllowedCheck = new JetBrains.UI.Components.SaveStateCheckBox();
            this.myFileMaskTextBox = new TextBox();
            this.myFileMaskRadio = new RadioButton();
            this.myAnyTextFileRadio = new RadioButton();
            this.myCSHarpFileRadio = new RadioButton();
            this.label1 = new Label();
            this.myCancelButton = new Button();
            this.myOKButton = new Button();
            this.errorProvider1 = new ErrorProvider();
            this.SuspendLayout();
            // 
            // myEverywhereCheck
            // 
            this.myEverywhereCheck.Location = new System.Drawing.Point(32, 144);
            this.myEverywhereCheck.Name = "myEverywhereCheck";
            this.myEverywhereCheck.Size = new System.Drawing.Size(200, 24);
            this.myEverywhereCheck.TabIndex = 8;
            this.myEverywhereCheck.Text = "Everywhere";
            this.myEverywhereCheck.CheckedChanged += new System.EventHandler(this.myEverywhereCheck_CheckedChanged);

            // 
            // myWhereNamespaceDeclarationAllowedCheck
            // 
            this.myWhereNamespaceDeclarationAllowedCheck.Location = new System.Drawing.Point(32, 120);
            this.myWhereNamespaceDeclarationAllowedCheck.Name = "myWhereNamespaceDeclarationAllowedCheck";
            this.myWhereNamespaceDeclarationAllowedCheck.Size = new System.Drawing.Size(248, 24);
            this.myWhereNamespaceDeclarationAllowedCheck.TabIndex = 7;
            this.myWhereNamespaceDeclarationAllowedCheck.Text = "Where namespace declaration allowed";
            this.myWhereNamespaceDeclarationAllowedCheck.CheckedChanged += new System.EventHandler(this.myWhereNamespaceDeclarationAllowedCheck_CheckedChanged);
            // 
            // myWhereMemberDeclarationAllowedCheck
            // 
            this.myWhereMemberDeclarationAllowedCheck.Location = new System.Drawing.Point(32, 96);
            this.myWhereMemberDeclarationAllowedCheck.Name = "myWhereMemberDeclarationAllowedCheck";
            this.myWhereMemberDeclarationAllowedCheck.Size = new System.Drawing.Size(256, 24);
            this.myWhereMemberDeclarationAllowedCheck.TabIndex = 6;
            this.myWhereMemberDeclarationAllowedCheck.Text = "Where member declaration allowed";
            this.myWhereMemberDeclarationAllowedCheck.CheckedChanged += new System.EventHandler(this.myWhereNamespaceDeclarationAllowedCheck_CheckedChanged);

            // 
            // myWhereExpressionAllowedCheck
            // 
            this.myWhereExpressionAllowedCheck.Location = new System.Drawing.Point(32, 72);
            this.myWhereExpressionAllowedCheck.Name = "myWhereExpressionAllowedCheck";
            this.myWhereExpressionAllowedCheck.Size = new System.Drawing.Size(200, 24);
            this.myWhereExpressionAllowedCheck.TabIndex = 5;
            this.myWhereExpressionAllowedCheck.Text = "Where expression allowed";
            this.myWhereExpressionAllowedCheck.CheckedChanged += new System.EventHandler(this.myWhereExpressionAllowedCheck_CheckedChanged);
            // 
            // myWhereStatementAllowedCheck
            // 
            this.myWhereStatementAllowedCheck.Location = new System.Drawing.Point(32, 48);
            this.myWhereStatementAllowedCheck.Name = "myWhereStatementAllowedCheck";
            this.myWhereStatementAllowedCheck.Size = new System.Drawing.Size(200, 24);
            this.myWhereStatementAllowedCheck.TabIndex = 4;
            this.myWhereStatementAllowedCheck.Text = "Where statement allowed";
            this.myWhereStatementAllowedCheck.CheckedChanged += new System.EventHandler(this.myWhereNamespaceDeclarationAllowedCheck_CheckedChanged);
            // 
            // myFileMaskTextBox
            // 
            this.errorProvider1.SetIconAlignment(this.myFileMaskTextBox, System.Windows.Forms.ErrorIconAlignment.MiddleRight);
            this.myFileMaskTextBox.Location = new System.Drawing.Point(32, 216);
            this.myFileMaskTextBox.Name = "myFileMaskTextBox";
            this.myFileMaskTextBox.Size = new System.Drawing.Size(248, 20);
            this.myFileMaskTextBox.TabIndex = 3;
            this.myFileMaskTextBox.Text = "";
            this.myFileMaskTextBox.TextChanged += new System.EventHandler(this.myFileMaskTextBox_TextChanged);
            // 
            // myFileMaskRadio
            // 
            this.myFileMaskRadio.Location = new System.Drawing.Point(16, 192);
            this.myFileMaskRadio.Name = "myFileMaskRadio";
            this.myFileMaskRadio.Size = new System.Drawing.Size(224, 24);
            this.myFileMaskRadio.TabIndex = 2;
            this.myFileMaskRadio.Text = "File mask (e.g. \"*.xml\"; \"*.html\"):";
            this.myFileMaskRadio.CheckedChanged += new System.EventHandler(this.myFileMaskRadio_CheckedChanged);
            // 
            // myAnyTextFileRadio
            // 
            this.myAnyTextFileRadio.Location = new System.Drawing.Point(16, 168);
            this.myAnyTextFileRadio.Name = "myAnyTextFileRadio";
            this.myAnyTextFileRadio.Size = new System.Drawing.Size(152, 24);
            this.myAnyTextFileRadio.TabIndex = 1;
            this.myAnyTextFileRadio.Text = "All text files";
            // 
            // myCSHarpFileRadio
            // 
            this.myCSHarpFileRadio.Location = new System.Drawing.Point(16, 24);
            this.myCSHarpFileRadio.Name = "myCSHarpFileRadio";
            this.myCSHarpFileRadio.Size = new System.Drawing.Size(152, 24);
            this.myCSHarpFileRadio.TabIndex = 0;
            this.myCSHarpFileRadio.Text = "C# files";
            this.myCSHarpFileRadio.CheckedChanged += new System.EventHandler(this.myCSHarpFileRadio_CheckedChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 16);
            this.label1.TabIndex = 9;
            this.label1.Text = "Template available in:";
            // 
            // myCancelButton
            // 
            this.myCancelButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.myCancelButton.DialogResult = DialogResult.Cancel;
            this.myCancelButton.Location = new System.Drawing.Point(208, 248);
            this.myCancelButton.Name = "myCancelButton";
            this.myCancelButton.TabIndex = 10;
            this.myCancelButton.Text = "Cancel";
            // 
            // myOKButton
            // 
            this.myOKButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            this.myOKButton.DialogResult = DialogResult.OK;
            this.myOKButton.Location = new System.Drawing.Point(128, 248);
            this.myOKButton.Name = "myOKButton";
            this.myOKButton.TabIndex = 11;
            this.myOKButton.Text = "OK";
            this.myOKButton.Click += new System.EventHandler(this.myOKButton_Click);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // ContextForm
            // 
            this.AcceptButton = this.myOKButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.myCancelButton;
            this.ClientSize = new System.Drawing.Size(288, 278);
            this.Controls.Add(this.myOKButton);
            this.Controls.Add(this.myCancelButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.myEverywhereCheck);
            this.Controls.Add(this.myWhereNamespaceDeclarationAllowedCheck);
            this.Controls.Add(this.myWhereMemberDeclarationAllowedCheck);
            this.Controls.Add(this.myWhereExpressionAllowedCheck);
            this.Controls.Add(this.myWhereStatementAllowedCheck);
            this.Controls.Add(this.myFileMaskTextBox);
            this.Controls.Add(this.myFileMaskRadio);
            this.Controls.Add(this.myAnyTextFileRadio);
            this.Controls.Add(this.myCSHarpFileRadio);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ContextForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Template Availability";
            this.ResumeLayout(false);

        }
        #endregion

        private void myCSHarpFileRadio_CheckedChanged(object sender, System.EventArgs e) {
            UpdateUI();
        }

        private void myWhereExpressionAllowedCheck_CheckedChanged(object sender, System.EventArgs e) {
            UpdateUI();
        }

        private void myEverywhereCheck_CheckedChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Recomputes enabled states from the current checks. Example with C# selected and
        /// Everywhere unchecked: checking only expression disables the statement box and enables
        /// OK, while clearing all four boxes disables OK. With Everywhere checked, the four
        /// specific boxes are disabled and OK stays enabled.
        /// </summary>
        private void UpdateUI() {
            // OK is reset to enabled first, so within this method only the C# branch below can
            // turn it off.
            myOKButton.Enabled = true;
            if (myCSHarpFileRadio.Checked) {
                if (!myEverywhereCheck.Checked) {
                    // Expression and statement are exclusive: while expression is checked, the
                    // statement box is disabled.
                    if (!myWhereExpressionAllowedCheck.Checked)
                        myWhereStatementAllowedCheck.SetEnable();
                    else
                        myWhereStatementAllowedCheck.SetDisable(true);
                    myWhereExpressionAllowedCheck.SetEnable();
                    myWhereMemberDeclarationAllowedCheck.SetEnable();
                    myWhereNamespaceDeclarationAllowedCheck.SetEnable();

                    myOKButton.Enabled =
                        myWhereExpressionAllowedCheck.Checked ||
                        myWhereMemberDeclarationAllowedCheck.Checked ||
                        myWhereNamespaceDeclarationAllowedCheck.Checked ||
                        myWhereStatementAllowedCheck.Checked;
                } else {
                    myWhereStatementAllowedCheck.SetDisable(true);
                    myWhereExpressionAllowedCheck.SetDisable(true);
                    myWhereMemberDeclarationAllowedCheck.SetDisable(true);
                    myWhereNamespaceDeclarationAllowedCheck.SetDisable(true);
                }
                myEverywhereCheck.Enabled = true;
            } else {
                myWhereStatementAllowedCheck.Enabled = false;
                myWhereExpressionAllowedCheck.Enabled = false;
                myWhereMemberDeclarationAllowedCheck.Enabled = false;
                myWhereNamespaceDeclarationAllowedCheck.Enabled = false;
                myEverywhereCheck.Enabled = false;
            }
            myFileMaskTextBox.Enabled = myFileMaskRadio.Checked;

        }

        /// <summary>
        /// Validates the file mask. Only empty text with the file mask radio selected counts as
        /// invalid; any non-empty text passes. It sets OK's enabled state directly, so whichever of
        /// this method and UpdateUI runs last decides it.
        /// </summary>
        private void UpdateTextBox() {
            if (myFileMaskRadio.Checked && myFileMaskTextBox.Text.Length == 0)
            {
                errorProvider1.SetError(myFileMaskTextBox, Resources.ResourcesMessages.GetInvalidFileMask());

                myOKButton.Enabled = false;
            }
            else
            {
                errorProvider1.SetError(myFileMaskTextBox, null);
                myOKButton.Enabled = true;
            }
        }

        /// <summary>
        /// Runs before the dialog closes with DialogResult.OK; this is the only place the template
        /// is written.
        /// </summary>
        private void myOKButton_Click(object sender, EventArgs e)
        {
            if (myCSHarpFileRadio.Checked)
                myTemplate.FileContext = TemplateFileContext.CSharp;
            else if (myAnyTextFileRadio.Checked)
                myTemplate.FileContext = TemplateFileContext.Text;
            else
                myTemplate.FileContext = TemplateFileContext.FileMask;

            // Built up from zero. When Everywhere is checked, only Default is stored and the
            // specific boxes are ignored.
            TemplateExecutionContext context = 0;
            if (myEverywhereCheck.Checked)
                context |= TemplateExecutionContext.Default;
            else {
                // If expression is checked, statement is dropped even when its disabled box still
                // shows checked, matching the exclusion in UpdateUI.
                if (myWhereExpressionAllowedCheck.Checked)
                    context |= TemplateExecutionContext.WhereExpressionAllowed;
                else if (myWhereStatementAllowedCheck.Checked)
                    context |= TemplateExecutionContext.WhereStatementAllowed;

                if (myWhereMemberDeclarationAllowedCheck.Checked)
                    context |= TemplateExecutionContext.WhereMemberDeclarationAllowed;
                if (myWhereNamespaceDeclarationAllowedCheck.Checked)
                    context |= TemplateExecutionContext.WhereNamespaceDeclarationAllowed;
            }
            
            // The mask text is stored whatever file context was chosen.
            myTemplate.FileMask = myFileMaskTextBox.Text;
            myTemplate.Context = context;
        }

        private void myFileMaskTextBox_TextChanged(object sender, System.EventArgs e) {
            UpdateTextBox();
        }

        private void myFileMaskRadio_CheckedChanged(object sender, System.EventArgs e) {
            // UpdateTextBox runs after UpdateUI so the mask check has the last say on OK; focus
            // then moves to the mask box.
            UpdateUI();
            UpdateTextBox();
            myFileMaskTextBox.Select();
        }

        private void myWhereNamespaceDeclarationAllowedCheck_CheckedChanged(object sender, System.EventArgs e) {
            UpdateUI();
        }
    }
}
