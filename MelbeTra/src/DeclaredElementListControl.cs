/*
 * A user control that shows an array of declared elements as a checked list and reports which of
 * them are checked. Each row has an icon and a formatted name. Assigning DeclaredElements rebuilds
 * the rows and the image list from scratch, and each row's Tag keeps its element so
 * SelectedElements can read it back. SelectAll and UnselectAll set the check state of every row,
 * which changes what SelectedElements returns.
 */
#region Using directives

using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Psi = JetBrains.MelbeTra.Psi;
using Shell = JetBrains.MelbeTra.Shell.Shell;
using Logger = JetBrains.MelbeTra.Util.Logger;

#endregion

namespace MelbeTra {
  public class DeclaredElementListControl : UserControl {

    #region ui

    private CheckedListView myView;
    #endregion ui
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private Psi.IDeclaredElement[] myDeclaredElements = null;
    private Hashtable myImages = new Hashtable();

    public DeclaredElementListControl() {
      InitializeComponent();
      // This runs after InitializeComponent because myView only exists once that has run; the
      // checkboxes hold the state that SelectedElements reads.
      myView.CheckBoxes = true;
      myView.MultiSelect = true;
    }

    public Psi.IDeclaredElement[] DeclaredElements {
      [System.Diagnostics.DebuggerStepThrough]
      get {
        return myDeclaredElements;
      }
      [System.Diagnostics.DebuggerStepThrough]
      set {
        myDeclaredElements = value;
        myView.Items.Clear();
        myView.SmallImageList.Images.Clear();
        // The value must be non-null, because the rows and images are already cleared before this
        // loop reads it.
        foreach (Psi.IDeclaredElement element in value) {
          System.Drawing.Image icon = Shell.Instance.ModelIconsManager.GetImage(element, true);
          Logger.Assert(icon != null, "image != null");
          string name = Psi.DeclaredElementPresenter.NAME_PRESENTER.Format(element);
          int index = -1;
          if (myImages.ContainsKey(icon)) {
            index = (int) myImages[icon];
          } else {
            // A new icon goes at the end of the image list, so its index equals the count before
            // adding; for example, the first icon added after the clear gets index 0.
            index = myView.SmallImageList.Images.Count;
            myView.SmallImageList.Images.Add(icon);
          }
          ListViewItem item = myView.Items.Add(name, index);
          // The Tag links the row back to its element for SelectedElements.
          item.Tag = element;
        }
        // Stretches the single column to the view's inner width so that it spans the whole list.
        myView.Columns[0].Width = myView.ClientRectangle.Width;
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      myView = new MelbeTra.CheckedListView();
      SuspendLayout();
      // 
      // myView
      // 
      myView.Dock = System.Windows.Forms.DockStyle.Fill;
      myView.Location = new System.Drawing.Point(0, 0);
      myView.Name = "myView";
      myView.Size = new System.Drawing.Size(360, 296);
      myView.TabIndex = 0;
      // 
      // DeclaredElementListControl
      // 
      this.Controls.Add(myView);
      this.Name = "DeclaredElementListControl";
      this.Size = new System.Drawing.Size(360, 296);
      ResumeLayout(false);
    }
    #endregion

    public Psi.IDeclaredElement[] SelectedElements {
      get {
        ListView.ListViewItemCollection items = myView.Items;
        ArrayList result = new ArrayList();
        for (int i = 0; i < items.Count; i++) {
          ListViewItem item = items[i];
          // Only checked rows count, not highlighted ones. The result keeps list order, and if no
          // rows are checked it is an empty array.
          if (item.Checked) {
            result.Add((Psi.IDeclaredElement) item.Tag);
          }
        }
        return (Psi.IDeclaredElement[]) result.ToArray(typeof(Psi.IDeclaredElement));
      }
    }

    public void SelectAll() {
      ListView.ListViewItemCollection items = myView.Items;
      for (int i = 0; i < items.Count; i++) {
        items[i].Checked = true;
      }
    }
    
    public void UnselectAll() {
      ListView.ListViewItemCollection items = myView.Items;
      for (int i = 0; i < items.Count; i++) {
        items[i].Checked = false;
      }
    }
  }
}
