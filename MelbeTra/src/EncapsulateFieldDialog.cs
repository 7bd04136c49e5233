/*
 * A modal Windows Forms dialog that gathers options for turning a field into a property: the
 * property name, its visibility, which references to rewrite, whether to wrap reads and writes,
 * and whether to make the field private. The constructor takes the field, fills in defaults and
 * enables only the visibility choices that suit the field's current access. Callers read the
 * choices through the public getters after the dialog closes with OK. The name box turns OK on or
 * off, and the OK handler asks for confirmation when the name clashes with an existing member of
 * the containing type.
 */
#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.Refactoring.EncapsulateField;

using Psi = JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
	public class EncapsulateFieldDialog : System.Windows.Forms.Form
	{
        public string PropertyName
        {
            get { return myNameTextbox.Text; }
        }
        public Psi.AccessRights AccessRights
        {
            // The radios are tested in a fixed order and the first checked one wins. UNDEFINED is
            // returned only when none is checked.
            get
            {
                if (myPublicRadio.Checked)
                    return Psi.AccessRights.PUBLIC;
                if (myProtectedInternalRadio.Checked)
                    return Psi.AccessRights.PROTECTED_OR_INTERNAL;
                if (myProtectedRadio.Checked)
                    return Psi.AccessRights.PROTECTED;
                if (myInternalRadio.Checked)
                    return Psi.AccessRights.INTERNAL;
                if (myPrivateRadio.Checked)
                    return Psi.AccessRights.PRIVATE;
                return Psi.AccessRights.UNDEFINED;
            }
        }
        public EncapsulateFieldRefactoring.EncapsulationMode EncapsulationMode
        {
            // Any state other than External being checked yields ALL, including the case where
            // neither radio is checked.
            get { return myEncapsulateExternalRadio.Checked ? EncapsulateFieldRefactoring.EncapsulationMode.EXTERNAL : EncapsulateFieldRefactoring.EncapsulationMode.ALL; }
        }
        public bool MakeFieldPrivate
        {
            get { return myMakeFieldPrivateCheckbox.Checked; }
        }
        public bool EncapsualteReads
        {
            get { return myEncapsulateReadsCheckbox.Checked; }
        }
        public bool EncapsualteWrites
        {
            get { return myEncapsulateWritesCheckbox.Checked; }
        }

        private System.Windows.Forms.Label myTitleLabel;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox myNameTextbox;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button myCancelButton;
		private System.Windows.Forms.Button myOKButton;
		private System.Windows.Forms.CheckBox myEncapsulateReadsCheckbox;
		private System.Windows.Forms.CheckBox myEncapsulateWritesCheckbox;
		private System.Windows.Forms.RadioButton myEncapsulateAllRadio;
		private System.Windows.Forms.RadioButton myEncapsulateExternalRadio;
		private System.Windows.Forms.CheckBox myMakeFieldPrivateCheckbox;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.RadioButton myPublicRadio;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.RadioButton myPrivateRadio;
		private System.Windows.Forms.RadioButton myInternalRadio;
		private System.Windows.Forms.RadioButton myProtectedRadio;
		private System.Windows.Forms.RadioButton myProtectedInternalRadio;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// This is the field's containing type, kept so the OK handler can look up members that
        /// already use the chosen name.
        /// </summary>
        private Psi.ITypeElement myTypeElement;

        public EncapsulateFieldDialog(Psi.IField field)
		{
			// InitializeComponent must run first, because every control touched below is created
			// there.
			InitializeComponent();

            Logger.Assert(field != null, "field != null");
            Logger.Assert(field.IsValid(), "field.IsValid()");

            myTypeElement = field.GetContainingType();

            // The designer text of the title holds a "{0}" placeholder, which is filled with the
            // field's short name here.
            if (!DesignMode)
                myTitleLabel.Text = string.Format(myTitleLabel.Text, field.ShortName);

            myEncapsulateReadsCheckbox.Checked = true;
            myEncapsulateWritesCheckbox.Checked = true;
            // A readonly field has its writes option cleared and disabled, so only reads can be
            // encapsulated.
            if (field.IsReadonly)
            {
                myEncapsulateWritesCheckbox.Enabled = false;
                myEncapsulateWritesCheckbox.Checked = false;
            }

			// get name suggestions
			string baseName = Psi.CodeStyle.NamingUtil.GetBaseName(field.ShortName, field.IsStatic ? Psi.CodeStyle.NamingEntityKind.STATIC_FIELD : Psi.CodeStyle.NamingEntityKind.NON_STATIC_FIELD);
			Psi.CodeStyle.Name[] suggestedNames = Psi.CodeStyle.NamingUtil.SuggestVariableNames(baseName, Psi.CodeStyle.NamingEntityKind.METHOD, "");
			// The longest suggestion is kept, and on equal length the earlier one wins because
			// only a strictly longer name replaces it. Each change to Text raises TextChanged,
			// which recomputes whether OK is enabled.
			foreach(Psi.CodeStyle.Name suggestedName in  suggestedNames)
				if (myNameTextbox.Text.Length < suggestedName.ToString().Length)
					myNameTextbox.Text = suggestedName.ToString();

			// init properties controls / labels
			myEncapsulateExternalRadio.Checked = true;
			// All visibility radios start disabled with Public checked, and the switch below
			// enables a subset based on the field's access.
			myPublicRadio.Enabled = myInternalRadio.Enabled = myProtectedRadio.Enabled = myProtectedInternalRadio.Enabled = myPrivateRadio.Enabled = false;

			myPublicRadio.Checked = true;
			myMakeFieldPrivateCheckbox.Checked = true;

			// PUBLIC enables none, so Public is the only result. INTERNAL enables Public, Internal
			// and Protected internal. PROTECTED enables Public, Protected and Protected internal.
			// PROTECTED_OR_INTERNAL enables Public and Protected internal.
			switch(field.GetAccessRights())
			{
				case Psi.AccessRights.PUBLIC:
					break;
				// A private field enables every visibility radio and locks the mode to All, with
				// the mode radios and the make-private box disabled.
				case Psi.AccessRights.PRIVATE:
					myPublicRadio.Enabled = 
						myInternalRadio.Enabled = 
						myProtectedRadio.Enabled = 
						myProtectedInternalRadio.Enabled = true; 
					myPrivateRadio.Enabled = true;
					myMakeFieldPrivateCheckbox.Enabled = false;
					myEncapsulateExternalRadio.Enabled = false;
					myEncapsulateAllRadio.Enabled = false;
					myEncapsulateAllRadio.Checked = true;
					break;
				case Psi.AccessRights.INTERNAL:
					myPublicRadio.Enabled = true;
					myProtectedInternalRadio.Enabled = true;
					myInternalRadio.Enabled = true;
					break;
				case Psi.AccessRights.PROTECTED:
					myPublicRadio.Enabled = 
						myProtectedRadio.Enabled = 
						myProtectedInternalRadio.Enabled = true;
					break;
				case Psi.AccessRights.PROTECTED_OR_INTERNAL:
					myPublicRadio.Enabled = 
						myProtectedInternalRadio.Enabled = true;
					break;
			}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EncapsulateFieldDialog));
			this.myTitleLabel = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.myNameTextbox = new System.Windows.Forms.TextBox();
			this.myEncapsulateReadsCheckbox = new System.Windows.Forms.CheckBox();
			this.myEncapsulateWritesCheckbox = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.myEncapsulateAllRadio = new System.Windows.Forms.RadioButton();
			this.myEncapsulateExternalRadio = new System.Windows.Forms.RadioButton();
			this.myMakeFieldPrivateCheckbox = new System.Windows.Forms.CheckBox();
			this.myCancelButton = new System.Windows.Forms.Button();
			this.myOKButton = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.myProtectedInternalRadio = new System.Windows.Forms.RadioButton();
			this.myPrivateRadio = new System.Windows.Forms.RadioButton();
			this.myInternalRadio = new System.Windows.Forms.RadioButton();
			this.myProtectedRadio = new System.Windows.Forms.RadioButton();
			this.myPublicRadio = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// myTitleLabel
			// 
			this.myTitleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.myTitleLabel.Location = new System.Drawing.Point(8, 8);
			this.myTitleLabel.Name = "myTitleLabel";
			this.myTitleLabel.Size = new System.Drawing.Size(288, 23);
			this.myTitleLabel.TabIndex = 0;
			this.myTitleLabel.Text = "Encapsulate field {0}.";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 36);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Property &name:";
			// 
			// myNameTextbox
			// 
			this.myNameTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.myNameTextbox.Location = new System.Drawing.Point(96, 32);
			this.myNameTextbox.Name = "myNameTextbox";
			this.myNameTextbox.Size = new System.Drawing.Size(200, 20);
			this.myNameTextbox.TabIndex = 2;
			this.myNameTextbox.Text = "";
			this.myNameTextbox.TextChanged += new System.EventHandler(this.myNameTextbox_TextChanged);
			// 
			// myEncapsulateReadsCheckbox
			// 
			this.myEncapsulateReadsCheckbox.Location = new System.Drawing.Point(8, 64);
			this.myEncapsulateReadsCheckbox.Name = "myEncapsulateReadsCheckbox";
			this.myEncapsulateReadsCheckbox.Size = new System.Drawing.Size(136, 24);
			this.myEncapsulateReadsCheckbox.TabIndex = 3;
			this.myEncapsulateReadsCheckbox.Text = "Encapsulate &reads";
			// 
			// myEncapsulateWritesCheckbox
			// 
			this.myEncapsulateWritesCheckbox.Location = new System.Drawing.Point(8, 88);
			this.myEncapsulateWritesCheckbox.Name = "myEncapsulateWritesCheckbox";
			this.myEncapsulateWritesCheckbox.Size = new System.Drawing.Size(136, 24);
			this.myEncapsulateWritesCheckbox.TabIndex = 4;
			this.myEncapsulateWritesCheckbox.Text = "Encapsulate &writes";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 120);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(136, 23);
			this.label2.TabIndex = 5;
			this.label2.Text = "Encapsulate references:";
			// 
			// myEncapsulateAllRadio
			// 
			this.myEncapsulateAllRadio.Location = new System.Drawing.Point(16, 168);
			this.myEncapsulateAllRadio.Name = "myEncapsulateAllRadio";
			this.myEncapsulateAllRadio.TabIndex = 6;
			this.myEncapsulateAllRadio.Text = "&All";
			// 
			// myEncapsulateExternalRadio
			// 
			this.myEncapsulateExternalRadio.Location = new System.Drawing.Point(16, 144);
			this.myEncapsulateExternalRadio.Name = "myEncapsulateExternalRadio";
			this.myEncapsulateExternalRadio.TabIndex = 7;
			this.myEncapsulateExternalRadio.Text = "&External";
			// 
			// myMakeFieldPrivateCheckbox
			// 
			this.myMakeFieldPrivateCheckbox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myMakeFieldPrivateCheckbox.Location = new System.Drawing.Point(160, 64);
			this.myMakeFieldPrivateCheckbox.Name = "myMakeFieldPrivateCheckbox";
			this.myMakeFieldPrivateCheckbox.Size = new System.Drawing.Size(136, 24);
			this.myMakeFieldPrivateCheckbox.TabIndex = 8;
			this.myMakeFieldPrivateCheckbox.Text = "&Make field private";
			// 
			// myCancelButton
			// 
			this.myCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.myCancelButton.Location = new System.Drawing.Point(224, 288);
			this.myCancelButton.Name = "myCancelButton";
			this.myCancelButton.TabIndex = 11;
			this.myCancelButton.Text = "Cancel";
			// 
			// myOKButton
			// 
			this.myOKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.myOKButton.Location = new System.Drawing.Point(144, 288);
			this.myOKButton.Name = "myOKButton";
			this.myOKButton.TabIndex = 10;
			this.myOKButton.Text = "OK";
			this.myOKButton.Click += new System.EventHandler(this.myOKButton_Click);
			// 
			// panel1
			// 
			this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.panel1.Controls.Add(this.myProtectedInternalRadio);
			this.panel1.Controls.Add(this.myPrivateRadio);
			this.panel1.Controls.Add(this.myInternalRadio);
			this.panel1.Controls.Add(this.myProtectedRadio);
			this.panel1.Controls.Add(this.myPublicRadio);
			this.panel1.Controls.Add(this.label3);
			this.panel1.Location = new System.Drawing.Point(144, 120);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(152, 160);
			this.panel1.TabIndex = 9;
			// 
			// myProtectedInternalRadio
			// 
			this.myProtectedInternalRadio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myProtectedInternalRadio.Location = new System.Drawing.Point(16, 96);
			this.myProtectedInternalRadio.Name = "myProtectedInternalRadio";
			this.myProtectedInternalRadio.Size = new System.Drawing.Size(136, 24);
			this.myProtectedInternalRadio.TabIndex = 20;
			this.myProtectedInternalRadio.Text = "Pro&tected internal";
			// 
			// myPrivateRadio
			// 
			this.myPrivateRadio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myPrivateRadio.Location = new System.Drawing.Point(16, 120);
			this.myPrivateRadio.Name = "myPrivateRadio";
			this.myPrivateRadio.Size = new System.Drawing.Size(136, 24);
			this.myPrivateRadio.TabIndex = 21;
			this.myPrivateRadio.Text = "Pri&vate";
			// 
			// myInternalRadio
			// 
			this.myInternalRadio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myInternalRadio.Location = new System.Drawing.Point(16, 72);
			this.myInternalRadio.Name = "myInternalRadio";
			this.myInternalRadio.Size = new System.Drawing.Size(136, 24);
			this.myInternalRadio.TabIndex = 19;
			this.myInternalRadio.Text = "&Internal";
			// 
			// myProtectedRadio
			// 
			this.myProtectedRadio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myProtectedRadio.Location = new System.Drawing.Point(16, 48);
			this.myProtectedRadio.Name = "myProtectedRadio";
			this.myProtectedRadio.Size = new System.Drawing.Size(136, 24);
			this.myProtectedRadio.TabIndex = 18;
			this.myProtectedRadio.Text = "Pr&otected";
			// 
			// myPublicRadio
			// 
			this.myPublicRadio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.myPublicRadio.Location = new System.Drawing.Point(16, 24);
			this.myPublicRadio.Name = "myPublicRadio";
			this.myPublicRadio.Size = new System.Drawing.Size(136, 24);
			this.myPublicRadio.TabIndex = 17;
			this.myPublicRadio.Text = "&Public";
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label3.Location = new System.Drawing.Point(8, 0);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(144, 23);
			this.label3.TabIndex = 16;
			this.label3.Text = "Property visibility:";
			// 
			// EncapsulateFieldDialog
			// 
			this.AcceptButton = this.myOKButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.myCancelButton;
			this.ClientSize = new System.Drawing.Size(304, 318);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.myOKButton);
			this.Controls.Add(this.myCancelButton);
			this.Controls.Add(this.myMakeFieldPrivateCheckbox);
			this.Controls.Add(this.myEncapsulateExternalRadio);
			this.Controls.Add(this.myEncapsulateAllRadio);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.myEncapsulateWritesCheckbox);
			this.Controls.Add(this.myEncapsulateReadsCheckbox);
			this.Controls.Add(this.myNameTextbox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.myTitleLabel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "EncapsulateFieldDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Encapsulate Field";
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private void myNameTextbox_TextChanged(object sender, System.EventArgs e)
		{
            // This runs only when the name text changes, so toggling the reads or writes boxes
            // alone does not update OK.
            myOKButton.Enabled = (myEncapsulateReadsCheckbox.Checked || myEncapsulateWritesCheckbox.Checked) && Psi.ValidityChecker.IsValidIdentifier(myNameTextbox.Text);
		}

        private void myOKButton_Click(object sender, System.EventArgs e)
        {
            // Any member of the type with this name counts as a clash. Answering anything but Yes
            // returns early and leaves the dialog open for editing.
            if (myTypeElement.GetMembers(myNameTextbox.Text).Length > 0) // show warning
                if (MessageBox.Show(this,
                    string.Format("There's already a member with name {0} in this type. Do you want to proceed with this name?", myNameTextbox.Text),
                    "Encapsulate Field", 
                    MessageBoxButtons.YesNo, 
                    MessageBoxIcon.Warning) != DialogResult.Yes)
                    return; // force user to change name

            // Setting DialogResult is what callers check. The explicit Close then dismisses the
            // form.
            DialogResult = DialogResult.OK;

            Close();
        }
    }
}
