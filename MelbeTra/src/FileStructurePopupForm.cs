/*
 * Shows a modal popup listing a file's structure items and lets the user navigate them, with a
 * model supplying every list. ShowList fills the view through PrivateShowList and opens the
 * dialog. Enter or a double-click runs PerformAction, which either asks the model to go to the
 * selected element or fetches a deeper list and redraws it in place. Keystrokes on the list go to
 * the search label, and while the checkbox is ticked, RefreshView asks the model again with the
 * typed text. The checkbox state is read from and written to the global settings only while the
 * shell is active.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using JetBrains.MelbeTra.Settings;
using Microsoft.Win32;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  public class FileStructurePopupForm : ListViewForm
  {
    /// <summary>
    /// Key under which the "narrow down on typing" checkbox state is stored in the global settings.
    /// </summary>
    private const string SETTING_NAME = "MelbeTra.FileStructurePopupForm.CheckBox";

    private System.Windows.Forms.CheckBox myCheckBox;
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private FileStructurePopupModel myModel;

    public FileStructurePopupForm()
      : this(null)
    {
    }

    public FileStructurePopupForm(FileStructurePopupModel model) : base(false, false)
    {
      myModel = model;

      SuspendLayout();
      mySearchLbl = new SearchLabel(model, this);
      mySearchLbl.Location = new Point(8, 0);
      Controls.Add(mySearchLbl);
      ResumeLayout(false);

      //
      // Required for Windows Form Designer support
      //
      InitializeComponent();

      // InitializeComponent moves four controls to index 0 one after another, so this puts the
      // search label back at the front of the z-order, above all of them.
      Controls.SetChildIndex(mySearchLbl, 0);

      // Outside an active shell the checkbox keeps its unchecked default.
      if (JetBrains.MelbeTra.Shell.Shell.IsActive)
      {
        GlobalSettingsProvider s = GlobalSettingsProvider.Instance;
        myCheckBox.Checked = s.GetBoolean(SETTING_NAME, false);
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
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FileStructurePopupForm));
      this.myCheckBox = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // myListLbl
      // 
      this.myListLbl.Name = "myListLbl";
      // 
      // myTopSplitter
      // 
      this.myTopSplitter.Name = "myTopSplitter";
      this.myTopSplitter.Size = new System.Drawing.Size(408, 24);
      // 
      // myItems
      // 
      this.myItems.Location = new System.Drawing.Point(0, 24);
      this.myItems.Name = "myItems";
      this.myItems.Size = new System.Drawing.Size(408, 454);
      this.myItems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.myListView_KeyDown);
      this.myItems.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.myListView_KeyPress);
      this.myItems.DoubleClick += new System.EventHandler(this.myListView_DoubleClick);
      // 
      // myCheckBox
      // 
      this.myCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.myCheckBox.Location = new System.Drawing.Point(224, 0);
      this.myCheckBox.Name = "myCheckBox";
      this.myCheckBox.Size = new System.Drawing.Size(186, 24);
      this.myCheckBox.TabIndex = 3;
      this.myCheckBox.TabStop = false;
      this.myCheckBox.Text = "&Narrow down the list on typing";
      this.myCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      this.myCheckBox.CheckedChanged += new System.EventHandler(this.myCheckBox_CheckedChanged);
      // 
      // FileStructurePopupForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(408, 478);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.myCheckBox});
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimumSize = new System.Drawing.Size(300, 50);
      this.Name = "FileStructurePopupForm";
      this.Activated += new System.EventHandler(this.FileStructurePopupForm_Activated);
      this.Controls.SetChildIndex(this.myTopSplitter, 0);
      this.Controls.SetChildIndex(this.myItems, 0);
      this.Controls.SetChildIndex(this.myListLbl, 0);
      this.Controls.SetChildIndex(this.myCheckBox, 0);
      this.ResumeLayout(false);
    }
    #endregion
    
    /// <summary>
    /// Each row's Tag holds its descriptor, which PerformAction and RefreshViewPrivate read back
    /// from the selection. An ImageIndex of -1 shows a row with no icon. The single column is
    /// widened to the client width so it fills the view.
    /// </summary>
    private void PrivateShowList(IListItemDescriptor[] list)
    {
      this.SuspendLayout();
      myItems.Items.Clear();
      
      foreach (IListItemDescriptor item in list)
      {
        ListViewItem lvItem = new ListViewItem(new string[]{item.ToString()});
        if (item.Image != null)
          lvItem.ImageIndex = GetImageIndex(item.Image);
        else
          lvItem.ImageIndex = -1;
        lvItem.Tag = item;
        myItems.Items.Add(lvItem);
      }
      myItems.Columns[0].Width = myItems.ClientRectangle.Width;
      myListLbl.Text = Resources.ResourcesMessages.GetActionFileStructurePopupListContents(
        myModel.CurrentElementName) + ":";
      this.ResumeLayout();
    }

    /// <summary>
    /// Selection is skipped for an empty list. ShowDialog blocks until PerformAction sets
    /// DialogResult.
    /// </summary>
    internal void ShowList(IListItemDescriptor[] list, int position)
    {
      PrivateShowList(list);
      if (myItems.Items.Count > 0)
        SelectItem(position);

      Text = myModel.TopLevelElementName;
      ShowDialog(JetBrains.MelbeTra.UI.UIManager.Instance.GetMainWindow());
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        // Ctrl+Enter goes straight to the element, while plain Enter drills into it.
        case Keys.Enter:
          PerformAction((e.Modifiers & Keys.Control) != 0);
          e.Handled = true;
          break;
        case Keys.Escape:
          // While the search label is visible, Escape is not forwarded to the base handler.
          if (mySearchLbl.Visible == true)
            break;
          base.OnKeyDown(e);
          break;
        default:
          base.OnKeyDown(e);
          break;
      }
    }

    /// <summary>
    /// Does nothing when no row is selected. A null list from the model means there is nothing
    /// deeper to show, so the dialog closes with OK and GotoElement(null). A negative newPosition
    /// falls back to the first row, so -1 becomes 0. The search text is reset after each
    /// drill-down.
    /// </summary>
    private void PerformAction(bool ctrl)
    {
      if (myItems.SelectedItems.Count > 0)
      {
        IListItemDescriptor item = (IListItemDescriptor)myItems.SelectedItems[0].Tag;
        if (ctrl == true)
        {
          DialogResult = DialogResult.OK;
          myModel.GotoElement(item);
        }
        else
        {
          // filter on text is only if checkbox is checked
          string searchText = (myCheckBox.Checked == true) ? mySearchLbl.FullText : string.Empty;
          int newPosition;
          IListItemDescriptor[] list = myModel.GetListItems(item, out newPosition, searchText);
          if (list == null)
          {
            DialogResult = DialogResult.OK;
            myModel.GotoElement(null);
          }
          else
          {
            PrivateShowList(list);
            if (myItems.Items.Count > 0)
              SelectItem((newPosition >= 0) ? newPosition : 0);
            mySearchLbl.Reset();
          }
        }
      }
    }

    /// <summary>
    /// The selected descriptor is passed so the model can report where it sits in the new list.
    /// This method reads list.Length directly, so it relies on RefreshListItems returning an array.
    /// Focus returns to the list so further typing still reaches the search label.
    /// </summary>
    private void RefreshViewPrivate()
    {
      // filter on text is only if checkbox is checked
      string searchText = (myCheckBox.Checked == true) ? mySearchLbl.FullText : string.Empty;
      IListItemDescriptor selectedItem = null;
      if (myItems.SelectedItems.Count > 0)
        selectedItem = (IListItemDescriptor)myItems.SelectedItems[0].Tag;
      int newPosition;
      IListItemDescriptor[] list = myModel.RefreshListItems(selectedItem, out newPosition, searchText);
      PrivateShowList(list);
      if (list.Length > 0)
        SelectItem(newPosition);
      myItems.Focus();
    }

    private void myListView_KeyDown(object sender, KeyEventArgs e)
    {
      mySearchLbl.KeyDown(e);
    }

    private void myListView_DoubleClick(object sender, EventArgs e)
    {
      PerformAction(false);
    }

    private void myListView_KeyPress(object sender, KeyPressEventArgs e)
    {
      mySearchLbl.KeyPressed(e);

      // Character 27 is Escape; it is marked handled only after the search label has seen it.
      if (e.KeyChar == Convert.ToChar(27))
        e.Handled = true;
    }

    private void myCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      // A refresh is needed only when search text exists, because otherwise the list is the same
      // either way.
      if (mySearchLbl.Text != string.Empty)
        RefreshViewPrivate();
      else
        myItems.Focus();

      if (JetBrains.MelbeTra.Shell.Shell.IsActive)
      {
        GlobalSettingsProvider s = GlobalSettingsProvider.Instance;
        s.SetBoolean(SETTING_NAME, myCheckBox.Checked);
      }
    }

    public override void RefreshView()
    {
      // With filtering off, typing does not narrow the list, so there is nothing to refresh.
      if (myCheckBox.Checked)
        RefreshViewPrivate();
    }

    private void FileStructurePopupForm_Activated(object sender, EventArgs e)
    {
      if (myItems.CanFocus == true)
      {
        myItems.Focus();
        // Assigning the property to itself clears the current selection and selects the same index
        // again through SelectItem, and the row is then focused so arrow keys start from it.
        SelectedIndex = SelectedIndex;
        if (SelectedIndex >= 0)
          myItems.Items[SelectedIndex].Focused = true;
      }
    }
    
    /// <summary>
    /// Returns -1 when no row is selected. The setter deselects the first selected row before
    /// calling SelectItem.
    /// </summary>
    public int SelectedIndex
    {
      get 
      { 
        if (myItems.SelectedIndices.Count > 0)
          return myItems.SelectedIndices[0];
        else
          return -1;
      }
      set 
      {
        if (myItems.SelectedItems.Count > 0)
          myItems.SelectedItems[0].Selected = false;
        SelectItem(value);
      }
    }
  }
}
