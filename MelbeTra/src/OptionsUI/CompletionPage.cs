/*
 * Builds and backs a Windows Forms options page for code completion settings. InitializeUI copies
 * values from CodeCompletionController.Instance and FontsManager.Instance into the controls, and
 * OnOk writes them back, so InitializeUI must run before OnOk or the designer defaults will be
 * saved. Between those two calls, the check-box and radio handlers keep dependent controls enabled
 * and keep the font link text in step. The lookup font chosen in the dialog is held in a field and
 * only stored on OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.UI.Fonts;

namespace MelbeTra.OptionsUI
{
	/// <summary>
	/// Options page for code completion settings.
	/// </summary>
	public class CompletionPage : System.Windows.Forms.UserControl, IOptionPage
	{
		private System.Windows.Forms.CheckBox autoCompleteBasicCheckbox;
		private System.Windows.Forms.CheckBox autoCompleteSmartCheckbox;
		private System.Windows.Forms.CheckBox autoCompleteClassNameCheckbox;
		private System.Windows.Forms.CheckBox autoPopupAfterDotCheckbox;
		private System.Windows.Forms.NumericUpDown autoPopupAfterDotDelayUpDown;
		private System.Windows.Forms.CheckBox caseSensitiveCompletionCheckbox;
		private System.Windows.Forms.CheckBox autoCompleteCommonPrefixCheckbox;
		private System.Windows.Forms.CheckBox autoCompleteKeywordsCheckBox;
		private System.Windows.Forms.NumericUpDown keywordLengthUpDown;
		private System.Windows.Forms.Label label4;
		private CheckBox autoPopupAfterNewCheckbox;
		private CheckBox myShowSignaturesCheckBox;
		private CheckBox myShowSummaryCheckBox;
		private CheckBox myMarkImmediateTypeMembersCheckBox;
		private GroupBox groupBox2;
		private GroupBox groupBox3;
		private Label label1;
		private RadioButton myEditorFontRadio;
		private RadioButton myCustomFontRadio;
		private Label label2;
		private LinkLabel linkLabel1;
		private GroupBox groupBox4;
		private Label label5;
		private Label label3;
		private NumericUpDown myLookupHeightUpDown;
		private Label label7;

		/// <summary>
		/// The lookup font picked on this page. It is read from FontsManager in InitializeUI,
		/// replaced by the font dialog and written back in OnOk, and it may be null.
		/// </summary>
		private Font myLookupFont;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CompletionPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed children are disposed when disposing is true, and base.Dispose runs in
			// both cases.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.autoPopupAfterDotDelayUpDown = new System.Windows.Forms.NumericUpDown();
			this.autoPopupAfterDotCheckbox = new System.Windows.Forms.CheckBox();
			this.autoCompleteClassNameCheckbox = new System.Windows.Forms.CheckBox();
			this.autoCompleteSmartCheckbox = new System.Windows.Forms.CheckBox();
			this.autoCompleteBasicCheckbox = new System.Windows.Forms.CheckBox();
			this.caseSensitiveCompletionCheckbox = new System.Windows.Forms.CheckBox();
			this.autoCompleteCommonPrefixCheckbox = new System.Windows.Forms.CheckBox();
			this.autoCompleteKeywordsCheckBox = new System.Windows.Forms.CheckBox();
			this.keywordLengthUpDown = new System.Windows.Forms.NumericUpDown();
			this.label4 = new System.Windows.Forms.Label();
			this.autoPopupAfterNewCheckbox = new System.Windows.Forms.CheckBox();
			this.myShowSignaturesCheckBox = new System.Windows.Forms.CheckBox();
			this.myShowSummaryCheckBox = new System.Windows.Forms.CheckBox();
			this.myMarkImmediateTypeMembersCheckBox = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label3 = new System.Windows.Forms.Label();
			this.myLookupHeightUpDown = new System.Windows.Forms.NumericUpDown();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.label2 = new System.Windows.Forms.Label();
			this.myEditorFontRadio = new System.Windows.Forms.RadioButton();
			this.myCustomFontRadio = new System.Windows.Forms.RadioButton();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.label5 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.autoPopupAfterDotDelayUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.keywordLengthUpDown)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.myLookupHeightUpDown)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.SuspendLayout();
			// 
			// autoPopupAfterDotDelayUpDown
			// 
			this.autoPopupAfterDotDelayUpDown.Increment = new System.Decimal(new int[] {
																							100,
																							0,
																							0,
																							0});
			this.autoPopupAfterDotDelayUpDown.Location = new System.Drawing.Point(80, 64);
			this.autoPopupAfterDotDelayUpDown.Maximum = new System.Decimal(new int[] {
																						 10000,
																						 0,
																						 0,
																						 0});
			this.autoPopupAfterDotDelayUpDown.Name = "autoPopupAfterDotDelayUpDown";
			this.autoPopupAfterDotDelayUpDown.Size = new System.Drawing.Size(72, 20);
			this.autoPopupAfterDotDelayUpDown.TabIndex = 3;
			this.autoPopupAfterDotDelayUpDown.Value = new System.Decimal(new int[] {
																					   1000,
																					   0,
																					   0,
																					   0});
			this.autoPopupAfterDotDelayUpDown.ValueChanged += new System.EventHandler(this.autoPopupAfterDotDelayUpDown_ValueChanged);
			// 
			// autoPopupAfterDotCheckbox
			// 
			this.autoPopupAfterDotCheckbox.Location = new System.Drawing.Point(8, 16);
			this.autoPopupAfterDotCheckbox.Name = "autoPopupAfterDotCheckbox";
			this.autoPopupAfterDotCheckbox.Size = new System.Drawing.Size(152, 20);
			this.autoPopupAfterDotCheckbox.TabIndex = 1;
			this.autoPopupAfterDotCheckbox.Text = "Auto-popup after dot";
			this.autoPopupAfterDotCheckbox.CheckedChanged += new System.EventHandler(this.autoPopupAfterDotCheckbox_CheckedChanged);
			// 
			// autoCompleteClassNameCheckbox
			// 
			this.autoCompleteClassNameCheckbox.Location = new System.Drawing.Point(24, 80);
			this.autoCompleteClassNameCheckbox.Name = "autoCompleteClassNameCheckbox";
			this.autoCompleteClassNameCheckbox.Size = new System.Drawing.Size(288, 20);
			this.autoCompleteClassNameCheckbox.TabIndex = 3;
			this.autoCompleteClassNameCheckbox.Text = "Type Name";
			// 
			// autoCompleteSmartCheckbox
			// 
			this.autoCompleteSmartCheckbox.Location = new System.Drawing.Point(24, 56);
			this.autoCompleteSmartCheckbox.Name = "autoCompleteSmartCheckbox";
			this.autoCompleteSmartCheckbox.Size = new System.Drawing.Size(288, 20);
			this.autoCompleteSmartCheckbox.TabIndex = 2;
			this.autoCompleteSmartCheckbox.Text = "Smart";
			// 
			// autoCompleteBasicCheckbox
			// 
			this.autoCompleteBasicCheckbox.Location = new System.Drawing.Point(24, 32);
			this.autoCompleteBasicCheckbox.Name = "autoCompleteBasicCheckbox";
			this.autoCompleteBasicCheckbox.Size = new System.Drawing.Size(288, 20);
			this.autoCompleteBasicCheckbox.TabIndex = 1;
			this.autoCompleteBasicCheckbox.Text = "Basic";
			// 
			// caseSensitiveCompletionCheckbox
			// 
			this.caseSensitiveCompletionCheckbox.Location = new System.Drawing.Point(8, 128);
			this.caseSensitiveCompletionCheckbox.Name = "caseSensitiveCompletionCheckbox";
			this.caseSensitiveCompletionCheckbox.Size = new System.Drawing.Size(184, 24);
			this.caseSensitiveCompletionCheckbox.TabIndex = 5;
			this.caseSensitiveCompletionCheckbox.Text = "Case sensitive completion";
			// 
			// autoCompleteCommonPrefixCheckbox
			// 
			this.autoCompleteCommonPrefixCheckbox.Location = new System.Drawing.Point(8, 104);
			this.autoCompleteCommonPrefixCheckbox.Name = "autoCompleteCommonPrefixCheckbox";
			this.autoCompleteCommonPrefixCheckbox.Size = new System.Drawing.Size(176, 24);
			this.autoCompleteCommonPrefixCheckbox.TabIndex = 4;
			this.autoCompleteCommonPrefixCheckbox.Text = "Autocomplete common prefix";
			// 
			// autoCompleteKeywordsCheckBox
			// 
			this.autoCompleteKeywordsCheckBox.Location = new System.Drawing.Point(8, 152);
			this.autoCompleteKeywordsCheckBox.Name = "autoCompleteKeywordsCheckBox";
			this.autoCompleteKeywordsCheckBox.Size = new System.Drawing.Size(184, 24);
			this.autoCompleteKeywordsCheckBox.TabIndex = 6;
			this.autoCompleteKeywordsCheckBox.Text = "Include keywords longer than:";
			this.autoCompleteKeywordsCheckBox.CheckedChanged += new System.EventHandler(this.autoCompleteKeywordsCheckBox_CheckedChanged);
			// 
			// keywordLengthUpDown
			// 
			this.keywordLengthUpDown.Location = new System.Drawing.Point(192, 152);
			this.keywordLengthUpDown.Maximum = new System.Decimal(new int[] {
																				20,
																				0,
																				0,
																				0});
			this.keywordLengthUpDown.Name = "keywordLengthUpDown";
			this.keywordLengthUpDown.Size = new System.Drawing.Size(56, 20);
			this.keywordLengthUpDown.TabIndex = 7;
			this.keywordLengthUpDown.Value = new System.Decimal(new int[] {
																			  4,
																			  0,
																			  0,
																			  0});
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(256, 152);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 24);
			this.label4.TabIndex = 107;
			this.label4.Text = "characters";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// autoPopupAfterNewCheckbox
			// 
			this.autoPopupAfterNewCheckbox.Location = new System.Drawing.Point(8, 40);
			this.autoPopupAfterNewCheckbox.Name = "autoPopupAfterNewCheckbox";
			this.autoPopupAfterNewCheckbox.Size = new System.Drawing.Size(160, 20);
			this.autoPopupAfterNewCheckbox.TabIndex = 2;
			this.autoPopupAfterNewCheckbox.Text = "Auto-popup after new";
			this.autoPopupAfterNewCheckbox.CheckedChanged += new System.EventHandler(this.autoPopupAfterNewCheckbox_CheckedChanged);
			// 
			// myShowSignaturesCheckBox
			// 
			this.myShowSignaturesCheckBox.Location = new System.Drawing.Point(8, 56);
			this.myShowSignaturesCheckBox.Name = "myShowSignaturesCheckBox";
			this.myShowSignaturesCheckBox.Size = new System.Drawing.Size(184, 24);
			this.myShowSignaturesCheckBox.TabIndex = 3;
			this.myShowSignaturesCheckBox.Text = "Show signatures";
			// 
			// myShowSummaryCheckBox
			// 
			this.myShowSummaryCheckBox.Location = new System.Drawing.Point(8, 80);
			this.myShowSummaryCheckBox.Name = "myShowSummaryCheckBox";
			this.myShowSummaryCheckBox.Size = new System.Drawing.Size(184, 24);
			this.myShowSummaryCheckBox.TabIndex = 4;
			this.myShowSummaryCheckBox.Text = "Show summary";
			// 
			// myMarkImmediateTypeMembersCheckBox
			// 
			this.myMarkImmediateTypeMembersCheckBox.Location = new System.Drawing.Point(8, 104);
			this.myMarkImmediateTypeMembersCheckBox.Name = "myMarkImmediateTypeMembersCheckBox";
			this.myMarkImmediateTypeMembersCheckBox.Size = new System.Drawing.Size(296, 24);
			this.myMarkImmediateTypeMembersCheckBox.TabIndex = 5;
			this.myMarkImmediateTypeMembersCheckBox.Text = "Emphasize immediate type members";
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.groupBox2.Controls.Add(this.label3);
			this.groupBox2.Controls.Add(this.myLookupHeightUpDown);
			this.groupBox2.Controls.Add(this.linkLabel1);
			this.groupBox2.Controls.Add(this.label2);
			this.groupBox2.Controls.Add(this.myShowSignaturesCheckBox);
			this.groupBox2.Controls.Add(this.myShowSummaryCheckBox);
			this.groupBox2.Controls.Add(this.myMarkImmediateTypeMembersCheckBox);
			this.groupBox2.Controls.Add(this.myEditorFontRadio);
			this.groupBox2.Controls.Add(this.myCustomFontRadio);
			this.groupBox2.Location = new System.Drawing.Point(8, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(480, 160);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Appearance";
			this.groupBox2.Enter += new System.EventHandler(this.groupBox2_Enter);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 128);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(144, 20);
			this.label3.TabIndex = 120;
			this.label3.Text = "Lookup height (rows):";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// myLookupHeightUpDown
			// 
			this.myLookupHeightUpDown.Location = new System.Drawing.Point(160, 128);
			this.myLookupHeightUpDown.Maximum = new System.Decimal(new int[] {
																				 30,
																				 0,
																				 0,
																				 0});
			this.myLookupHeightUpDown.Minimum = new System.Decimal(new int[] {
																				 2,
																				 0,
																				 0,
																				 0});
			this.myLookupHeightUpDown.Name = "myLookupHeightUpDown";
			this.myLookupHeightUpDown.Size = new System.Drawing.Size(48, 20);
			this.myLookupHeightUpDown.TabIndex = 6;
			this.myLookupHeightUpDown.Value = new System.Decimal(new int[] {
																			   11,
																			   0,
																			   0,
																			   0});
			// 
			// linkLabel1
			// 
			this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.linkLabel1.Location = new System.Drawing.Point(192, 32);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(280, 23);
			this.linkLabel1.TabIndex = 2;
			this.linkLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.linkLabel1.Click += new System.EventHandler(this.linkLabel1_Click);
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 16);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 118;
			this.label2.Text = "Font:";
			// 
			// myEditorFontRadio
			// 
			this.myEditorFontRadio.Location = new System.Drawing.Point(24, 32);
			this.myEditorFontRadio.Name = "myEditorFontRadio";
			this.myEditorFontRadio.Size = new System.Drawing.Size(144, 24);
			this.myEditorFontRadio.TabIndex = 0;
			this.myEditorFontRadio.Text = "Editor font";
			// 
			// myCustomFontRadio
			// 
			this.myCustomFontRadio.Location = new System.Drawing.Point(176, 32);
			this.myCustomFontRadio.Name = "myCustomFontRadio";
			this.myCustomFontRadio.Size = new System.Drawing.Size(16, 24);
			this.myCustomFontRadio.TabIndex = 1;
			this.myCustomFontRadio.CheckedChanged += new System.EventHandler(this.myCustomFontRadio_CheckedChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.groupBox3.Controls.Add(this.label7);
			this.groupBox3.Controls.Add(this.label1);
			this.groupBox3.Controls.Add(this.autoPopupAfterNewCheckbox);
			this.groupBox3.Controls.Add(this.autoPopupAfterDotCheckbox);
			this.groupBox3.Controls.Add(this.autoPopupAfterDotDelayUpDown);
			this.groupBox3.Location = new System.Drawing.Point(8, 368);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(480, 96);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Auto-Popup";
			// 
			// label7
			// 
			this.label7.Location = new System.Drawing.Point(8, 64);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(72, 16);
			this.label7.TabIndex = 111;
			this.label7.Text = "Delay:";
			this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(160, 64);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 20);
			this.label1.TabIndex = 110;
			this.label1.Text = "ms";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// groupBox4
			// 
			this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.groupBox4.Controls.Add(this.label5);
			this.groupBox4.Controls.Add(this.autoCompleteClassNameCheckbox);
			this.groupBox4.Controls.Add(this.autoCompleteSmartCheckbox);
			this.groupBox4.Controls.Add(this.autoCompleteBasicCheckbox);
			this.groupBox4.Controls.Add(this.autoCompleteCommonPrefixCheckbox);
			this.groupBox4.Controls.Add(this.caseSensitiveCompletionCheckbox);
			this.groupBox4.Controls.Add(this.keywordLengthUpDown);
			this.groupBox4.Controls.Add(this.label4);
			this.groupBox4.Controls.Add(this.autoCompleteKeywordsCheckBox);
			this.groupBox4.Location = new System.Drawing.Point(8, 176);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(480, 184);
			this.groupBox4.TabIndex = 1;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Behaviour";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(8, 16);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(272, 16);
			this.label5.TabIndex = 0;
			this.label5.Text = "Skip completion list with one choice:";
			// 
			// CompletionPage
			// 
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox2);
			this.Name = "CompletionPage";
			this.Size = new System.Drawing.Size(496, 472);
			this.Load += new System.EventHandler(this.CompletionOptions_Load);
			((System.ComponentModel.ISupportInitialize)(this.autoPopupAfterDotDelayUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.keywordLengthUpDown)).EndInit();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.myLookupHeightUpDown)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Loads every control from the shared singletons. The keyword length box is shown one less
		/// than the stored minimum, and OnOk adds the one back.
		/// </summary>
		public void InitializeUI()
		{
			try
			{
				caseSensitiveCompletionCheckbox.Checked = CodeCompletionController.Instance.CaseSensitiveCompletion;
				autoCompleteBasicCheckbox.Checked = CodeCompletionController.Instance.AutoCompleteBasicCompletion;
				autoCompleteSmartCheckbox.Checked = CodeCompletionController.Instance.AutoCompleteSmartCompletion;
				autoCompleteClassNameCheckbox.Checked = CodeCompletionController.Instance.AutoCompleteClassNameCompletion;
				autoPopupAfterDotCheckbox.Checked = CodeCompletionController.Instance.AutoPopupAfterDot;
				autoPopupAfterDotDelayUpDown.Value = CodeCompletionController.Instance.AutoPopupDelay;
				autoPopupAfterNewCheckbox.Checked = CodeCompletionController.Instance.AutoPopupAfterNew;
				autoCompleteCommonPrefixCheckbox.Checked = CodeCompletionController.Instance.AutocompleteCommonPrefix;
				myShowSignaturesCheckBox.Checked = CodeCompletionController.Instance.ShowSignatures;
				myShowSummaryCheckBox.Checked = CodeCompletionController.Instance.ShowSummary;
				autoCompleteKeywordsCheckBox.Checked = CodeCompletionController.Instance.KeywordCompletionEnabled;
				// The label reads "longer than N", so a stored minimum length of 5 shows as 4. The
				// box allows 0 to 20, which covers stored minimums 1 to 21.
				keywordLengthUpDown.Value = CodeCompletionController.Instance.KeywordCompletionMinLength - 1;
				// CheckedChanged may not fire when the stored value equals the current state, so
				// the enabled state is set directly here.
				keywordLengthUpDown.Enabled = autoCompleteKeywordsCheckBox.Checked;
				myMarkImmediateTypeMembersCheckBox.Checked = CodeCompletionController.Instance.HighlightImmediateMembers;

				myLookupFont = FontsManager.Instance.LookupFont;
				// Called before the radio buttons are set, and again afterwards, because checking
				// the custom radio raises its handler, which also calls UpdateText.
				UpdateText();

				if (FontsManager.Instance.UseEditorFontForLookups)
				{
					myEditorFontRadio.Checked = true;
					myCustomFontRadio.Checked = false;
				}
				else
				{
					myEditorFontRadio.Checked = false;
					myCustomFontRadio.Checked = true;
				}
				
				UpdateText();

				// The box only accepts 2 to 30, and assigning a value outside that range throws,
				// which lands in the catch below.
				myLookupHeightUpDown.Value = CodeCompletionController.Instance.LookupHeight;
				
				// Adds the bound shortcut to each completion check box. This is skipped in the
				// designer, where ActionManager is not consulted.
				if (!DesignMode)
				{
					string completeCommand = ActionManager.Instance.GetShortcut("CompleteCode").ToString();
					// Keeps only the text after the first "::". A shortcut string "A::B" becomes
					// "B", and a string without "::" is used whole.
					if (completeCommand.IndexOf("::") >= 0)
						completeCommand = completeCommand.Substring(completeCommand.IndexOf("::") + 2);
					// The text is appended rather than replaced, so each further call adds another
					// suffix.
					autoCompleteBasicCheckbox.Text += " (" + completeCommand + ")";

					string smartCompleteCommand = ActionManager.Instance.GetShortcut("SmartCompleteCode").ToString();
					if (smartCompleteCommand.IndexOf("::") >= 0)
						smartCompleteCommand = smartCompleteCommand.Substring(smartCompleteCommand.IndexOf("::") + 2);
					autoCompleteSmartCheckbox.Text += " (" + smartCompleteCommand + ")";

					string typeNameCompleteCommand = ActionManager.Instance.GetShortcut("TypeNameCompleteCode").ToString();
					if (typeNameCompleteCommand.IndexOf("::") >= 0)
						typeNameCompleteCommand = typeNameCompleteCommand.Substring(typeNameCompleteCommand.IndexOf("::") + 2);
					autoCompleteClassNameCheckbox.Text += " (" + typeNameCompleteCommand + ")";
				}
			}
			catch (Exception)
			{
				// ignore -- testing environment
			}
		}

		// display font choice
		void UpdateText()
		{
			// Builds the text as "Family, Npt. Change...", so the link starts at the index where
			// "Change..." begins. With no font, the link area is emptied.
			if (myLookupFont != null) 
			{
				linkLabel1.Text = myLookupFont.FontFamily.Name + ", " + myLookupFont.SizeInPoints + "pt. ";
				int Start = linkLabel1.Text.Length;
				linkLabel1.Text += "Change...";
				linkLabel1.LinkArea = new LinkArea(Start, linkLabel1.Text.Length);
			} 
			else 
			{
				myCustomFontRadio.Text = "";
				linkLabel1.LinkArea = new LinkArea();
			}
		}

		/// <summary>
		/// Writes every control back to the singletons, including the lookup font, which may be
		/// null, and the editor-font choice taken from the radio state.
		/// </summary>
		public void OnOk()
		{
			CodeCompletionController.Instance.CaseSensitiveCompletion = caseSensitiveCompletionCheckbox.Checked;
			CodeCompletionController.Instance.AutoCompleteBasicCompletion = autoCompleteBasicCheckbox.Checked;
			CodeCompletionController.Instance.AutoCompleteSmartCompletion = autoCompleteSmartCheckbox.Checked;
			CodeCompletionController.Instance.AutoCompleteClassNameCompletion = autoCompleteClassNameCheckbox.Checked;
			CodeCompletionController.Instance.AutoPopupAfterDot = autoPopupAfterDotCheckbox.Checked;
			CodeCompletionController.Instance.AutoPopupDelay = (int)autoPopupAfterDotDelayUpDown.Value;
			CodeCompletionController.Instance.AutoPopupAfterNew = autoPopupAfterNewCheckbox.Checked;
			CodeCompletionController.Instance.AutocompleteCommonPrefix = autoCompleteCommonPrefixCheckbox.Checked;
			CodeCompletionController.Instance.ShowSignatures = myShowSignaturesCheckBox.Checked;
			CodeCompletionController.Instance.ShowSummary = myShowSummaryCheckBox.Checked;
			CodeCompletionController.Instance.KeywordCompletionEnabled = autoCompleteKeywordsCheckBox.Checked;
			// Reverses the minus one from InitializeUI: a box value of 4 stores a minimum length
			// of 5.
			CodeCompletionController.Instance.KeywordCompletionMinLength = (int)keywordLengthUpDown.Value + 1;
			CodeCompletionController.Instance.HighlightImmediateMembers = myMarkImmediateTypeMembersCheckBox.Checked;
			
			FontsManager.Instance.LookupFont = myLookupFont;
			FontsManager.Instance.UseEditorFontForLookups = myEditorFontRadio.Checked;

			CodeCompletionController.Instance.LookupHeight = (int)myLookupHeightUpDown.Value;
		}
		
		/// <summary>
		/// Returns the page itself as the control the options host displays.
		/// </summary>
		public UserControl Control
		{ 
			get
			{
				return this;
			}
		}

		public void OnActivated(bool activated)
		{
		}

		/// <summary>
		/// The delay box applies to both auto-popup triggers, so it stays enabled while either one
		/// is checked. The handler for the "after new" box uses the same rule.
		/// </summary>
		private void autoPopupAfterDotCheckbox_CheckedChanged(object sender, System.EventArgs e)
		{
			autoPopupAfterDotDelayUpDown.Enabled = autoPopupAfterDotCheckbox.Checked || autoPopupAfterNewCheckbox.Checked;
		}

		private void autoPopupAfterDotDelayUpDown_ValueChanged(object sender, System.EventArgs e)
		{
		}

		private void CompletionOptions_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Keyword length only matters while keyword completion is on.
		/// </summary>
		private void autoCompleteKeywordsCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			keywordLengthUpDown.Enabled = autoCompleteKeywordsCheckBox.Checked;
		}

		private void groupBox2_Enter(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Refreshes the font text when the custom-font choice changes.
		/// </summary>
		private void myCustomFontRadio_CheckedChanged(object sender, EventArgs e)
		{
			UpdateText();
		}

		/// <summary>
		/// Opens a font dialog seeded with the current font. On cancel the font is kept, and
		/// UpdateText still refreshes the label.
		/// </summary>
		private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			FontDialog fontDlg = new FontDialog();

			fontDlg.Font = myLookupFont;
			fontDlg.FontMustExist = true;
			fontDlg.AllowScriptChange = false;
			fontDlg.AllowVerticalFonts = false;
			fontDlg.ShowEffects = false;
			fontDlg.ShowApply = false;
			fontDlg.ShowColor = false;
			fontDlg.ShowHelp = false;

			// The chosen font only goes into the field; FontsManager is not changed until OnOk.
			if (fontDlg.ShowDialog(this) == DialogResult.OK) 
				myLookupFont = fontDlg.Font;
			UpdateText();
		}

		private void autoPopupAfterNewCheckbox_CheckedChanged(object sender, EventArgs e)
		{
            autoPopupAfterDotDelayUpDown.Enabled = autoPopupAfterDotCheckbox.Checked || autoPopupAfterNewCheckbox.Checked;
		}

		/// <summary>
		/// Any click on the label, not just on the link part, selects the custom-font radio, which
		/// clears the editor-font radio in the same group box.
		/// </summary>
		private void linkLabel1_Click(object sender, EventArgs e)
		{
			myCustomFontRadio.Checked = true;
		}
	}
}
