/*
 * A dialog that shows elements in a single-column details list and closes with OK on Enter or
 * Cancel on Escape. CheckedListView fills its parent, widens its one column to the client width on
 * resize, and marks Esc key presses handled. ListViewForm sends the list's Enter and Escape key
 * events to its own OnKeyDown, so they act the same when the list has focus. It serves elements
 * from item Tags, selects items by index, computes how many rows fit, and caches image-list
 * indices per image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using JetBrains.MelbeTra.Shell;
using Control = System.Windows.Forms.Control;
using MessageBox = System.Windows.Forms.MessageBox;

namespace MelbeTra
{
  public class CheckedListView : ListView
  {
    ColumnHeader myColumnHeader;

    public CheckedListView()
    {
      myColumnHeader = new ColumnHeader();
      SmallImageList = new ImageList();
      // The icon size is taken from the shell only when a shell instance exists; otherwise the
      // ImageList default size stays.
      IShell shell = Shell.Instance;
      if (shell != null)
        SmallImageList.ImageSize = shell.ModelIconsManager.TypicalImageSize;      
      Columns.AddRange(new ColumnHeader[] { myColumnHeader });
      HeaderStyle = ColumnHeaderStyle.None;
      View = View.Details;
      Dock = DockStyle.Fill;
      FullRowSelect = true;
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize (e);
      // Runs after base so the single column always spans the current client width.
      Columns[0].Width = ClientRectangle.Width;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown (e);
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
      base.OnKeyPress (e);

      // Character 27 is Esc; marking it handled stops further processing of the key press.
      if (e.KeyChar == Convert.ToChar(27)) // ESC
        e.Handled = true;
    }

    protected override void OnDoubleClick(EventArgs e)
    {
      base.OnDoubleClick (e);
    }
  }

  public class ListViewForm : JetBrains.MelbeTra.UI.FormOwnedByMainWindow, IListView
  {
    protected System.Windows.Forms.Label myListLbl;
    protected System.Windows.Forms.Splitter myTopSplitter;
    protected CheckedListView myItems;
    protected SearchLabel mySearchLbl;
    private System.ComponentModel.Container components = null;

    Hashtable myImages = new Hashtable();

    public ListViewForm()
      : this(false, false)
    {
    }

    /// <summary>
    /// CheckBoxes and MultiSelect are set after InitializeComponent, because that is where myItems
    /// is created.
    /// </summary>
    protected ListViewForm(bool checkBoxes, bool multiSelect)
    {
      InitializeComponent();
      myItems.CheckBoxes = checkBoxes;
      myItems.MultiSelect = multiSelect;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ListViewForm));
      this.myListLbl = new System.Windows.Forms.Label();
      this.myItems = new CheckedListView();
      this.myTopSplitter = new System.Windows.Forms.Splitter();
      this.SuspendLayout();
      // 
      // myListLbl
      // 
      this.myListLbl.AutoSize = true;
      this.myListLbl.Location = new System.Drawing.Point(0, 8);
      this.myListLbl.Name = "myListLbl";
      this.myListLbl.Size = new System.Drawing.Size(35, 16);
      this.myListLbl.TabIndex = 1;
      this.myListLbl.Text = "label1";
      // 
      // myItems
      // 
      this.myItems.Dock = System.Windows.Forms.DockStyle.Fill;
      this.myItems.FullRowSelect = true;
      this.myItems.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.myItems.HideSelection = false;
      this.myItems.Location = new System.Drawing.Point(0, 0);
      this.myItems.Name = "myItems";
      this.myItems.Size = new System.Drawing.Size(292, 266);
      this.myItems.TabIndex = 0;
      this.myItems.View = System.Windows.Forms.View.Details;
      this.myItems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.myItems_KeyDown);
      // 
      // myTopSplitter
      // 
      this.myTopSplitter.Cursor = System.Windows.Forms.Cursors.Default;
      this.myTopSplitter.Dock = System.Windows.Forms.DockStyle.Top;
      this.myTopSplitter.Location = new System.Drawing.Point(0, 0);
      this.myTopSplitter.Name = "myTopSplitter";
      this.myTopSplitter.Size = new System.Drawing.Size(292, 24);
      this.myTopSplitter.TabIndex = 4;
      this.myTopSplitter.TabStop = false;
      // 
      // ListViewForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Controls.Add(this.myTopSplitter);
      this.Controls.Add(this.myListLbl);
      this.Controls.Add(this.myItems);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "ListViewForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "ListViewForm";
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Enter always sets OK. Escape sets Cancel only when there is no search label or it is hidden;
    /// otherwise the key goes to base handling.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Enter)
      {
        DialogResult = DialogResult.OK;
        return;
      }
      if (mySearchLbl == null || !mySearchLbl.Visible)
        if (e.KeyCode == Keys.Escape)
        {
          DialogResult = DialogResult.Cancel;
          return;
        }
      base.OnKeyDown (e);
    }

    /// <summary>
    /// Each Image is cached with the index it got when first added. For example, the first new
    /// image added to an empty list gets 0, and passing it again returns 0 without adding.
    /// </summary>
    protected int GetImageIndex(Image image)
    {
      if (myImages.ContainsKey(image))
        return (int) myImages[image];
      int index = myItems.SmallImageList.Images.Count;
      myItems.SmallImageList.Images.Add(image);
      myImages[image] = index;
      return index;
    }

    /// <summary>
    /// Handled is set after forwarding so the list does not process Enter or Escape itself.
    /// </summary>
    private void myItems_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.Enter: case Keys.Escape:
            this.OnKeyDown(e);
            e.Handled = true;
            break;
      }
    }

    /// <summary>
    /// The element is the item's Tag; an out-of-range index throws from the Items indexer.
    /// </summary>
    public object ElementByIndex(int index)
    {
      return myItems.Items[index].Tag;
    }

    public int VisibleSize
    {
      get
      {
        if (myItems.Items.Count == 0)
          return 0;
        // Integer division of the client height by the first item's row height. For example, 266 /
        // 17 gives 15.
        return myItems.ClientSize.Height/myItems.Items[0].Bounds.Height;
      }
    }

    public virtual void RefreshView()
    {
    }

    /// <summary>
    /// Out-of-range indices are ignored. Focus moves only if the list already has it, and
    /// EnsureVisible scrolls the item into view.
    /// </summary>
    protected void SelectItem(int at)
    {
      if (at < 0 || at >= myItems.Items.Count)
        return;
      myItems.Items[at].Selected = true;
      if (myItems.Focused)
        myItems.Items[at].Focused = true;
      myItems.Items[at].EnsureVisible();
    }

    public int SelectedIndex
    {
      get
      {
        // With nothing selected this returns 0, the same as when the first item is selected.
        if (myItems.SelectedIndices.Count > 0)
          return myItems.SelectedIndices[0];
        return 0;
      }
      set
      {
        // Only the first selected item is deselected before the new one is selected.
        if (myItems.SelectedItems.Count > 0)
          myItems.SelectedItems[0].Selected = false;
        SelectItem(value);
      }
    }

    public int ItemCount
    {
      get
      {
        return myItems.Items.Count;
      }
    }
  }
}
