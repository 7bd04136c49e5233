/*
 * A DataGrid bound to a NameChange array whose first column holds booleans. Space flips every
 * selected row, and a click flips a column-0 cell, but only once the current cell has changed
 * since the last click toggle. Left and Right are treated as input keys, while Enter and Space are
 * not, so they go through ProcessDialogKey. The Space path expects TableStyles[0] to hold a
 * DataGridTextEntryColumn mapped to "NewName".
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MelbeTra.DataGridStyles
{
  public class NameSuggestionDataGrid : DataGrid
  {
    bool myIsAfterCellChange = false;

    public NameSuggestionDataGrid()
    {
      Click += new EventHandler(NameSuggestionDataGrid_Click);
    }

    /// <summary>
    /// Left and Right stay with the grid. Enter and Space return false, so they reach
    /// ProcessDialogKey.
    /// </summary>
    protected override bool IsInputKey(Keys keyData)
    {
      if (keyData == Keys.Left || keyData == Keys.Right)
        return true;
      if (keyData == Keys.Enter)
        return false;
      if (keyData == Keys.Space)
        return false;
      return base.IsInputKey(keyData);
    }

    /// <summary>
    /// The character code is cast to Keys, so ' ' (32) matches Keys.Space.
    /// </summary>
    protected override bool IsInputChar(char charCode)
    {
      KeysConverter converter = new KeysConverter();
      Keys key = (Keys) charCode;
      if (key == Keys.Left || key == Keys.Right)
        return true;
      if (key == Keys.Enter)
        return false;
      if (key == Keys.Space)
        return false;
      return base.IsInputChar(charCode);
    }

    int Rows
    {
      get
      {
        return ((NameChange[])DataSource).Length;
      }
    }

    /// <summary>
    /// Arms the click toggle. NameSuggestionDataGrid_Click clears it after flipping a value.
    /// </summary>
    protected override void OnCurrentCellChanged(EventArgs e)
    {
      myIsAfterCellChange = true;
      base.OnCurrentCellChanged(e);
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      // handle spacebar
      if (keyData == Keys.Space)
      {
        DataGridTableStyle style = TableStyles[0];
        DataGridTextEntryColumn column = (DataGridTextEntryColumn) style.GridColumnStyles["NewName"];
        CurrencyManager cm = (CurrencyManager) BindingContext[DataSource, DataMember];
        // While the NewName editor is open, Space goes to base processing instead of toggling
        // rows.
        if (!column.IsEditing && CurrentRowIndex >= 0)
        {
          for (int i = 0; i < cm.List.Count; i++)
          {
            if (IsSelected(i))
              this[i, 0] = !(bool) (this[i, 0]);
          }
          // Space is consumed even when no row is selected.
          return true;
        }
      }

      return base.ProcessDialogKey(keyData);
    }

    private void NameSuggestionDataGrid_Click(object sender, EventArgs e)
    {
      Point point = this.PointToClient(Control.MousePosition);
      HitTestInfo info = HitTest(point);
      if (!myIsAfterCellChange)
        return;

      // Rows beyond the bound array are ignored. The HitTest type check that follows drops headers
      // and empty space.
      if (info.Row >= Rows)
        return;

      if (info.Type != HitTestType.Cell)
        return;

      if (info.Column != 0)
        return;

      this[info.Row, info.Column] = !(bool) (this[info.Row, info.Column]);
      myIsAfterCellChange = false;
    }
  }
}
