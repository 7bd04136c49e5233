/*
 * Panel that shows and edits the description of MacrosManager's current macros. The text box is
 * loaded from the macros at construction and whenever the macros reports a property change. Every
 * key release writes the box text back into Macros.Description. Because the constructor subscribes
 * on Macros directly, a current macros must exist when the control is created.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using JetBrains.MacrosEditor.CodeStructure;

namespace JetBrains.MacrosEditor.UI
{
  /// <summary>
  /// Summary description for MacrosPropertiesControl.
  /// </summary>
  public class MacrosPropertiesControl : System.Windows.Forms.Panel
  {
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox myDescriptionTextBox;

    public MacrosPropertiesControl()
    {
      InitializeComponent();
      UpdateState(); 
      MacrosManager.Instance.Macros.MacrosPropertiesChanged += new MacrosPropertiesChangedHandler(Macros_MacrosPropertiesChanged); 
      myDescriptionTextBox.KeyUp += new KeyEventHandler(myDescriptionTextBox_KeyUp);
      SetSizes();
    }

    /// <summary>
    /// Writing on each key release keeps Description in step with the text as it is typed.
    /// </summary>
    private void myDescriptionTextBox_KeyUp(object sender, KeyEventArgs e)
    {
      UpdateMacros();
    }

    public string Description 
    {
      get 
      {
        return myDescriptionTextBox.Text; 
      }
    }

    private void Macros_MacrosPropertiesChanged(string oldClassName, string oldDescription) 
    {
      UpdateState(); 
    }

    private void UpdateState() 
    {
      // With no current macros the box is shown empty.
      if (MacrosManager.Instance.Macros != null)   
      {
        myDescriptionTextBox.Text = MacrosManager.Instance.Macros.Description;
      } 
      else 
      {
        myDescriptionTextBox.Text = "";
      }
    }

    private void UpdateMacros() 
    {
      MacrosManager.Instance.Macros.Description = myDescriptionTextBox.Text; 
    }

    private void myNameBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return) 
      {
        UpdateMacros();
      }
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      SetSizes(); 
    }
    
    #region designer
    private void InitializeComponent()
    {
      this.label2 = new System.Windows.Forms.Label();
      this.myDescriptionTextBox = new System.Windows.Forms.TextBox();
      this.SuspendLayout();
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(8, 48);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(96, 16);
      this.label2.TabIndex = 4;
      this.label2.Text = "Description:";
      // 
      // myDescriptionTextBox
      // 
      this.myDescriptionTextBox.Location = new System.Drawing.Point(8, 72);
      this.myDescriptionTextBox.Multiline = true;
      this.myDescriptionTextBox.Name = "myDescriptionTextBox";
      this.myDescriptionTextBox.Size = new System.Drawing.Size(464, 128);
      this.myDescriptionTextBox.TabIndex = 5;
      // 
      // MacrosPropertiesForm
      // 
      this.ClientSize = new System.Drawing.Size(480, 238);
      this.Controls.Add(this.myDescriptionTextBox);
      this.Controls.Add(this.label2);
      this.Name = "MacrosPropertiesForm";
      this.Text = "Macros Properties";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    #region private methods

    private void SetSizes()
    {
      int yPos = 2; 
      label2.SetBounds(2,  yPos, 96, 16);
      yPos += 18; 
      // The text box starts 18 px down (16 px label plus a 2 px gap) and fills the rest: a 480x238
      // client area gives bounds (2, 20, 476, 218).
      myDescriptionTextBox.SetBounds(2, yPos, ClientRectangle.Width-4, ClientRectangle.Height-yPos); 
    
    }

    #endregion

  }
}
