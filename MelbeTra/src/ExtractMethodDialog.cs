/*
 * A modal Windows Forms dialog configures an extract-method refactoring: the method name, the
 * static flag, the return value, and parameter order and inclusion, with a live signature preview.
 * The constructor wraps the model in one ExtractMethodParameters object and gives it to three
 * virtual cell objects, which serve the cells of a SourceGrid2 virtual grid hosted in a panel.
 * Name, static and return-value edits are written to the model or the parameters object, then
 * UpdateUI checks the name, enables buttons and rebuilds the preview. Grid binding and sizing wait
 * for Load, which runs after the constructor has filled the return-value combo.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SourceGrid2;
using JetBrains.MelbeTra.Services.Refactoring.ExtractMethod;
using JetBrains.MelbeTra.Services.Refactoring.ExtractMethod.Impl;
using JetBrains.MelbeTra.Psi;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
	public class ExtractMethodDialog : System.Windows.Forms.Form 
  {
    /// <summary>
    /// Sentinel combo entry; when it is selected, the `as` cast in the combo handler turns this
    /// string into null for ChooseReturnValue.
    /// </summary>
    public const string NO_RETURN_VALUE = "<No Return Value>";
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox myNameTextBox;
    private System.Windows.Forms.CheckBox myDeclareStaticCheckbox;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ComboBox myReturnValueCombo;
    private System.Windows.Forms.Panel myParametersPanel;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Button myMoveUpButton;
    private System.Windows.Forms.Button myMoveDownButton;
    private System.Windows.Forms.Button myCancelButton;
    private System.Windows.Forms.Button myOKButton;
    private GridVirtual myGrid;
    private ExtractMethodParameters myExtractMethodParameters;
    private IExtractMethodModel myExtractMethodModel;

    private ExtractMethodParametersCellVirtual myExtractMethodParametersCellVirtual;
    private ExtractMethodParameterIncludedCellVirtual myExtractMethodParameterIncludedCellVirtual;
    private ExtractMethodParameterNameCellVirtual myExtractMethodParameterNameCellVirtual;
    private VirtualColumnHeader myColumnHeader;
    private System.Windows.Forms.ErrorProvider errorProvider1;
    private System.Windows.Forms.TextBox myPreviewTextBox;
    private System.Windows.Forms.Label label4;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    public ExtractMethodDialog(IExtractMethodModel extractMethodModel)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // The grid is built in code, not by the designer, and docked to fill the parameters panel.
      myGrid = new GridVirtual();
      myGrid.Size = myParametersPanel.Size;
      myGrid.Dock = DockStyle.Fill;
      myGrid.BackColor = SystemColors.Window;
      myParametersPanel.Controls.Add(myGrid);

      myExtractMethodModel = extractMethodModel;
      // The three cell objects share this single instance, so reordering or including a parameter
      // shows in every column of the same row.
      myExtractMethodParameters = new ExtractMethodParameters(extractMethodModel);
      myExtractMethodParametersCellVirtual = new ExtractMethodParametersCellVirtual(myExtractMethodParameters);
      myExtractMethodParameterIncludedCellVirtual = new ExtractMethodParameterIncludedCellVirtual(myExtractMethodParameters);
      myExtractMethodParameterNameCellVirtual = new ExtractMethodParameterNameCellVirtual(myExtractMethodParameters);
      myColumnHeader = new VirtualColumnHeader(new string[] {"Include", "Modifier", "Type", "Name"});

      // Only the include column reports value changes; toggling it refreshes buttons and preview.
      myExtractMethodParameterIncludedCellVirtual.ValueChanged += new EventHandler(ValueChanged);

      myGrid.GettingCell += new PositionEventHandler(GettingCell);
      myGrid.Selection.SelectionChange += new SelectionChangeEventHandler(SelectionChanged);

      IExtractMethodParameter[] candidates = myExtractMethodParameters.GetReturnValueCandidates();
      // If the sole candidate has no Variable, the sentinel is left out, so that candidate is the
      // only item. With two candidates the combo holds the sentinel plus both, three items.
      bool returnItemIsOnlyVariable = candidates.Length == 1 && candidates[0].Variable == null;
      if (!returnItemIsOnlyVariable)
      {
        myReturnValueCombo.Items.Add(NO_RETURN_VALUE);
      }
      foreach (IExtractMethodParameter c in candidates)
      {
        myReturnValueCombo.Items.Add(c);
      }
      // One item or fewer means there is no real choice: either just the sentinel (no candidates)
      // or the lone candidate.
      if (myReturnValueCombo.Items.Count <= 1)
      {
        myReturnValueCombo.Enabled = false;
      }

      {
        // Preselect the model's current return parameter, else the first item. Changing the
        // selection raises SelectedIndexChanged, which passes the choice back to the parameters
        // object.
        IExtractMethodParameter returnItem = ExtractMethodModelUtil.GetReturnExtractMethodParameter (myExtractMethodModel);
        if (myReturnValueCombo.Items.Count > 0)
        {
          if (null != returnItem)
          {
            myReturnValueCombo.SelectedItem = returnItem;
          }
          else
          {
            myReturnValueCombo.SelectedIndex = 0;
          }
        }
      
        // Static is only offered when the extracted code does not use instance members. The
        // handler is attached before Checked is set, so checking the box also sets IsStatic on the
        // model.
        myDeclareStaticCheckbox.Enabled = ! myExtractMethodModel.UsesInstanceMembers;
        myDeclareStaticCheckbox.CheckedChanged += new EventHandler(DeclareStaticChanged);
        if (myDeclareStaticCheckbox.Enabled) myDeclareStaticCheckbox.Checked = true;
      }
    }

    private void ValueChanged(object sender, EventArgs e)
    {
      UpdateUI();
    }

    private void DeclareStaticChanged(object sender, EventArgs e)
    {
      myExtractMethodModel.IsStatic = myDeclareStaticCheckbox.Checked;
    }

    private void SelectionChanged(object sender, SelectionChangeEventArgs e)
    {
      UpdateUI();
    }

    private void GettingCell(object sender, PositionEventArgs e)
    {
      // The header test comes first, so row 0 of every column, including columns 0 and 3, gets the
      // header cell.
      if (e.Position.Row == 0)
      {
        e.Cell = myColumnHeader;
        return;
      }

      if (e.Position.Column == 3)
      {
        e.Cell = myExtractMethodParameterNameCellVirtual;
        return;
      }

      if (e.Position.Column == 0)
      {
        e.Cell = myExtractMethodParameterIncludedCellVirtual;
        return;
      }

      // Columns 1 and 2 (Modifier and Type) use the general parameters cell.
      e.Cell = myExtractMethodParametersCellVirtual;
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
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ExtractMethodDialog));
      this.label1 = new System.Windows.Forms.Label();
      this.myNameTextBox = new System.Windows.Forms.TextBox();
      this.myDeclareStaticCheckbox = new System.Windows.Forms.CheckBox();
      this.label2 = new System.Windows.Forms.Label();
      this.myReturnValueCombo = new System.Windows.Forms.ComboBox();
      this.myParametersPanel = new System.Windows.Forms.Panel();
      this.label3 = new System.Windows.Forms.Label();
      this.myMoveUpButton = new System.Windows.Forms.Button();
      this.myMoveDownButton = new System.Windows.Forms.Button();
      this.myCancelButton = new System.Windows.Forms.Button();
      this.myOKButton = new System.Windows.Forms.Button();
      this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
      this.myPreviewTextBox = new System.Windows.Forms.TextBox();
      this.label4 = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(8, 8);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(100, 24);
      this.label1.TabIndex = 0;
      this.label1.Text = "&Name:";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // myNameTextBox
      // 
      this.myNameTextBox.Location = new System.Drawing.Point(112, 8);
      this.myNameTextBox.Name = "myNameTextBox";
      this.myNameTextBox.Size = new System.Drawing.Size(408, 20);
      this.myNameTextBox.TabIndex = 1;
      this.myNameTextBox.Text = "";
      this.myNameTextBox.TextChanged += new System.EventHandler(this.myNameTextBox_TextChanged);
      // 
      // myDeclareStaticCheckbox
      // 
      this.myDeclareStaticCheckbox.Location = new System.Drawing.Point(112, 32);
      this.myDeclareStaticCheckbox.Name = "myDeclareStaticCheckbox";
      this.myDeclareStaticCheckbox.Size = new System.Drawing.Size(272, 16);
      this.myDeclareStaticCheckbox.TabIndex = 2;
      this.myDeclareStaticCheckbox.Text = "D&eclare static";
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(8, 56);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(104, 23);
      this.label2.TabIndex = 3;
      this.label2.Text = "&Return value:";
      this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // myReturnValueCombo
      // 
      this.myReturnValueCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.myReturnValueCombo.Location = new System.Drawing.Point(112, 56);
      this.myReturnValueCombo.Name = "myReturnValueCombo";
      this.myReturnValueCombo.Size = new System.Drawing.Size(408, 21);
      this.myReturnValueCombo.TabIndex = 4;
      this.myReturnValueCombo.SelectedIndexChanged += new System.EventHandler(this.myReturnValueCombo_SelectedIndexChanged);
      // 
      // myParametersPanel
      // 
      this.myParametersPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.myParametersPanel.Location = new System.Drawing.Point(8, 104);
      this.myParametersPanel.Name = "myParametersPanel";
      this.myParametersPanel.Size = new System.Drawing.Size(440, 224);
      this.myParametersPanel.TabIndex = 5;
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point(8, 88);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(100, 16);
      this.label3.TabIndex = 6;
      this.label3.Text = "&Parameters:";
      // 
      // myMoveUpButton
      // 
      this.myMoveUpButton.Location = new System.Drawing.Point(464, 104);
      this.myMoveUpButton.Name = "myMoveUpButton";
      this.myMoveUpButton.TabIndex = 7;
      this.myMoveUpButton.Text = "Move &Up";
      this.myMoveUpButton.Click += new System.EventHandler(this.myMoveUpButton_Click);
      // 
      // myMoveDownButton
      // 
      this.myMoveDownButton.Location = new System.Drawing.Point(464, 136);
      this.myMoveDownButton.Name = "myMoveDownButton";
      this.myMoveDownButton.TabIndex = 8;
      this.myMoveDownButton.Text = "Move &Down";
      this.myMoveDownButton.Click += new System.EventHandler(this.myMoveDownButton_Click);
      // 
      // myCancelButton
      // 
      this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.myCancelButton.Location = new System.Drawing.Point(464, 520);
      this.myCancelButton.Name = "myCancelButton";
      this.myCancelButton.TabIndex = 9;
      this.myCancelButton.Text = "&Cancel";
      // 
      // myOKButton
      // 
      this.myOKButton.Location = new System.Drawing.Point(376, 520);
      this.myOKButton.Name = "myOKButton";
      this.myOKButton.TabIndex = 10;
      this.myOKButton.Text = "&OK";
      this.myOKButton.Click += new System.EventHandler(this.myOKButton_Click);
      // 
      // errorProvider1
      // 
      this.errorProvider1.ContainerControl = this;
      // 
      // myPreviewTextBox
      // 
      this.myPreviewTextBox.Location = new System.Drawing.Point(8, 352);
      this.myPreviewTextBox.Multiline = true;
      this.myPreviewTextBox.Name = "myPreviewTextBox";
      this.myPreviewTextBox.ReadOnly = true;
      this.myPreviewTextBox.Size = new System.Drawing.Size(528, 160);
      this.myPreviewTextBox.TabIndex = 11;
      this.myPreviewTextBox.Text = "";
      // 
      // label4
      // 
      this.label4.Location = new System.Drawing.Point(8, 336);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(100, 16);
      this.label4.TabIndex = 12;
      this.label4.Text = "&Signature Preview:";
      // 
      // ExtractMethodDialog
      // 
      this.AcceptButton = this.myOKButton;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.myCancelButton;
      this.ClientSize = new System.Drawing.Size(544, 551);
      this.Controls.Add(this.myPreviewTextBox);
      this.Controls.Add(this.myNameTextBox);
      this.Controls.Add(this.myOKButton);
      this.Controls.Add(this.myCancelButton);
      this.Controls.Add(this.myMoveDownButton);
      this.Controls.Add(this.myMoveUpButton);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.myParametersPanel);
      this.Controls.Add(this.myReturnValueCombo);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.myDeclareStaticCheckbox);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.label4);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ExtractMethodDialog";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Extract Method";
      this.Load += new System.EventHandler(this.ExtractMethodDialog_Load);
      this.ResumeLayout(false);

    }
    #endregion

    private void ExtractMethodDialog_Load(object sender, System.EventArgs e)
    {
      // this has to come before the rows and cols
      myGrid.AutoStretchColumnsToFitWidth = true;
      // The grid is dimensioned before the cell objects are bound to it.
      UpdateGrid();
      myExtractMethodParametersCellVirtual.BindToGrid(myGrid);
      myExtractMethodParameterIncludedCellVirtual.BindToGrid(myGrid);
      myExtractMethodParameterNameCellVirtual.BindToGrid(myGrid);
      myColumnHeader.BindToGrid(myGrid);

      // Shrinking to zero first makes the next assignment a real size change, so the stretched
      // columns are laid out again even if the size already matched.
      myGrid.Size = new System.Drawing.Size(0, 0);
      myGrid.Size = myParametersPanel.Size;
      // Row 0 holds the column headers and stays fixed.
      myGrid.FixedRows = 1;
      myGrid.Selection.SelectionMode = GridSelectionMode.Cell;

      UpdateUI();
    }

    private void UpdateGrid()
    {
      // One extra row for the header: three parameters give a four-row grid.
      myGrid.Redim(myExtractMethodParametersCellVirtual.Rows + 1, myExtractMethodParametersCellVirtual.Columns);
      myGrid.Update();
    }

    private void myMoveUpButton_Click(object sender, System.EventArgs e)
    {
      if (myGrid.Selection.SelectedRows.Length > 0)
      {
        // Grid rows are offset by the header, so grid row 1 is parameter 0. Parameter 0 cannot
        // move up.
        int parametersIndex = myGrid.Selection.SelectedRows[0].Index - 1;
        if (parametersIndex > 0)
        {
          myExtractMethodParameters.MoveUp(parametersIndex);
          UpdateUI();
          // Focus moves with the parameter so it stays selected for repeated clicks.
          myGrid.SetFocusCell(new Position(myGrid.FocusRow.Index - 1, myGrid.FocusColumn.Index));
          myGrid.Update();
        }
      }
    }

    private void myMoveDownButton_Click(object sender, System.EventArgs e)
    {
      if (myGrid.Selection.SelectedRows.Length > 0)
      {
        int parametersIndex = myGrid.Selection.SelectedRows[0].Index - 1;
        // The last parameter cannot move down: with three parameters, index 2 fails 2 < 2.
        if (parametersIndex < myExtractMethodParameters.Parameters.Length - 1)
        {
          myExtractMethodParameters.MoveDown(parametersIndex);
          UpdateUI();
          myGrid.SetFocusCell(new Position(myGrid.FocusRow.Index + 1, myGrid.FocusColumn.Index));
          myGrid.Update();
        }
      }
    }

    private void myReturnValueCombo_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // Redims the grid in case choosing a return value changed the number of parameter rows.
      myExtractMethodParameters.ChooseReturnValue(myReturnValueCombo.SelectedItem as IExtractMethodParameter);
      // Yes, we are this paranoid.
      UpdateGrid();
    }

    private bool UpdateUI()
    {
			// An invalid name shows an error icon and disables OK. Setting an empty error string
			// clears the icon.
			if (!ValidityChecker.IsValidIdentifier (myNameTextBox.Text))
      {
        errorProvider1.SetError(myNameTextBox, Resources.ResourcesMessages.GetInvalidName ());
        myOKButton.Enabled = false;
      }
      else
      {
        errorProvider1.SetError(myNameTextBox, "");
        myOKButton.Enabled = true;
      }
      
      // Uses the same row-to-index mapping and limits as the move handlers, so each button is
      // enabled only when its move would be carried out.
      if (myGrid.Selection.SelectedRows.Length > 0)
      {
        int parametersIndex = myGrid.Selection.SelectedRows[0].Index - 1;
        myMoveUpButton.Enabled = parametersIndex > 0;
        myMoveDownButton.Enabled = parametersIndex < myExtractMethodParameters.Parameters.Length - 1;
      }
      else
      {
        myMoveUpButton.Enabled = false;
        myMoveDownButton.Enabled = false;
      }

      // The preview is rebuilt from the model on every call, so it reflects the name, static flag,
      // return value and parameter order.
      myPreviewTextBox.Text = ExtractMethodRefactoring.GetPreview(myExtractMethodModel);

      return myOKButton.Enabled;
    }

    private void myNameTextBox_TextChanged(object sender, System.EventArgs e)
    {
      // The model is updated before UpdateUI so the preview shows the new name.
      myExtractMethodModel.MethodName = this.myNameTextBox.Text;
      // Update UI to check Name Validity!
      UpdateUI();
    }

    private void myOKButton_Click(object sender, System.EventArgs e)
    {
      // Setting DialogResult closes a modally shown form with OK. Cancel gets the same effect from
      // its designer DialogResult.
      DialogResult = DialogResult.OK;
    }

	}
}
