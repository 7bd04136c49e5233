/*
 * A DataGrid text column that stops editing and greys out the rows an optional settings provider
 * reports as disabled, and records whether a cell edit is open. Edit checks the row first and only
 * then raises the editing flag; Commit and Abort lower it, and NameSuggestionDataGrid reads it
 * through IsEditing. The two shorter Paint overloads pass white and black defaults into the
 * seven-argument Paint. That overload chooses selection colours for the grid's current row,
 * inactive-caption colours for disabled rows, and the caller's brushes otherwise.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace MelbeTra.DataGridStyles
{
  public class DataGridTextEntryColumn  : DataGridTextBoxColumn
  {
    /// <summary>
    /// ReadOnly is cleared so every cell can be edited; disabled rows are refused in Edit, not
    /// through ReadOnly.
    /// </summary>
    public DataGridTextEntryColumn(string headerText, string mappingName, int width)
    {
      HeaderText = headerText;
      this.MappingName = mappingName;
      Width = width;
      ReadOnly = false;
    }

    /// <summary>
    /// True from a successful Edit until the next Commit or Abort; a refused Edit leaves it false.
    /// </summary>
    bool myIsEditing = false;
    bool mySelectCell = false;
    int myIndex;
    
    /// <summary>
    /// While this is null, IsRowEnabled treats every row as enabled.
    /// </summary>
    ISettingsProvider mySettingsProvider = null;

    public ISettingsProvider SettingsProvider
    {
      get { return mySettingsProvider; }
      set { mySettingsProvider = value; }
    }

    public bool IsEditing
    {
      get { return myIsEditing; }
    }

    public bool SelectCell
    {
        get { return mySelectCell; }
        set { mySelectCell = value; }
    }

    public int Index
    {
      get { return myIndex; }
      set { myIndex = value; }
    }

    protected override void Edit(CurrencyManager source,
        int rowNum,
        Rectangle bounds,
        bool readOnly,
        string instantText,
        bool cellIsVisible)
    {
      // Returning before base.Edit means no editor opens on a disabled row and IsEditing stays
      // false.
      if (!IsRowEnabled(rowNum))
        return;
      
      myIsEditing = true;
      base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);
    }

    protected override void Abort(int rowNum)
    {
        myIsEditing = false;
        base.Abort(rowNum);
    }
        
    protected override bool Commit(CurrencyManager dataSource, int rowNum)
    {
      myIsEditing = false;
      return base.Commit(dataSource, rowNum);
    }

    protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum)
    {
      Paint(g, bounds, source, rowNum, false);
    }

    protected override void Paint(Graphics g,
        Rectangle bounds,
        CurrencyManager source,
        int rowNum,
        bool alignToRight)
    {
      Paint(g, bounds, source, rowNum, Brushes.White, Brushes.Black, alignToRight);
    }

    protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum,
                                  Brush backBrush, Brush foreBrush, bool alignToRight)
    {
      bool enabled = IsRowEnabled(rowNum);

      // The current row is checked first, so a disabled current row gets InactiveCaption colours
      // instead of selection colours. For example, with row 3 current and disabled, it is painted
      // InactiveCaption on InactiveCaptionText.
      if (DataGridTableStyle.DataGrid.CurrentRowIndex == rowNum)
      {
        // These brushes are created for each paint call and disposed by the using blocks once
        // base.Paint returns.
        using (Brush myBackBrush = new SolidBrush(enabled ? DataGridTableStyle.SelectionBackColor : SystemColors.InactiveCaption))
        {
          using (Brush myForeBrush = new SolidBrush(enabled ? DataGridTableStyle.SelectionForeColor : SystemColors.InactiveCaptionText))
          {
            base.Paint(g, bounds, source, rowNum, myBackBrush, myForeBrush, alignToRight);
          }
        }
      }
      else
      {
        if (!enabled)
        {
          using (Brush myBackBrush = new SolidBrush(SystemColors.InactiveCaption))
          {
            using (Brush myForeBrush = new SolidBrush(SystemColors.InactiveCaptionText))
            {
              base.Paint(g, bounds, source, rowNum, myBackBrush, myForeBrush, alignToRight);
            }
          }
        }
        else
          base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
      }
    }

    /// <summary>
    /// Asks the provider about the row index as the grid passes it; a null provider means enabled.
    /// </summary>
    private bool IsRowEnabled(int rowNum)
    {
      if (mySettingsProvider == null)
        return true;
      return mySettingsProvider.IsEnabled(rowNum);
    }
  }
}
