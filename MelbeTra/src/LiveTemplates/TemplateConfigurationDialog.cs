/*
 * A Windows Forms dialog edits one template's abbreviation, description, reformat flag, text and
 * variable list. Assigning Template loads these into the controls and hands the template to the
 * variables manager, which owns the field list shown in a virtual grid. Edits to the text boxes,
 * the editor text, grid selection and the value cells all go through UpdateUI, which checks the
 * input again and enables OK and the move buttons. Nothing is written back to the template until
 * OK is clicked. The constructor wires the grid and manager, so Template can be assigned only
 * after construction.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using SourceGrid2;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Editor;
using SourceGrid2.Cells.Virtual;
using JetBrains.MelbeTra.UI;
using Microsoft.Win32;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services;

using Resources = JetBrains.MelbeTra.Resources;


namespace MelbeTra.LiveTemplates
{
	public class TemplateConfigurationDialog : Form
	{
		private TemplateConfiguration templateConfiguration1;
		private Label label1;
		private Panel myVariablesPanel;
		private VariablesManager myVariablesManager;
		private GridVirtual myGrid;
		private VirtualColumnHeader myColumnHeader;
		private FieldNameCellVirtual myFieldNameCellVirtual;
		private FieldEditableIndexCellVirtual myFieldEditableIndexCellVirtual;
		private FieldDescriptionCellVirtual		myFieldDescriptionCellVirtual;
		private	Button	myCancelButton;
		private	Button	myOKButton;
		private Label label2;
		private TextBox myAbbreviationTextBox;
		private TextBox myDescriptionTextBox;
		private Label label3;
		private ErrorProvider errorProvider1;
		private CheckBox myReformatCheckbox;
		private Button myMoveUpButton;
		private Button myMoveDownButton;
		private ITemplate myTemplate;
		/// <summary>
		/// All known templates, used to reject an abbreviation that another template already has;
		/// the template being edited is skipped by reference.
		/// </summary>
		private ITemplate[] myTemplates;
		private	System.ComponentModel.Container components = null;
		private	Label myErrorLabel;
		/// <summary>
		/// When true, no abbreviation is required but the text must contain the $SELECTION$ marker.
		/// </summary>
		private bool mySurroundMode=false;
		private Label label4;
		private LinkLabel myContextLinkLabel;

		public bool SurroundMode
		{
			get
			{
				return mySurroundMode;
			}

			set
			{
				mySurroundMode = value;

				// Turning the mode on hides the abbreviation and stretches the description box
				// left while keeping its right edge. For example, a box at x=168 with width 424
				// ends at 592, and becomes x=8 with width 584.
				if(mySurroundMode)
				{
					myAbbreviationTextBox.Visible = false;
					label2.Visible = false;

					int right = myDescriptionTextBox.Bounds.Right;
					myDescriptionTextBox.Location = new Point(myAbbreviationTextBox.Location.X, myDescriptionTextBox.Location.Y);
					myDescriptionTextBox.Width = right - myDescriptionTextBox.Location.X;
					label3.Location = new Point(myDescriptionTextBox.Location.X, label3.Location.Y);
					myContextLinkLabel.Visible = false;
				}

				UpdateUI();
			}
		}

		public ITemplate Template
		{
			get
			{
				return myTemplate;
			}

			// The manager and editor receive the new template before the grid is rebuilt, and
			// UpdateUI runs last so validation sees the new abbreviation, text and fields.
			set
			{
				myTemplate = value;

				myDescriptionTextBox.Text = myTemplate.Description;
				myAbbreviationTextBox.Text = myTemplate.Abbreviation;
				myReformatCheckbox.Checked = myTemplate.Reformat;

				myVariablesManager.SetTemplate(myTemplate);

				templateConfiguration1.RichTextEditor.SetText(myTemplate.Text);

				BuildVariablesList();

				UpdateUI();
			}
		}

		public TemplateConfigurationDialog(ITemplate[] templates)
		{
			InitializeComponent();

			Icon = Resources.ResourceLoader.GetIcon("MelbeTra.ico");

			myTemplates = templates;

			// Build grid
			myGrid = new GridVirtual();
			myGrid.Size = myVariablesPanel.Size;
			myGrid.Dock = DockStyle.Fill;
			myVariablesPanel.Controls.Add(myGrid);

			myGrid.GettingCell += new PositionEventHandler(GettingCell);
			myGrid.BackColor = SystemColors.Window;
			myGrid.TabStop = true;
			myGrid.TabIndex = 4;
			myGrid.Selection.SelectionChange += new SelectionChangeEventHandler(OnSelectionChanged);

			myVariablesManager = new VariablesManager(templateConfiguration1.RichTextEditor);
			myVariablesManager.VariablesChanged += new EventHandler(OnVariablesChanged);

			// Header captions follow the column indexes that GettingCell maps to cells: 0 name, 1
			// value, 2 editable field.
			myColumnHeader = new VirtualColumnHeader(new string[] {"Name", "Value", "Editable field"});
			
			// Each column uses one cell object for all of its rows, and all three share the same
			// variables manager.
			myFieldNameCellVirtual = new FieldNameCellVirtual(myVariablesManager);
			myFieldEditableIndexCellVirtual = new FieldEditableIndexCellVirtual(myVariablesManager);
			myFieldDescriptionCellVirtual = new FieldDescriptionCellVirtual(myVariablesManager);
			myFieldDescriptionCellVirtual.Changed += new EventHandler(OnFieldChanged);

			// Hack; we need to make sure that the "Leave" event is fired when the button is clicked the first
			// time. If the event isn't fired, we can't get hold of the values in field description boxes.
			myDescriptionTextBox.Text = "a";
			myAbbreviationTextBox.Text = "a";
			myDescriptionTextBox.Text = "";
			myAbbreviationTextBox.Text = "";

			myFieldDescriptionCellVirtual.BindToGrid(myGrid);
			myFieldNameCellVirtual.BindToGrid(myGrid);
			myFieldEditableIndexCellVirtual.BindToGrid(myGrid);
			myColumnHeader.BindToGrid(myGrid);

			// Template text changed...
			templateConfiguration1.RichTextEditor.TextChanged += new EventHandler(TemplateTextChanged);
		}
	

		private void TemplateTextChanged(object sender, EventArgs e)
		{
			// The text's variables (and in surround mode its selection marker) are checked again.
			UpdateUI();
		}

		private void OnSelectionChanged(object sender, SelectionChangeEventArgs e)
		{
			UpdateUI();
		}

		private void OnFieldChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		/// <summary>
		/// Every check below can set the error flag, and OK is enabled only when none of them
		/// fails.
		/// </summary>
		private void UpdateUI()
		{
			bool error = false;

			// In surround mode the abbreviation is neither required nor checked for duplicates.
			if (myAbbreviationTextBox.Text.Length == 0 && !mySurroundMode)
			{
				errorProvider1.SetError(myAbbreviationTextBox, Resources.ResourcesMessages.GetAbbreviationShouldNotBeEmpty());
				error = true;
			}
			else if(!mySurroundMode)
			{
				// Reference comparison lets the edited template keep its own abbreviation. Only a
				// different template object with the same text counts as a clash.
				bool exists = false;
				foreach (ITemplate template in myTemplates)
				if(template.Abbreviation == myAbbreviationTextBox.Text && template != myTemplate)
				{
					exists = true;
					break;
				}

				if(exists)
				{
					errorProvider1.SetError(myAbbreviationTextBox, Resources.ResourcesMessages.GetAbbreviationAlreadyExists());
					error = true;
				}
				else
				{
					errorProvider1.SetError(myAbbreviationTextBox, null);
				}
			}

			// A failed variable check blocks OK but sets no message here.
			if (!myVariablesManager.CheckAllVariablesAreAssignedToMacros())
			{
				error = true;
			}

			// The message label is cleared on every pass. The selection-marker check runs only
			// when nothing else failed, so the label shows at most that one message.
			myErrorLabel.Text = "";
			errorProvider1.SetError(myErrorLabel, null);

			if(!error && mySurroundMode && templateConfiguration1.RichTextEditor.GetText().IndexOf("$SELECTION$") == -1)
			{
				error = true;
				myErrorLabel.Text = Resources.ResourcesMessages.GetSurroundWithShouldContainSelection();
				errorProvider1.SetError(myErrorLabel, Resources.ResourcesMessages.GetSurroundWithShouldContainSelection());
			}

			myOKButton.Enabled = !error;

			// Grid row 0 is the header, so variables start at row 1. With 3 variables RowsCount is
			// 4: row 1 cannot move up and row 3 cannot move down.
			if (myGrid.Selection.SelectedRows.Length > 0)
			{
				int focused = myGrid.Selection.SelectedRows[0].Index;
				
				myMoveUpButton.Enabled = focused > 1;
				myMoveDownButton.Enabled = focused < myGrid.RowsCount - 1;
			}
			else
			{
				myMoveUpButton.Enabled = false;
				myMoveDownButton.Enabled = false;
			}

			{
				// The link text is the context description, a space and "Change...". The link area
				// starts at the context length including the space, so only "Change..." is
				// clickable. With no template the text is " Change..." and the link starts at 1.
				string context = "";
				if(myTemplate != null) context = EvaluateContext();
				context += " ";

				myContextLinkLabel.Text = context + "Change...";

				myContextLinkLabel.LinkArea = new LinkArea(context.Length, myContextLinkLabel.Text.Length);
			}

		}

		/// <summary>
		/// Builds the context text from the template's file context. The Language case lists the
		/// matching code contexts, and the Any flag replaces the list entirely.
		/// </summary>
		private string EvaluateContext()
		{
			string context = "";
			switch(myTemplate.FileContext)
			{
				case TemplateFileContext.Anywhere:
					context = Resources.ResourcesMessages.GetAnyFileContext();
					break;

				case TemplateFileContext.Mask:
					context = Resources.ResourcesMessages.GetFileMaskContext(myTemplate.FileMask);
					break;

				case TemplateFileContext.Language:
					TemplateExecutionContext executionContext = myTemplate.Context;

					if((executionContext & TemplateExecutionContext.Any) != 0)
					{
						context = Resources.ResourcesMessages.GetCSharpContextEverywhere();
					}
					else
					{
						string inside = "";

						ArrayList contexts = new ArrayList();
						if((executionContext & TemplateExecutionContext.Expression) != 0)
							contexts.Add(Resources.ResourcesMessages.GetCSharpContextExpression());
						// Statement is listed only when Expression is not also set.
						if((executionContext & TemplateExecutionContext.Statement) != 0 && (executionContext & TemplateExecutionContext.Expression) == 0)
							contexts.Add(Resources.ResourcesMessages.GetCSharpContextStatement());
						if((executionContext & TemplateExecutionContext.Member) != 0)
							contexts.Add(Resources.ResourcesMessages.GetCSharpContextMember());
						if((executionContext & TemplateExecutionContext.Namespace) != 0)
							contexts.Add(Resources.ResourcesMessages.GetCSharpContextNamespace());

						// All but the last two entries end with ", ", the second-to-last is
						// followed by a space and the "or" text, and then the last entry is added.
						// Expression, Member and Namespace give "Expression, Member " + or +
						// "Namespace". A single entry stands alone.
						for(int i=0; i<contexts.Count-2; i++)
							inside += (string)contexts[i] + ", ";
						if(contexts.Count > 1)
							inside += (string)contexts[contexts.Count-2] + " " + Resources.ResourcesMessages.GetOr();
						if(contexts.Count > 0)
							inside += (string)contexts[contexts.Count-1];

						context = Resources.ResourcesMessages.GetCSharpContext(inside);
					}
					break;

			}

			return context;
		}

		/// <summary>
		/// Grid gives us cells...
		/// </summary>
		private void GettingCell(object sender, PositionEventArgs e)
		{
			if (e.Position.Row == 0)
			{
				e.Cell = myColumnHeader;
			}
			else
			{
				switch (e.Position.Column)
				{
					case 0:
						e.Cell = myFieldNameCellVirtual;
						break;
					case 1:
						e.Cell = myFieldDescriptionCellVirtual;
						break;
					case 2:
						e.Cell = myFieldEditableIndexCellVirtual;
						break;
				}
			}
		}

		private void OnVariablesChanged(object sender, EventArgs e)
		{
			BuildVariablesList();
		}

		/// <summary>
		/// Create a list of variables that we will need to configure
		/// </summary>
		private void BuildVariablesList()
		{
			myVariablesManager.EvaluateVariables();

			// One row per field plus the header row, in three columns. Two fields give 3 rows.
			myGrid.Redim(myVariablesManager.Fields.Length + 1, 3);
			myGrid.Update();

			// Only variable rows are auto-sized, starting after the header at row 1.
			for (int row = 1; row < myGrid.RowsCount; row++)
			{
				myGrid.AutoSizeRow(row, 10);
			}
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.templateConfiguration1 = new TemplateConfiguration();
			this.label1 = new System.Windows.Forms.Label();
			this.myVariablesPanel = new System.Windows.Forms.Panel();
			this.myCancelButton = new System.Windows.Forms.Button();
			this.myOKButton = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.myAbbreviationTextBox = new System.Windows.Forms.TextBox();
			this.myDescriptionTextBox = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
			this.myErrorLabel = new System.Windows.Forms.Label();
			this.myReformatCheckbox = new System.Windows.Forms.CheckBox();
			this.myMoveUpButton = new System.Windows.Forms.Button();
			this.myMoveDownButton = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			this.myContextLinkLabel = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// templateConfiguration1
			// 
			this.templateConfiguration1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.templateConfiguration1.Location = new System.Drawing.Point(8, 96);
			this.templateConfiguration1.Name = "templateConfiguration1";
			this.templateConfiguration1.ReadOnly = false;
			this.templateConfiguration1.Size = new System.Drawing.Size(584, 192);
			this.templateConfiguration1.TabIndex = 2;
			this.templateConfiguration1.Template = null;
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(8, 328);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Template variables:";
			// 
			// myVariablesPanel
			// 
			this.myVariablesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.myVariablesPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.myVariablesPanel.Location = new System.Drawing.Point(8, 344);
			this.myVariablesPanel.Name = "myVariablesPanel";
			this.myVariablesPanel.Size = new System.Drawing.Size(496, 152);
			this.myVariablesPanel.TabIndex = 3;
			// 
			// myCancelButton
			// 
			this.myCancelButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.myCancelButton.Location = new System.Drawing.Point(520, 504);
			this.myCancelButton.Name = "myCancelButton";
			this.myCancelButton.TabIndex = 7;
			this.myCancelButton.Text = "Cancel";
			// 
			// myOKButton
			// 
			this.myOKButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.myOKButton.Enabled = false;
			this.myOKButton.Location = new System.Drawing.Point(440, 504);
			this.myOKButton.Name = "myOKButton";
			this.myOKButton.TabIndex = 6;
			this.myOKButton.Text = "OK";
			this.myOKButton.Click += new System.EventHandler(this.myOKButton_Click);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "Abbreviation:";
			// 
			// myAbbreviationTextBox
			// 
			this.myAbbreviationTextBox.Location = new System.Drawing.Point(8, 24);
			this.myAbbreviationTextBox.Name = "myAbbreviationTextBox";
			this.myAbbreviationTextBox.Size = new System.Drawing.Size(136, 20);
			this.myAbbreviationTextBox.TabIndex = 0;
			this.myAbbreviationTextBox.Text = "";
			this.myAbbreviationTextBox.TextChanged += new System.EventHandler(this.myAbbreviationTextBox_TextChanged);
			// 
			// myDescriptionTextBox
			// 
			this.myDescriptionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.myDescriptionTextBox.Location = new System.Drawing.Point(168, 24);
			this.myDescriptionTextBox.Name = "myDescriptionTextBox";
			this.myDescriptionTextBox.Size = new System.Drawing.Size(424, 20);
			this.myDescriptionTextBox.TabIndex = 1;
			this.myDescriptionTextBox.Text = "";
			this.myDescriptionTextBox.TextChanged += new System.EventHandler(this.myDescriptionTextBox_TextChanged);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(168, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 16);
			this.label3.TabIndex = 7;
			this.label3.Text = "Description:";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// myErrorLabel
			// 
			this.myErrorLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.errorProvider1.SetIconAlignment(this.myErrorLabel, System.Windows.Forms.ErrorIconAlignment.MiddleLeft);
			this.myErrorLabel.Location = new System.Drawing.Point(24, 512);
			this.myErrorLabel.Name = "myErrorLabel";
			this.myErrorLabel.Size = new System.Drawing.Size(392, 16);
			this.myErrorLabel.TabIndex = 12;
			// 
			// myReformatCheckbox
			// 
			this.myReformatCheckbox.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.myReformatCheckbox.Location = new System.Drawing.Point(8, 304);
			this.myReformatCheckbox.Name = "myReformatCheckbox";
			this.myReformatCheckbox.Size = new System.Drawing.Size(232, 16);
			this.myReformatCheckbox.TabIndex = 5;
			this.myReformatCheckbox.Text = "Reformat";
			// 
			// myMoveUpButton
			// 
			this.myMoveUpButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.myMoveUpButton.Location = new System.Drawing.Point(512, 344);
			this.myMoveUpButton.Name = "myMoveUpButton";
			this.myMoveUpButton.Size = new System.Drawing.Size(80, 24);
			this.myMoveUpButton.TabIndex = 8;
			this.myMoveUpButton.Text = "Move &Up";
			this.myMoveUpButton.Click += new System.EventHandler(this.myMoveUpButton_Click);
			// 
			// myMoveDownButton
			// 
			this.myMoveDownButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.myMoveDownButton.Location = new System.Drawing.Point(512, 376);
			this.myMoveDownButton.Name = "myMoveDownButton";
			this.myMoveDownButton.Size = new System.Drawing.Size(80, 24);
			this.myMoveDownButton.TabIndex = 9;
			this.myMoveDownButton.Text = "Move &Down";
			this.myMoveDownButton.Click += new System.EventHandler(this.myMoveDownButton_Click);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 80);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(136, 16);
			this.label4.TabIndex = 13;
			this.label4.Text = "Template text:";
			// 
			// myContextLinkLabel
			// 
			this.myContextLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.myContextLinkLabel.Location = new System.Drawing.Point(8, 56);
			this.myContextLinkLabel.Name = "myContextLinkLabel";
			this.myContextLinkLabel.Size = new System.Drawing.Size(568, 16);
			this.myContextLinkLabel.TabIndex = 14;
			this.myContextLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.myContextLinkLabel_LinkClicked);
			// 
			// TemplateConfigurationDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.myCancelButton;
			this.ClientSize = new System.Drawing.Size(600, 534);
			this.Controls.Add(this.myContextLinkLabel);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.myErrorLabel);
			this.Controls.Add(this.myMoveDownButton);
			this.Controls.Add(this.myMoveUpButton);
			this.Controls.Add(this.myReformatCheckbox);
			this.Controls.Add(this.myDescriptionTextBox);
			this.Controls.Add(this.myAbbreviationTextBox);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.myOKButton);
			this.Controls.Add(this.myCancelButton);
			this.Controls.Add(this.myVariablesPanel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.templateConfiguration1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(608, 568);
			this.Name = "TemplateConfigurationDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Edit Template";
			this.Load += new System.EventHandler(this.TemplateConfigurationDialog_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void TemplateConfigurationDialog_Load(object sender, EventArgs e)
		{
			// Rebuilding on load fills the grid for the template assigned before the dialog was
			// shown.
			BuildVariablesList();

			// Setting the size to zero first makes the following assignment a real change, even
			// when the grid already matches the panel.
			myGrid.Size = new Size(0,0);
			myGrid.Size = myVariablesPanel.Size;

			// One fixed row keeps the header in place while the rows scroll. Row selection mode
			// matches the move buttons, which act on whole rows.
			myGrid.FixedRows = 1;
			myGrid.Selection.SelectionMode = GridSelectionMode.Row;

			myGrid.Columns[0].Width = 90;
			myGrid.Columns[1].Width = 290;
			myGrid.Columns[2].Width = 90;
		}

		/// <summary>
		/// Copies every edited value back into the template. DialogResult is set in code because
		/// the OK button has no DialogResult of its own, unlike Cancel.
		/// </summary>
		private void myOKButton_Click(object sender, EventArgs e)
		{
			myTemplate.Abbreviation = myAbbreviationTextBox.Text;
			myTemplate.Description = myDescriptionTextBox.Text;

			myTemplate.Fields = myVariablesManager.Fields;
			myTemplate.Reformat = myReformatCheckbox.Checked;

			myTemplate.Text = templateConfiguration1.RichTextEditor.GetText();

			DialogResult = DialogResult.OK;
		}

		private void myAbbreviationTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		private void myDescriptionTextBox_TextChanged(object sender, EventArgs e)
		{
			UpdateUI();
		}

		private void myMoveUpButton_Click(object sender, EventArgs e)
		{
			if(myGrid.Selection.SelectedRows.Length == 0) return;

			// Subtracting 1 turns the grid row into a field index, since row 0 is the header.
			int selected = myGrid.Selection.SelectedRows[0].Index - 1;
			myVariablesManager.MoveUp(myVariablesManager.Fields[selected]);

			// The moved field now has index selected-1, which is grid row selected. For example,
			// grid row 3 is field 2, which moves to field 1 and is shown at grid row 2.
			myGrid.SetFocusCell(new Position(selected, myGrid.FocusCellPosition.Column));
		}

		private void myMoveDownButton_Click(object sender, EventArgs e)
		{
			if(myGrid.Selection.SelectedRows.Length == 0) return;

			int selected = myGrid.Selection.SelectedRows[0].Index - 1;
			myVariablesManager.MoveDown(myVariablesManager.Fields[selected]);

			// The moved field now has index selected+1, which is grid row selected+2. For example,
			// grid row 1 is field 0, which moves to field 1 and is shown at grid row 2.
			myGrid.SetFocusCell(new Position(selected + 2, myGrid.FocusCellPosition.Column));
		}

		private void myContextLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The context form edits myTemplate directly. UpdateUI runs only on OK, to refresh the
			// link text from the changed context.
			ContextForm form = new ContextForm(myTemplate);
			if(form.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK)
				UpdateUI();
		}
	}
}
