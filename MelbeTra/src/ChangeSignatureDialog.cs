/*
 * A modal form lets the user edit a method, indexer or other invocable's name, return type and
 * parameter list, and shows a live signature preview. All edits go into a shared
 * ChangeSignatureModel, and each change is followed by UpdateUI, which can rebuild the virtual
 * grid, refresh the button states from the model's CanMoveUp/CanMoveDown, and show GetErrors in
 * the error label. The grid holds no row data of its own: GetttingCell hands out one shared
 * virtual cell per column, and those cells read the model by row. On OK, model errors block
 * closing first, then CheckTypes lets the user resolve unknown type names through a suggestion
 * dialog before the result is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services;
using JetBrains.MelbeTra.Resources;
using Psi=JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.Refactoring;
using JetBrains.MelbeTra.Services.Refactoring.ChangeSignature;
using JetBrains.MelbeTra.UI;
using SourceGrid2;
using SourceGrid2.Cells;
using SourceGrid2.Cells.Virtual;
using System.Resources;
using JetBrains.MelbeTra.Psi;
using System.Collections.Generic;
using Lexing = JetBrains.MelbeTra.Lexing;

namespace MelbeTra {
  public class ChangeSignatureDialog : ModalFormBase {
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox myNameTextBox;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox myReturnTypeTextBox;
    private System.Windows.Forms.GroupBox myParametersGroupBox;
    private System.Windows.Forms.Button myMoveUpButton;
    private System.Windows.Forms.Button myMoveDownButton;
    private System.Windows.Forms.Button myRemoveButton;
    private System.Windows.Forms.Button myAddButton;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox mySignaturePreviewTextBox;
    private System.Windows.Forms.Button myCancelButton;
    private System.Windows.Forms.Button myOKButton;
    private System.Windows.Forms.ErrorProvider errorProvider1;
    private System.Windows.Forms.RadioButton myUpdateReferencesRadio;
    private System.Windows.Forms.RadioButton myCreateProxyRadio;
    /// <summary>
    /// Read by the caller after the dialog closes to choose between generating a proxy and updating
    /// all references.
    /// </summary>
    public bool CreateProxy { get { return myCreateProxyRadio.Checked; } } 
    private System.Windows.Forms.Panel myGridPanel;
    private ChangeSignatureModel myChangeSignatureModel;
    private GridVirtual myGrid;
    private ChangeSignatureTypeCellVirtual myChangeSignatureTypeCellVirtual;
    private ChangeSignatureNameCellVirtual myChangeSignatureNameCellVirtual;
    private ChangeSignatureModifieCellVirtual myChangeSignatureModifieCellVirtual;
    private ChangeSignatureDefaultValueCellVirtual myChangeSignatureDefaultValueCellVirtual;
    private VirtualColumnHeader myVirtualColumnHeader;
    private System.Windows.Forms.Label myErrorLabel;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Makes the first-activation focus logic run only once, since Activated fires every time the
    /// form regains focus.
    /// </summary>
    bool myActivated = false;

    public ChangeSignatureDialog(ChangeSignatureModel model)
    {
      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();
      // The grid is created in code rather than by the designer and is docked into the designer's
      // placeholder panel.
      myGrid = new GridVirtual();
      myGrid.Size = myGridPanel.Size;
      myGrid.Dock = DockStyle.Fill;
      myGridPanel.Controls.Add(myGrid);
      myGrid.GettingCell += GetttingCell;
      myGrid.TabStop = true;
      myGrid.TabIndex = 0;
      myGrid.BackColor = SystemColors.Window;
      myGrid.Selection.EnableMultiSelection = false;
      myGrid.Selection.SelectionChange += new SelectionChangeEventHandler(SelectionChanged);

      myChangeSignatureTypeCellVirtual = new ChangeSignatureTypeCellVirtual(model);
      myChangeSignatureNameCellVirtual = new ChangeSignatureNameCellVirtual(model);
      myChangeSignatureModifieCellVirtual = new ChangeSignatureModifieCellVirtual(model);
      myChangeSignatureDefaultValueCellVirtual = new ChangeSignatureDefaultValueCellVirtual(model);
      myVirtualColumnHeader = new VirtualColumnHeader(
        new string[] {"Type", "Name", "Modifiers", "Default Value"});

      this.myChangeSignatureModel = model;
      myChangeSignatureModel.Updated += ModelUpdated;

      // Only methods get an editable name; indexers keep only the return type, and any other
      // invocable has both boxes disabled.
      Psi.IMethod method = myChangeSignatureModel.Invocable as Psi.IMethod;
      if (method != null) {
        this.myNameTextBox.Text = myChangeSignatureModel.Name;
        this.myReturnTypeTextBox.Text = myChangeSignatureModel.TypeName;
      } else {
        Psi.IIndexer indexer = myChangeSignatureModel.Invocable as Psi.IIndexer;
        if (indexer != null)
          this.myReturnTypeTextBox.Text = myChangeSignatureModel.TypeName;
        else
          this.myReturnTypeTextBox.Enabled = false;
        this.myNameTextBox.Enabled = false;
      }

      // The radio label and window title hold a {0} placeholder that is filled with the
      // invocable's presentation, skipped in the designer, where no model exists.
      if (!DesignMode)
        this.myCreateProxyRadio.Text = string.Format(
          this.myCreateProxyRadio.Text,
          Psi.DeclaredElementPresenter.KIND_PRESENTER.Format(myChangeSignatureModel.Invocable));

      // A proxy cannot be offered for interface members, or for constructors that have no
      // declarations in source.
      if (myChangeSignatureModel.Invocable.GetContainingType() is Psi.IInterface)
        this.myCreateProxyRadio.Enabled = false;
      if (myChangeSignatureModel.Invocable is Psi.IConstructor && myChangeSignatureModel.Invocable.GetDeclarations().Length == 0)
        this.myCreateProxyRadio.Enabled = false;

      // When an override's first base element is compiled, references cannot be updated, so the
      // proxy option is forced on; non-overrides default to updating references.
      if (method != null && method.IsOverride) {
        Psi.IDeclaredElement[] baseMethods = method.GetManager().Finder.FindBaseElements(method);
        if (baseMethods.Length > 0 && baseMethods[0] is Psi.ICompiledElement) {
          this.myUpdateReferencesRadio.Enabled = false;
          myCreateProxyRadio.Checked = true;
          myUpdateReferencesRadio.Checked = false;
        }
      } else {
        this.myUpdateReferencesRadio.Checked = true;
      }

      if (!DesignMode) {
        Psi.DeclaredElementPresenter presenter = new Psi.DeclaredElementPresenter();
        presenter.ShowName = Psi.NameStyle.FULL;
        presenter.ShowParameterTypes = true;
        presenter.ShowParameterNames = true;
        presenter.ShowTypeContainer = Psi.TypeContainerStyle.ALWAYS;
        presenter.ShowNamespaceContainer = Psi.NamespaceContainerStyle.ALWAYS;
        presenter.ShowMemberContainer = Psi.MemberContainerStyle.IS_CONTAINING_MEMBER_OVERLOADED;
        this.Text = string.Format(this.Text, presenter.Format(model.Invocable));
      }

      // Builds the grid rows before the form is shown so the row count matches the model.
      UpdateUI(true);
    }

    /// <summary>
    /// Refreshes only the buttons and preview; rebuilding the grid here would end the edit the user
    /// just started.
    /// </summary>
    private void SelectionChanged(object sender, SelectionChangeEventArgs e) { 
      UpdateUI(false);
    }
    
    /// <summary>
    /// Row 0 is the header, and columns 0 to 2 map to shared virtual cells. Column 3 gets an
    /// editable default-value cell only for added parameters (OriginalParameterIndex -1) or rows
    /// past the array; otherwise no cell is assigned, so existing parameters cannot take a default.
    /// </summary>
    private void GetttingCell(object sender, PositionEventArgs e) {
      if (e.Position.Row == 0) 
        e.Cell = myVirtualColumnHeader;
      else if (e.Position.Column == 0) 
        e.Cell = myChangeSignatureTypeCellVirtual; 
      else if (e.Position.Column == 1) 
        e.Cell = myChangeSignatureNameCellVirtual;
      else if (e.Position.Column == 2)
        e.Cell = myChangeSignatureModifieCellVirtual;
      else if (e.Position.Column == 3) {
        // Grid rows are offset by one for the header, e.g. grid row 3 is parameter index 2.
        int paramIndex = e.Position.Row - 1;
        ChangeSignatureParameter[] parameters = myChangeSignatureModel.ChangeSignatureParameters; 
        if (parameters.Length <= paramIndex || parameters[paramIndex].OriginalParameterIndex == -1)
          e.Cell = myChangeSignatureDefaultValueCellVirtual;
      }
    }
    
    /// <summary>
    /// Ends every open cell edit before resizing, so that no editor is left attached to a row that
    /// Redim removes or shifts.
    /// </summary>
    private void UpdateDataGrid() {
      for (int rowIndex = 1; rowIndex < myGrid.Rows.Count; rowIndex++)
        for (int columnIndex = 0; columnIndex < 4; columnIndex++) {
         Position position = new Position(rowIndex, columnIndex);
         ICellVirtual cell = myGrid.GetCell(position);
         if (cell != null)
          cell.EndEdit(true);
        }
      //update data source for table
      ChangeSignatureParameter[] parameters = myChangeSignatureModel.ChangeSignatureParameters;
      // One extra row for the header, e.g. 3 parameters give a 4-by-4 grid.
      myGrid.Redim(parameters.Length + 1, 4);
      myGrid.AutoStretchColumnsToFitWidth = true;
      myGrid.Size = myGridPanel.Size;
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
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ChangeSignatureDialog));
      this.label1 = new System.Windows.Forms.Label();
      this.myNameTextBox = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.myReturnTypeTextBox = new System.Windows.Forms.TextBox();
      this.myParametersGroupBox = new System.Windows.Forms.GroupBox();
      this.myGridPanel = new System.Windows.Forms.Panel();
      this.myAddButton = new System.Windows.Forms.Button();
      this.myRemoveButton = new System.Windows.Forms.Button();
      this.myMoveDownButton = new System.Windows.Forms.Button();
      this.myMoveUpButton = new System.Windows.Forms.Button();
      this.label3 = new System.Windows.Forms.Label();
      this.mySignaturePreviewTextBox = new System.Windows.Forms.TextBox();
      this.myCancelButton = new System.Windows.Forms.Button();
      this.myOKButton = new System.Windows.Forms.Button();
      this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
      this.myErrorLabel = new System.Windows.Forms.Label();
      this.myUpdateReferencesRadio = new System.Windows.Forms.RadioButton();
      this.myCreateProxyRadio = new System.Windows.Forms.RadioButton();
      this.myParametersGroupBox.SuspendLayout();
      this.SuspendLayout();
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(5, 5);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(100, 15);
      this.label1.TabIndex = 0;
      this.label1.Text = "&Name:";
      // 
      // myNameTextBox
      // 
      this.myNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
      this.myNameTextBox.Location = new System.Drawing.Point(5, 20);
      this.myNameTextBox.Name = "myNameTextBox";
      this.myNameTextBox.Size = new System.Drawing.Size(640, 20);
      this.myNameTextBox.TabIndex = 1;
      this.myNameTextBox.Text = "";
      this.myNameTextBox.TextChanged += new System.EventHandler(this.myNameTextBox_TextChanged);
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(5, 45);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(100, 15);
      this.label2.TabIndex = 2;
      this.label2.Text = "Return &type:";
      // 
      // myReturnTypeTextBox
      // 
      this.myReturnTypeTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
      this.myReturnTypeTextBox.Location = new System.Drawing.Point(5, 65);
      this.myReturnTypeTextBox.Name = "myReturnTypeTextBox";
      this.myReturnTypeTextBox.Size = new System.Drawing.Size(640, 20);
      this.myReturnTypeTextBox.TabIndex = 2;
      this.myReturnTypeTextBox.Text = "";
      this.myReturnTypeTextBox.TextChanged += new System.EventHandler(this.myReturnTypeTextBox_TextChanged);
      // 
      // myParametersGroupBox
      // 
      this.myParametersGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
      this.myParametersGroupBox.Controls.Add(this.myGridPanel);
      this.myParametersGroupBox.Controls.Add(this.myAddButton);
      this.myParametersGroupBox.Controls.Add(this.myRemoveButton);
      this.myParametersGroupBox.Controls.Add(this.myMoveDownButton);
      this.myParametersGroupBox.Controls.Add(this.myMoveUpButton);
      this.myParametersGroupBox.Location = new System.Drawing.Point(5, 90);
      this.myParametersGroupBox.Name = "myParametersGroupBox";
      this.myParametersGroupBox.Size = new System.Drawing.Size(665, 155);
      this.myParametersGroupBox.TabIndex = 12;
      this.myParametersGroupBox.TabStop = false;
      this.myParametersGroupBox.Text = "Parameters";
      // 
      // myGridPanel
      // 
      this.myGridPanel.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
      this.myGridPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.myGridPanel.Location = new System.Drawing.Point(5, 20);
      this.myGridPanel.Name = "myGridPanel";
      this.myGridPanel.Size = new System.Drawing.Size(555, 125);
      this.myGridPanel.TabIndex = 7;
      // 
      // myAddButton
      // 
      this.myAddButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.myAddButton.Location = new System.Drawing.Point(565, 20);
      this.myAddButton.Name = "myAddButton";
      this.myAddButton.Size = new System.Drawing.Size(95, 23);
      this.myAddButton.TabIndex = 3;
      this.myAddButton.Text = "&Add";
      this.myAddButton.Click += new System.EventHandler(this.myAddButton_Click);
      // 
      // myRemoveButton
      // 
      this.myRemoveButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.myRemoveButton.Location = new System.Drawing.Point(565, 55);
      this.myRemoveButton.Name = "myRemoveButton";
      this.myRemoveButton.Size = new System.Drawing.Size(95, 23);
      this.myRemoveButton.TabIndex = 4;
      this.myRemoveButton.Text = "&Remove";
      this.myRemoveButton.Click += new System.EventHandler(this.myRemoveButton_Click);
      // 
      // myMoveDownButton
      // 
      this.myMoveDownButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.myMoveDownButton.Location = new System.Drawing.Point(565, 125);
      this.myMoveDownButton.Name = "myMoveDownButton";
      this.myMoveDownButton.Size = new System.Drawing.Size(95, 23);
      this.myMoveDownButton.TabIndex = 6;
      this.myMoveDownButton.Text = "Move &Down";
      this.myMoveDownButton.Click += new System.EventHandler(this.myMoveDownButton_Click);
      // 
      // myMoveUpButton
      // 
      this.myMoveUpButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.myMoveUpButton.Location = new System.Drawing.Point(565, 90);
      this.myMoveUpButton.Name = "myMoveUpButton";
      this.myMoveUpButton.Size = new System.Drawing.Size(95, 23);
      this.myMoveUpButton.TabIndex = 5;
      this.myMoveUpButton.Text = "Move &Up";
      this.myMoveUpButton.Click += new System.EventHandler(this.myMoveUpButton_Click);
      // 
      // label3
      // 
      this.label3.Location = new System.Drawing.Point(5, 255);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(140, 15);
      this.label3.TabIndex = 5;
      this.label3.Text = "Signature preview:";
      // 
      // mySignaturePreviewTextBox
      // 
      this.mySignaturePreviewTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
      this.mySignaturePreviewTextBox.Location = new System.Drawing.Point(5, 270);
      this.mySignaturePreviewTextBox.Multiline = true;
      this.mySignaturePreviewTextBox.Name = "mySignaturePreviewTextBox";
      this.mySignaturePreviewTextBox.ReadOnly = true;
      this.mySignaturePreviewTextBox.Size = new System.Drawing.Size(665, 150);
      this.mySignaturePreviewTextBox.TabIndex = 11;
      this.mySignaturePreviewTextBox.Text = "";
      // 
      // myCancelButton
      // 
      this.myCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.myCancelButton.Location = new System.Drawing.Point(570, 465);
      this.myCancelButton.Name = "myCancelButton";
      this.myCancelButton.Size = new System.Drawing.Size(100, 25);
      this.myCancelButton.TabIndex = 8;
      this.myCancelButton.Text = "Cancel";
      // 
      // myOKButton
      // 
      this.myOKButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.myOKButton.Location = new System.Drawing.Point(465, 465);
      this.myOKButton.Name = "myOKButton";
      this.myOKButton.Size = new System.Drawing.Size(100, 25);
      this.myOKButton.TabIndex = 7;
      this.myOKButton.Text = "OK";
      this.myOKButton.Click += new System.EventHandler(this.myOKButton_Click);
      // 
      // errorProvider1
      // 
      this.errorProvider1.ContainerControl = this;
      // 
      // myErrorLabel
      // 
      this.myErrorLabel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.errorProvider1.SetIconAlignment(this.myErrorLabel, System.Windows.Forms.ErrorIconAlignment.BottomLeft);
      this.myErrorLabel.Location = new System.Drawing.Point(20, 470);
      this.myErrorLabel.Name = "myErrorLabel";
      this.myErrorLabel.Size = new System.Drawing.Size(415, 20);
      this.myErrorLabel.TabIndex = 13;
      this.myErrorLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // myUpdateReferencesRadio
      // 
      this.myUpdateReferencesRadio.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.myUpdateReferencesRadio.Location = new System.Drawing.Point(10, 435);
      this.myUpdateReferencesRadio.Name = "myUpdateReferencesRadio";
      this.myUpdateReferencesRadio.Size = new System.Drawing.Size(225, 24);
      this.myUpdateReferencesRadio.TabIndex = 9;
      this.myUpdateReferencesRadio.Text = "U&pdate all references";
      // 
      // myCreateProxyRadio
      // 
      this.myCreateProxyRadio.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.myCreateProxyRadio.Location = new System.Drawing.Point(240, 435);
      this.myCreateProxyRadio.Name = "myCreateProxyRadio";
      this.myCreateProxyRadio.Size = new System.Drawing.Size(225, 24);
      this.myCreateProxyRadio.TabIndex = 10;
      this.myCreateProxyRadio.Text = "&Generate a proxy {0}";
      // 
      // ChangeSignatureDialog
      // 
      this.AcceptButton = this.myOKButton;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.myCancelButton;
      this.ClientSize = new System.Drawing.Size(672, 493);
      this.Controls.Add(this.myErrorLabel);
      this.Controls.Add(this.myCreateProxyRadio);
      this.Controls.Add(this.myUpdateReferencesRadio);
      this.Controls.Add(this.myOKButton);
      this.Controls.Add(this.myCancelButton);
      this.Controls.Add(this.mySignaturePreviewTextBox);
      this.Controls.Add(this.myReturnTypeTextBox);
      this.Controls.Add(this.myNameTextBox);
      this.Controls.Add(this.label3);
      this.Controls.Add(this.myParametersGroupBox);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.label1);
      this.Icon = ((System.Drawing.Icon) (resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ChangeSignatureDialog";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Change Signature of {0}";
      this.Load += new System.EventHandler(this.ChangeSignatureDialog_Load);
      this.Activated += new System.EventHandler(this.ChangeSignatureDialog_Activated);
      this.myParametersGroupBox.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// Shorthand that also rebuilds the grid, used after structural changes such as add, remove or
    /// move.
    /// </summary>
    private void UpdateUI() {UpdateUI(true);}
    
    /// <summary>
    /// Returns the zero-based parameter index of the first selected row, or -1 when nothing is
    /// selected.
    /// </summary>
    private int GetCurrentRowIndex() {
      RowInfo[] selRows = myGrid.Selection.SelectedRows;
      int index = -1;
      if (selRows.Length > 0)
        index = selRows[0].Index - 1;
      return index;
    }

    /// <summary>
    /// Converts a parameter index back to a grid row by adding one for the header, keeping the
    /// focused column.
    /// </summary>
    private void SetCurrentRowIndex(int index) {
      myGrid.SetFocusCell(new Position(index + 1, myGrid.FocusColumn.Index));      
    }
    
    /// <summary>
    /// With updateDataGrid false, only the buttons, preview and error state are refreshed from the
    /// model.
    /// </summary>
    private void UpdateUI(bool updateDataGrid) {
      if (updateDataGrid)
        UpdateDataGrid();

      int currentIndex = GetCurrentRowIndex();

      myMoveDownButton.Enabled = myChangeSignatureModel.CanMoveDown(currentIndex);
      myMoveUpButton.Enabled = myChangeSignatureModel.CanMoveUp(currentIndex);
      myRemoveButton.Enabled = currentIndex >= 0;
      myAddButton.Enabled = true;
      mySignaturePreviewTextBox.Text = myChangeSignatureModel.ToString();

      // A null result means the model is valid; any text disables OK and is shown both in the
      // label and as an error icon.
      string err = myChangeSignatureModel.GetErrors();
      if (err == null) {
        myOKButton.Enabled = true;
        myErrorLabel.Text = "";
        errorProvider1.SetError(myErrorLabel, null);
      } else {
        myOKButton.Enabled = false;
        myErrorLabel.Text = err;
        errorProvider1.SetError(myErrorLabel, err);
      }
    }

    private void GeneratePreview() {
    }

    /// <summary>
    /// After the model moves the row, the grid is rebuilt, the moved row is reselected one position
    /// higher, and the buttons are recomputed for that new selection; e.g. moving index 2 up leaves
    /// index 1 selected.
    /// </summary>
    private void myMoveUpButton_Click(object sender, System.EventArgs e) {
      int index = GetCurrentRowIndex();
      if(!myChangeSignatureModel.CanMoveUp(index))
        return;
      myChangeSignatureModel.MoveUp(index);

      UpdateUI();
      SetCurrentRowIndex(index-1);
      UpdateUI(false);
    }

    private void myMoveDownButton_Click(object sender, System.EventArgs e) {
      int index = GetCurrentRowIndex();
      if(!myChangeSignatureModel.CanMoveDown(index))
        return;
      myChangeSignatureModel.MoveDown(index);

      UpdateUI();
      SetCurrentRowIndex(index + 1);
      UpdateUI(false);
    }

    /// <summary>
    /// When HadParams is set, the position passed to Add is Length-1, otherwise -1. The new row is
    /// then put into editing in its type column: with HadParams, grid row Length-1, which is the
    /// second-to-last parameter, otherwise grid row Length, which is the last.
    /// </summary>
    private void myAddButton_Click(object sender, System.EventArgs e) {
        myChangeSignatureModel.Add(myChangeSignatureModel.HadParams ?
          myChangeSignatureModel.ChangeSignatureParameters.Length - 1 : -1);
        UpdateUI();
        Position focusedPosition = new Position(myChangeSignatureModel.HadParams ?
          myChangeSignatureModel.ChangeSignatureParameters.Length - 1 :
          myChangeSignatureModel.ChangeSignatureParameters.Length, 0);
        myGrid.GetCell(focusedPosition).StartEdit(focusedPosition, "");
    }

    /// <summary>
    /// If the removed row was the last one, the selection moves up one row; e.g. removing index 2
    /// of 3 leaves 2 parameters and selects index 1, while removing the only parameter leaves no
    /// selection change.
    /// </summary>
    private void myRemoveButton_Click(object sender, System.EventArgs e) {
      if (GetCurrentRowIndex() >= 0) {
        int currentIndex = GetCurrentRowIndex();
        myChangeSignatureModel.Remove(currentIndex);
        UpdateUI();
        if (currentIndex > 0 || myChangeSignatureModel.ChangeSignatureParameters.Length > 0)
          if (currentIndex == myChangeSignatureModel.ChangeSignatureParameters.Length) 
            SetCurrentRowIndex(currentIndex - 1);
        UpdateUI(false);
      }
    }

    private void ModelUpdated(object sender, System.EventArgs e) {
      UpdateUI(false);
    }

    /// <summary>
    /// An invalid identifier is still stored in the model but disables OK and skips UpdateUI, so
    /// the preview is not refreshed. A valid one enables OK, and UpdateUI may disable it again if
    /// the model still reports errors.
    /// </summary>
    private void myNameTextBox_TextChanged(object sender, System.EventArgs e) {
      if (!Lexing.LexingService.IsCSharpIdentifier(myNameTextBox.Text)) {
        errorProvider1.SetError(this.myNameTextBox, Messages.GetMessage("IDS_INVALID_NAME"));
        myChangeSignatureModel.Name = myNameTextBox.Text;
        myOKButton.Enabled = false;
      } else {
        errorProvider1.SetError(this.myNameTextBox, "");
        myChangeSignatureModel.Name = myNameTextBox.Text;
        myOKButton.Enabled = true;
        UpdateUI(false);
      }
    }
   
    /// <summary>
    /// Checks the model's errors again because OK can be triggered as the form's AcceptButton; the
    /// dialog closes only if type resolution also succeeds.
    /// </summary>
    private void myOKButton_Click(object sender, System.EventArgs e) {
      string errors = myChangeSignatureModel.GetErrors();
      if (errors != null) {
        MessageBox.Show(this, errors, "Invalid parameters", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      if (CheckTypes())
        DialogResult = DialogResult.OK;
    }
    
    /// <summary>
    /// Same pattern as the name box: the text always reaches the model, and trimmed validity
    /// decides the error icon and whether the preview is refreshed.
    /// </summary>
    private void myReturnTypeTextBox_TextChanged(object sender, System.EventArgs e) {
      if (!Psi.ValidityChecker.IsValidType(myReturnTypeTextBox.Text.Trim())) {
        errorProvider1.SetError(this.myReturnTypeTextBox, Messages.GetMessage("IDS_INVALID_TYPE_NAME"));
        myChangeSignatureModel.TypeName = myReturnTypeTextBox.Text;
        myOKButton.Enabled = false;
      } else {
        errorProvider1.SetError(this.myReturnTypeTextBox, "");
        myChangeSignatureModel.TypeName = myReturnTypeTextBox.Text;
        myOKButton.Enabled = true;
        UpdateUI(false);
      }
    }

    /// <summary>
    /// Fixed row 1 is the header; row selection mode makes GetCurrentRowIndex see whole rows. The
    /// cells are bound to the grid here, on Load, before the first UpdateUI.
    /// </summary>
    private void ChangeSignatureDialog_Load(object sender, System.EventArgs e) {
      myGrid.FixedRows = 1;

      //set up the cell-per-grid relationships:
      myGrid.Selection.SelectionMode = GridSelectionMode.Row;
      myChangeSignatureTypeCellVirtual.BindToGrid(myGrid);
      myVirtualColumnHeader.BindToGrid(myGrid);
      myChangeSignatureNameCellVirtual.BindToGrid(myGrid);
      myChangeSignatureModifieCellVirtual.BindToGrid(myGrid);
      myChangeSignatureDefaultValueCellVirtual.BindToGrid(myGrid);

      UpdateUI();
    }

    /// <summary>
    /// After ResolveTypes, the names of the return type and parameter types that are still
    /// unresolved are collected for the suggestion dialog, which is rooted at the model's
    /// resolution point. If none are unresolved, this returns true at once.
    /// </summary>
    private bool CheckTypes() {
      myChangeSignatureModel.ResolveTypes();
      
      TypeSuggestions typeSuggestions = new TypeSuggestions(
        ChangeSignatureModel.GetTypeResolutionPoint(myChangeSignatureModel.Invocable).ToTreeNode());

      if (!IsResolved(myChangeSignatureModel.Type)) {
        string name = myChangeSignatureModel.TypeName;
        typeSuggestions.AddUnknownTypeName(name);
      }

      foreach (ChangeSignatureParameter parameter in myChangeSignatureModel.ChangeSignatureParameters) {
        if (!IsResolved(parameter.ParameterType)) {
          string name = parameter.TypeName;
          typeSuggestions.AddUnknownTypeName(name);
        }
      }

      if (typeSuggestions.Types.Length > 0) {
        TypeSuggestionForm form = new TypeSuggestionForm(typeSuggestions);
      
        // On OK, each unresolved type whose name the user mapped is replaced; names left without a
        // suggestion stay unresolved, and the result is still true. A cancelled suggestion dialog
        // returns false and keeps this dialog open.
        if (form.ShowDialog(UIManager.Instance.GetMainWindow()) == DialogResult.OK) {
          if (!IsResolved(myChangeSignatureModel.Type)) {
            string name = myChangeSignatureModel.TypeName;
            Psi.IType type = typeSuggestions.GetType(name);
            if (type != null)
              myChangeSignatureModel.Type = type;
          }

          foreach (ChangeSignatureParameter parameter in myChangeSignatureModel.ChangeSignatureParameters) {
            if (!IsResolved(parameter.ParameterType)) {
              string name = parameter.TypeName;
              Psi.IType type = typeSuggestions.GetType(name);
              if (type != null)
                parameter.ParameterType = type;
            }
          }
          return true;
        }
        return false;
      } else
        return true;
    }

    /// <summary>
    /// A type counts as resolved only when its scalar type is a declared type with a type element.
    /// A null scalar type, or a declared type with no element, is treated as unresolved.
    /// </summary>
    private bool IsResolved(Psi.IType type) {
      Psi.IType scalarType = type.GetScalarType();
      if (scalarType == null) return false;
      if (scalarType is Psi.IDeclaredType && ((Psi.IDeclaredType)scalarType).GetTypeElement() != null)
        return true;
      return false;
    }

    /// <summary>
    /// On first activation, focus goes to the first data row of the grid if the invocable
    /// originally had parameters, otherwise to the name box.
    /// </summary>
    private void ChangeSignatureDialog_Activated(object sender, System.EventArgs e) {
      if (!myActivated) {
        if (myChangeSignatureModel.Invocable.Parameters.Length > 0) {
          ActiveControl = myGrid;
          myGrid.SetFocusOnCells();
          if(myGrid.Rows.Count > 1)
            myGrid.SetFocusCell(new Position(1, 0));
        } else {
          ActiveControl = this.myNameTextBox;
          myNameTextBox.Focus();
        }
        myActivated = true;
      }
    }
  }
}
