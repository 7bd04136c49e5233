using System.Windows.Forms;

namespace JetBrains.MacrosEditor
{
  /// <summary>
  /// Asks for the name of a class to add to the macro.
  /// </summary>
  internal class AddClassForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Label myNameLabel;
    private System.Windows.Forms.TextBox myNameTextBox;
    private System.Windows.Forms.Button myOkButton;
    private System.Windows.Forms.Button myCancelButton;

    public AddClassForm()
    {
      InitializeComponent();
    }

    public string ClassName
    {
      get
      {
        return myNameTextBox.Text.Trim();
      }
    }

    #region designer
    private void InitializeComponent()
    {
      myNameLabel = new Label();
      myNameTextBox = new TextBox();
      myOkButton = new Button();
      myCancelButton = new Button();
      this.SuspendLayout();

      this.myNameLabel.Location = new System.Drawing.Point(8, 8);
      this.myNameLabel.Name = "myNameLabel";
      this.myNameLabel.Size = new System.Drawing.Size(276, 16);
      this.myNameLabel.Text = "Class name:";

      this.myNameTextBox.Location = new System.Drawing.Point(8, 28);
      this.myNameTextBox.Name = "myNameTextBox";
      this.myNameTextBox.Size = new System.Drawing.Size(276, 20);
      this.myNameTextBox.TabIndex = 0;

      this.myOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.myOkButton.Location = new System.Drawing.Point(128, 60);
      this.myOkButton.Name = "myOkButton";
      this.myOkButton.Size = new System.Drawing.Size(75, 23);
      this.myOkButton.TabIndex = 1;
      this.myOkButton.Text = "OK";

      this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.myCancelButton.Location = new System.Drawing.Point(209, 60);
      this.myCancelButton.Name = "myCancelButton";
      this.myCancelButton.Size = new System.Drawing.Size(75, 23);
      this.myCancelButton.TabIndex = 2;
      this.myCancelButton.Text = "Cancel";

      this.AcceptButton = this.myOkButton;
      this.CancelButton = this.myCancelButton;
      this.ClientSize = new System.Drawing.Size(292, 91);
      this.Controls.Add(this.myCancelButton);
      this.Controls.Add(this.myOkButton);
      this.Controls.Add(this.myNameTextBox);
      this.Controls.Add(this.myNameLabel);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Name = "AddClassForm";
      this.Text = "Add Class";
      this.ResumeLayout(false);
    }
    #endregion
  }
}
