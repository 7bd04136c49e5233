/*
 * Modal dialog listing the given class names so the user can pick one to remove. OK closes the
 * dialog only when a class is selected; otherwise it warns and stays open. SelectedClassName reads
 * or presets the choice.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Specialized;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MacrosEditor.UI
{
  /// <summary>
  /// Summary description for RemoveClassForm.
  /// </summary>
  internal class RemoveClassForm : System.Windows.Forms.Form
  {
    private System.Windows.Forms.Button myOkButton;
    private System.Windows.Forms.Button myCancelButton;
    private System.Windows.Forms.ListBox myClassesListBox;

    public RemoveClassForm(StringCollection availableClasses)
    {
      InitializeComponent();
      Init(availableClasses); 
    }

    private void Init(StringCollection availableClasses) 
    {
      myOkButton.Click += new EventHandler(myOkButton_Click); 

      foreach(string name in availableClasses) 
      {
        myClassesListBox.Items.Add(name); 
      }
    }

    private void myOkButton_Click(object sender, EventArgs e)
    {
      // The OK button's DialogResult is None, so the form closes only when this handler sets
      // DialogResult.
      if (myClassesListBox.SelectedItems.Count == 0) 
      {
        MessageBox.Show("You should select one class to delete or press Cancel", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning); 
      } 
      else 
      {
        DialogResult = DialogResult.OK; 
      }
    }

    #region designer
    private void InitializeComponent()
    {
      this.myClassesListBox = new System.Windows.Forms.ListBox();
      myOkButton = new Button(); 
      myCancelButton = new Button(); 
      this.SuspendLayout();

      this.myClassesListBox.Location = new System.Drawing.Point(0, 2);
      this.myClassesListBox.Name = "myClassesListBox";
      this.myClassesListBox.Size = new System.Drawing.Size(293, 238);
      this.myClassesListBox.TabIndex = 0;
      // 
      // myOkButton
      // 
      this.myOkButton.DialogResult = System.Windows.Forms.DialogResult.None;
      this.myOkButton.Location = new System.Drawing.Point(134, 246);
      this.myOkButton.Name = "myOkButton";
      this.myOkButton.Size = new System.Drawing.Size(75, 23);
      this.myOkButton.TabIndex = 1;
      this.myOkButton.Text = "OK";
      // 
      // myCancelButton
      // 
      this.myCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.myCancelButton.Location = new System.Drawing.Point(215, 246);
      this.myCancelButton.Name = "myCancelButton";
      this.myCancelButton.Size = new System.Drawing.Size(75, 23);
      this.myCancelButton.TabIndex = 2;
      this.myCancelButton.Text = "Cancel";
      // 
      // RemoveClassForm
      //
      this.ClientSize = new System.Drawing.Size(292, 273);
      this.Controls.Add(this.myCancelButton);
      this.Controls.Add(this.myOkButton);
      this.Controls.Add(this.myClassesListBox);
      this.Name = "RemoveClassForm";
      this.Text = "Remove Class";
      this.ResumeLayout(false);

    }
    #endregion

    /// <exception cref="InternalErrorException"> if no items are selected</exception>
    public string SelectedClassName  
    {
       // Reading with no selection throws InternalErrorException, so read it only after ShowDialog
       // returns OK.
       get 
       {
        if (myClassesListBox.SelectedItems.Count > 0) 
        {
          return (string) myClassesListBox.SelectedItem;
        } 
        
        throw new InternalErrorException("Nothing has been selected in the list");  
       }
      
       // Only names passed to the constructor can be preset; any other value throws
       // ArgumentException.
       set 
       {
        if(!myClassesListBox.Items.Contains(value)) 
        {
          throw new ArgumentException("The list doesn't contain " + value); 
        }

        myClassesListBox.SelectedItem = value; 
       }
    }
  }
}
