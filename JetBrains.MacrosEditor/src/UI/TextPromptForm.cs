/*
 * Builds a fixed-border dialog from the name, title and label a subclass passes in, and hands the
 * typed text back to that subclass, trimmed, through Answer; Enter presses OK and Escape presses
 * Cancel, and each button sets its own dialog result.
 */
using System.Windows.Forms;

namespace JetBrains.MacrosEditor.UI
{
  /// <summary>
  /// A dialog that asks for one line of text: a label over a text box, OK and Cancel. AddClassForm
  /// (a class name) and AssignShortcutForm (a shortcut) are its two questions.
  /// </summary>
  internal class TextPromptForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Label myLabel;
    private System.Windows.Forms.TextBox myTextBox;
    private System.Windows.Forms.Button myOkButton;
    private System.Windows.Forms.Button myCancelButton;

    protected TextPromptForm(string name, string title, string label)
    {
      InitializeComponent(name, title, label);
    }

    /// <summary>
    /// What the text box holds, without the blanks around it.
    /// </summary>
    protected string Answer
    {
      get
      {
        // Trimming means input of only blanks reads as an empty string.
        return myTextBox.Text.Trim();
      }
    }

    #region designer
    private void InitializeComponent(string name, string title, string label)
    {
      myLabel = new Label();
      myTextBox = new TextBox();
      myOkButton = new Button();
      myCancelButton = new Button();
      this.SuspendLayout();

      this.myLabel.Location = new System.Drawing.Point(8, 8);
      this.myLabel.Name = "myLabel";
      this.myLabel.Size = new System.Drawing.Size(276, 16);
      this.myLabel.Text = label;

      this.myTextBox.Location = new System.Drawing.Point(8, 28);
      this.myTextBox.Name = "myTextBox";
      this.myTextBox.Size = new System.Drawing.Size(276, 20);
      this.myTextBox.TabIndex = 0;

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
      this.Controls.Add(this.myTextBox);
      this.Controls.Add(this.myLabel);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Name = name;
      this.Text = title;
      this.ResumeLayout(false);
    }
    #endregion
  }
}
