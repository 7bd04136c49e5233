using System.Windows.Forms;

namespace JetBrains.MacrosEditor.UI
{
  /// <summary>
  /// Asks for the shortcut that runs the selected macro, in the form "Ctrl+Alt+N" or, for two
  /// keystrokes, "Ctrl+K, Ctrl+M".
  /// </summary>
  internal class AssignShortcutForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Label myShortcutLabel;
    private System.Windows.Forms.TextBox myShortcutTextBox;
    private System.Windows.Forms.Button myOkButton;
    private System.Windows.Forms.Button myCancelButton;

    public AssignShortcutForm()
    {
      InitializeComponent();
    }

    public string Shortcut
    {
      get
      {
        return myShortcutTextBox.Text.Trim();
      }
    }

    #region designer
    private void InitializeComponent()
    {
      myShortcutLabel = new Label();
      myShortcutTextBox = new TextBox();
      myOkButton = new Button();
      myCancelButton = new Button();
      this.SuspendLayout();

      this.myShortcutLabel.Location = new System.Drawing.Point(8, 8);
      this.myShortcutLabel.Name = "myShortcutLabel";
      this.myShortcutLabel.Size = new System.Drawing.Size(276, 16);
      this.myShortcutLabel.Text = "Shortcut (Ctrl+Alt+N, or Ctrl+K, Ctrl+M):";

      this.myShortcutTextBox.Location = new System.Drawing.Point(8, 28);
      this.myShortcutTextBox.Name = "myShortcutTextBox";
      this.myShortcutTextBox.Size = new System.Drawing.Size(276, 20);
      this.myShortcutTextBox.TabIndex = 0;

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
      this.Controls.Add(this.myShortcutTextBox);
      this.Controls.Add(this.myShortcutLabel);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Name = "AssignShortcutForm";
      this.Text = "Assign Hotkey";
      this.ResumeLayout(false);
    }
    #endregion
  }
}
