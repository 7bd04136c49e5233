/*
 * Shows the known macros in a two-column list view of name and hotkey. The list is filled from
 * MacrosManager.ListManager when the control is built, then kept in step through the manager's
 * shortcut, removal and creation events. The selected row drives most behaviour: context-menu
 * entries are enabled only while a row is selected, Run and Open pass the selected row's name to
 * subscribers, and the shortcut and removal handlers edit that row. Inline renaming captures the
 * old name before the edit and forwards the old and new names to MacrosManager.ChangeMacrosName.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using JetBrains.MelbeTra.Util;
using JetBrains.MacrosEditor.CodeStructure;

namespace JetBrains.MacrosEditor
{
  /// <summary>
  /// Summary description for MacrosListControl.
  /// </summary>
  public class MacrosListControl : Control
  {
    private ListView myMacrosList;
    private MenuItem myRunItem;
    private MenuItem myOpenItem;
    private MenuItem myRemoveItem;
    private MenuItem myAssignItem;
    private MenuItem myResignItem;

    private ContextMenu myContext;
    /// <summary>
    /// Text of the row being renamed, captured in BeforeLabelEdit so AfterLabelEdit can pass both
    /// names; it stays null until the first edit starts.
    /// </summary>
    private string myOldLabel = null;

    /// <summary>
    /// Raised by Run with the selected row's name; it is not raised when nothing is selected.
    /// </summary>
    public event RunMacrosHandler RunMacrosRequest;
    public event OpenMacrosHandler OpenMacrosRequest;
    /// <summary>
    /// Raised on item activation with the text of the first selected row.
    /// </summary>
    public event SelectedMacrosChangedHandler SelectedMacrosChanged;

    public MacrosListControl()
    {
      // InitControls creates myMacrosList, so it must run before ItemActivate is hooked below; it
      // also fills the list from saved state.
      InitControls();

      MacrosManager.Instance.ShortcutAssigned  += new ShortcutAssignedHandler(HandleShortcutAssigned); 
      MacrosManager.Instance.ShortcutResigned  += new ShortcutResignedHandler(HandleShortcutResigned); 
      MacrosManager.Instance.MacrosRemoved     += new MacrosRemovedHandler(HandleMacrosRemoved); 
      MacrosManager.Instance.MacrosCreated     += new MacrosCreatedHandler(HandleMacrosCreated); 

      myMacrosList.ItemActivate += new EventHandler(HandleItemActivate); 
    }

    #region event handlers

    private void HandleItemActivate(object sender, EventArgs e) 
    {
      if (myMacrosList.SelectedItems.Count > 0) 
      {
        string selectedMacrosName = myMacrosList.SelectedItems[0].Text; 
        if (SelectedMacrosChanged != null) 
        {
          SelectedMacrosChanged(selectedMacrosName); 
        }    
      }
    }

    /// <summary>
    /// Renames the first row whose text equals oldName to the current macros' name. For example,
    /// renaming "Foo" to "Bar" turns row "Foo" into "Bar"; if no row matches, nothing changes.
    /// </summary>
    private void HandleMacrosPropertiesChanged(string oldName, string oldDescription) 
    {
      foreach(ListViewItem item in myMacrosList.Items) 
      {
        if (item.Text == oldName) 
        {
          item.Text = MacrosManager.Instance.Macros.Name; 
          break; 
        }
      }
    }
    #endregion

    #region Action handlers

    public void Run() 
    {
      if ( (myMacrosList.SelectedItems.Count > 0) && (RunMacrosRequest != null) )  
      {
        RunMacrosRequest(myMacrosList.SelectedItems[0].Text); 
      } 
    }

    public void Open()
    {
      if ( (myMacrosList.SelectedItems.Count > 0) && (OpenMacrosRequest != null) ) 
      {
        OpenMacrosRequest(myMacrosList.SelectedItems[0].Text); 
      }
    }
    #endregion

    #region public methods
    /// <param name="select">obsolete</param>
    public void AddMacros(bool select, string name) 
    {
      // The select flag is ignored; the row is appended without being selected.
      AddMacros(name); 
    }

    /// <summary>
    /// Appends a row with the given name and an empty hotkey cell, and returns that row to the
    /// caller.
    /// </summary>
    public ListViewItem AddMacros(string name)
    {
      ListViewItem newItem = new ListViewItem(new string[]{name, ""}); 
      myMacrosList.Items.Add(newItem); 

      return newItem;
    }

    /// <summary>
    /// Same as AddMacros(name), but the name comes from MacrosManager's current macros and the row
    /// is not returned.
    /// </summary>
    public void AddNewMacros() 
    {
      string name = MacrosManager.Instance.Macros.Name; 
      ListViewItem newItem = new ListViewItem(new string[]{name, ""});
      myMacrosList.Items.Add(newItem); 
    }

    public void HandleMacrosRemoved() 
    {
      // Needs a selection: SelectedItems[0] throws when the selection is empty.
      myMacrosList.Items.Remove(myMacrosList.SelectedItems[0]); 
    }

    /// <summary>
    /// Writes the shortcut into the Hotkey column (sub-item 1) of the selected row; the assertion
    /// flags a missing selection, which the indexer below needs.
    /// </summary>
    private void HandleShortcutAssigned(string shortcut) 
    {
      Logger.Assert(myMacrosList.SelectedItems.Count > 0, "No item is selected"); 
      myMacrosList.SelectedItems[0].SubItems[1].Text = shortcut; 
    }

    public void HandleShortcutResigned() 
    {
      Logger.Assert(myMacrosList.SelectedItems.Count > 0, "No item is selected"); 
      // Empties the Hotkey cell of the selected row, with the same selection requirement.
      myMacrosList.SelectedItems[0].SubItems[1].Text = ""; 
    }

    public bool ItemIsSelected() 
    {
      return myMacrosList.SelectedItems.Count > 0; 
    }
    #endregion

    /// <summary>
    /// Builds a single-select, full-row details list with editable labels and Name (100 px) and
    /// Hotkey (80 px) columns. It then builds the context menu, sizes the list and fills it from
    /// saved state.
    /// </summary>
    private void InitControls() 
    {
      myMacrosList = new ListView();
      myMacrosList.MouseDown += new MouseEventHandler(myList_MouseDown); 
      myMacrosList.KeyDown += new KeyEventHandler(myList_KeyDown); 
      myMacrosList.FullRowSelect = true;
      myMacrosList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
      myMacrosList.View = View.Details;
      // Single selection lets every handler treat SelectedItems[0] as the one macros being acted
      // on.
      myMacrosList.MultiSelect = false;
      myMacrosList.SelectedIndexChanged += new EventHandler(myMacrosList_SelectedIndexChanged);

      myMacrosList.LabelEdit = true; 
      myMacrosList.BeforeLabelEdit += new LabelEditEventHandler(myMacrosList_BeforeLabelEdit);
      myMacrosList.AfterLabelEdit += new LabelEditEventHandler(myMacrosList_AfterLabelEdit);

      ColumnHeader NameHeader = new ColumnHeader();
      NameHeader.Text = "Name";
      NameHeader.TextAlign = HorizontalAlignment.Left;
      NameHeader.Width = 100;

      ColumnHeader HotkeyHeader = new ColumnHeader();
      HotkeyHeader.Text = "Hotkey";
      HotkeyHeader.TextAlign = HorizontalAlignment.Left;
      HotkeyHeader.Width = 80;

      // Column order must match rows built as {name, hotkey}, because the shortcut handlers write
      // to SubItems[1].
      myMacrosList.Columns.AddRange(new ColumnHeader[]{NameHeader, HotkeyHeader});
      Controls.Add(myMacrosList);

      myRunItem = new MenuItem("Run");
      myRunItem.Click += new EventHandler(myRunItem_Click);
      myOpenItem = new MenuItem("Open");
      myOpenItem.Click += new EventHandler(myOpenItem_Click);
      myRemoveItem = new MenuItem("Remove");
      myRemoveItem.Click += new EventHandler(myRemoveItem_Click);
      myAssignItem = new MenuItem("Assign hotkey...");
      myAssignItem.Click += new EventHandler(myAssignItem_Click);
      myResignItem = new MenuItem("Remove hotkey");
      myResignItem.Click += new EventHandler(myResignItem_Click);

      myContext = new ContextMenu(new MenuItem[]{myRunItem, myOpenItem, myRemoveItem, myAssignItem, myResignItem});

      myMacrosList.ContextMenu = myContext;
      // Refreshing on Popup makes the menu match the current selection even when no mouse or key
      // event preceded it.
      myContext.Popup += new EventHandler(myContext_Popup);
      // Sizes come from the control's size at this point; OnSizeChanged recomputes them later.
      SetSizes();
      RestoreState();
    }

    private void myMacrosList_AfterLabelEdit(object sender, LabelEditEventArgs e)
    {

      // e.Label is null when the user cancels the edit, and then nothing is forwarded.
      if(myOldLabel != null && e.Label != null)
      {
        MacrosManager.Instance.ChangeMacrosName(myOldLabel, e.Label); 
      }
    }

    private void myMacrosList_BeforeLabelEdit(object sender, LabelEditEventArgs e)
    {
      // e.Item is the index of the row about to be edited.
      myOldLabel = myMacrosList.Items[e.Item].Text;
    }


    /// <summary>
    /// Adds one row per MacrosInfo in the manager's list, showing an empty cell when Hotkey is
    /// null.
    /// </summary>
    private void RestoreState()
    {
      foreach(MacrosInfo info in MacrosManager.Instance.ListManager) 
      {
        string hotkey = (info.Hotkey == null)?"":info.Hotkey; 
        myMacrosList.Items.Add(new ListViewItem(new string[]{info.Name, hotkey})); 
      }
    }
    private void myOpenItem_Click(object sender, EventArgs e)
    {
      // The menu's Open goes straight to the editor rather than raising OpenMacrosRequest as
      // Open() does.
      MacrosManager.Instance.Editor.Open();
    }

    private void myRunItem_Click(object sender, EventArgs e)
    {
      Run(); 
    }

    private void SetSizes()
    {
      // Keeps a 2 px margin on the left and top: a 200x100 control gives the list bounds (2, 2,
      // 196, 94).
      myMacrosList.SetBounds(2, 2, Width - 4, Height - 6);
    }

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged (e);
      SetSizes(); 
    }

    private void myList_MouseDown(object sender, MouseEventArgs e)
    {
      UpdateState();
    }

    private void myList_KeyDown(object sender, KeyEventArgs e)
    {
      UpdateState(); 
    }

    private void myContext_Popup(object sender, EventArgs e)
    {
      UpdateState();
    }

    /// <summary>
    /// Enables or disables Assign, Remove hotkey, Remove and Run together, depending on whether a
    /// row is selected; Open is left unchanged.
    /// </summary>
    private void UpdateState()
    {
      if (myMacrosList.SelectedItems.Count > 0) 
      {
        myAssignItem.Enabled = true; 
        myResignItem.Enabled = true; 
        myRemoveItem.Enabled = true; 
        myRunItem.Enabled = true; 
      }
      else 
      {
        myAssignItem.Enabled = false; 
        myResignItem.Enabled = false; 
        myRemoveItem.Enabled = false; 
        myRunItem.Enabled = false; 
      }
    }

    private void myRemoveItem_Click(object sender, EventArgs e)
    {
      MacrosManager.Instance.Remove(); 
    }

    private void myAssignItem_Click(object sender, EventArgs e)
    {
      MacrosManager.Instance.Assign(); 
    }


    private void myResignItem_Click(object sender, EventArgs e)
    {
      MacrosManager.Instance.Resign(); 
    }

    private void myMacrosList_SelectedIndexChanged(object sender, EventArgs e)
    {
      UpdateState(); 
    }

    #region Properties

    public bool IsFocused 
    {
      get 
      {
        // True when the inner list view has focus, not this container.
        return myMacrosList.Focused; 
      }
    }
    #endregion

    /// <summary>
    /// Subscribes to the newly created macros' property changes so its renames show in the list.
    /// </summary>
    private void HandleMacrosCreated() 
    {
      MacrosManager.Instance.Macros.MacrosPropertiesChanged += new MacrosPropertiesChangedHandler(HandleMacrosPropertiesChanged); 
    }
  }
}
