/*
 * A DataGrid column style that edits a cell through one drop-down list hosted on the grid and
 * paints cells as plain text. Edit loads the row value into the combo, refreshes its choices per
 * row from ChoiceProvider when one is set, places it over the cell and marks an edit as active.
 * Commit hides the combo and writes the selection back to the row, storing NullText as DBNull,
 * while Abort restores the text saved at edit start. SetDataGridInColumn moves the combo into the
 * grid the column belongs to. The Paint overloads draw the current row in the table style's
 * selection colours.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UI.SourceGrid
{
  public class DataGridComboBoxColumn: DataGridColumnStyle
  {
    /// <summary>
    /// Insets of the editor within the cell, also added into the reported heights and widths; both
    /// are zero here.
    /// </summary>
    private int myXMargin = 0;
    private int myYMargin = 0;

    private ComboBox myCombo;
    
    /// <summary>
    /// Set at the end of Edit and cleared by EndEdit; Commit without an active edit only hides the
    /// combo.
    /// </summary>
    private bool myIsInEdit;

    /// <summary>
    /// Text captured during Edit and put back by RollBack on Abort or a failed Commit.
    /// </summary>
    private string myOldValue = string.Empty;

    private IChoiceProvider myChoiceProvider;


    public IChoiceProvider ChoiceProvider
    {
      get
      {
        return myChoiceProvider;
      }
      set
      {
        myChoiceProvider = value;
      }
    }

    /// <summary>
    /// DropDownList limits choices to the listed values; the combo starts hidden and joins a grid's
    /// controls only in SetDataGridInColumn.
    /// </summary>
    public DataGridComboBoxColumn (string headerText, string mappingName, string [] values, int width)
    {
      HeaderText = headerText;
      MappingName = mappingName;
      Width = width;
      myCombo = new ComboBox();
      myCombo.Visible = false;
      myCombo.DataSource = values;

      myCombo.DropDownStyle = ComboBoxStyle.DropDownList;
    }

    
    /// <summary>
    /// Restores the saved text, hides the editor (returning focus to the grid if the combo had it),
    /// then clears the edit flag and repaints.
    /// </summary>
    protected override void Abort (int RowNum)
    {
      RollBack();
      HideComboBox();
      EndEdit();
    }

    /// <summary>
    /// The combo is hidden before writing, so it disappears whether or not the write succeeds. If
    /// SetColumnValueAtRow throws, the text is rolled back and false is returned, without calling
    /// EndEdit.
    /// </summary>
    protected override bool Commit (CurrencyManager DataSource, int RowNum)
    {
      HideComboBox();
      if (!myIsInEdit)
        return true;

      try
      {
        object newVal = myCombo.SelectedValue;
        if (NullText.Equals(newVal))
        {
          newVal = Convert.DBNull;
        }

        SetColumnValueAtRow (DataSource, RowNum, newVal);
      }

      catch
      {
        RollBack();
        return false;
      }

      EndEdit();
      return true;
    }

    protected override void ConcedeFocus()
    {
      myCombo.Visible = false;
    }

    protected override void Edit (
      CurrencyManager Source, 
      int Rownum, 
      Rectangle Bounds, 
      bool ReadOnly, 
      string InstantText, 
      bool CellIsVisible)
    {
      myCombo.Text = string.Empty;
      // r keeps the unadjusted cell rectangle for the hidden case and for invalidation; Bounds is
      // a value parameter, so the margin adjustments change only the local copy.
      Rectangle r = Bounds;
      myOldValue = myCombo.Text;

      if (CellIsVisible)
      {
        Bounds.Offset (myXMargin, myYMargin);
        Bounds.Width -= myXMargin*2;
        Bounds.Height -= myYMargin;

        myCombo.Bounds = Bounds;
        myCombo.Visible = true;
      }
      else
      {
        myCombo.Bounds = r;
        myCombo.Visible = false;
      }

      // Per-row choices replace the list given to the constructor; without a provider the
      // constructor's values stay in use.
      if (myChoiceProvider != null)
      {
        myCombo.DataSource = myChoiceProvider.GetChoices(Rownum);
      }
      
      myCombo.Text = GetText (GetColumnValueAtRow(Source, Rownum));
      
      if (InstantText != null)
        myCombo.SelectedValue = InstantText;

      // The combo follows the grid's right-to-left setting. Without typed text the whole text is
      // selected, and with it the caret moves to the end.
      myCombo.RightToLeft = DataGridTableStyle.DataGrid.RightToLeft;
      // if there is a instantText, the text in the combobox 
      // will be replaced with instantText
      if (InstantText == null)
        myCombo.SelectAll();
      else
      {
        int ls = myCombo.Text.Length;
        myCombo.Select (ls, 0);
      }
      
      // Only a visible editor needs the cell area repainted.
      if (myCombo.Visible)
        DataGridTableStyle.DataGrid.Invalidate (r);

      myIsInEdit = true;
    }

    protected override int GetMinimumHeight()
    {
      return (myCombo.PreferredHeight + myYMargin);
    }

    protected override int GetPreferredHeight (
      Graphics g, 
      object Value)
    {
      return GetMinimumHeight();
    }
    
    /// <summary>
    /// Width is the measured text plus both margins and one pixel for a solid grid line, and
    /// Size.Ceiling rounds the fractional measure up; for example, text measuring 40.3 x 13.2 gives
    /// 41 + 0 + 1 = 42 by 14.
    /// </summary>
    protected override Size GetPreferredSize (
      Graphics g, 
      object Value)
    {
      Size extent = Size.Ceiling (g.MeasureString (GetText(Value), DataGridTableStyle.DataGrid.Font));
      extent.Width += myXMargin*2 + DataGridTableGridLineWidth;
      extent.Height += myYMargin;
      return extent;
    }

    protected override void Paint (
      Graphics g, 
      Rectangle Bounds, 
      CurrencyManager Source, 
      int RowNum)
    {
      Paint (g, Bounds, Source, RowNum, false);
    }

    protected override void Paint (
      Graphics g, 
      Rectangle Bounds, 
      CurrencyManager Source,
      int RowNum, 
      bool AlignToRight)
    {
      string rs = GetText (GetColumnValueAtRow (Source, RowNum));

      PaintText (g, Bounds, rs, AlignToRight, RowNum);
    }

    protected override void Paint (
      Graphics g,
      Rectangle Bounds, 
      CurrencyManager Source,
      int RowNum, 
      Brush BackBrush,
      Brush ForeBrush,
      bool AlignToRight)
    {
       string rs = GetText (GetColumnValueAtRow (Source, RowNum));
       // The grid's current row uses the selection colours; those temporary brushes are disposed
       // right after painting, while the caller's brushes are not.
       if (DataGridTableStyle.DataGrid.CurrentRowIndex == RowNum)
       {
         using (Brush selBack = new SolidBrush (DataGridTableStyle.SelectionBackColor),
                selFore = new SolidBrush (DataGridTableStyle.SelectionForeColor))
           PaintText (g, Bounds, rs, selBack, selFore, AlignToRight);
         return;
       }
       
       PaintText (g, Bounds, rs, BackBrush, ForeBrush, AlignToRight);
    }
    
    /// <summary>
    /// Keeps the single combo inside the grid this column belongs to: it is removed from a
    /// different previous parent and added to the new grid so it can be shown over that grid's
    /// cells.
    /// </summary>
    protected override void SetDataGridInColumn(DataGrid Value)
    {
      base.SetDataGridInColumn(Value);
      if (myCombo.Parent !=  Value && myCombo.Parent != null)
        myCombo.Parent.Controls.Remove (myCombo);
      
      if (Value != null)
        Value.Controls.Add(myCombo);
    }

    /// <summary>
    /// Refreshes the editor text from the row value, and typed InstantText replaces it when given.
    /// </summary>
    protected override void UpdateUI (
      CurrencyManager Source, 
      int RowNum, 
      string InstantText)
    {
      myCombo.Text = GetText (GetColumnValueAtRow (Source, RowNum));
      if (InstantText != null)
        myCombo.Text = InstantText;
    }
    
    /// <summary>
    /// One extra pixel of width for solid grid lines, none otherwise.
    /// </summary>
    private int DataGridTableGridLineWidth
    {
      get 
      {
        if (DataGridTableStyle.GridLineStyle == DataGridLineStyle.Solid)
          return 1;
        else
          return 0;
      }
    }
    
    public void EndEdit()
    {
      myIsInEdit = false;
      Invalidate();
    }
    
    /// <summary>
    /// DBNull shows as NullText, null as an empty string, and anything else through ToString.
    /// </summary>
    private string GetText (object Value)
    {
      if (Value == System.DBNull.Value)
        return NullText;
      else if (Value != null)
        return Value.ToString();
      else
        return string.Empty;
    }

    /// <summary>
    /// Focus moves back to the grid before hiding, so it is not left on a hidden control.
    /// </summary>
    private void HideComboBox()
    {
      if (myCombo.Focused)
        DataGridTableStyle.DataGrid.Focus();
      
      myCombo.Visible = false;
    }

    private void RollBack()
    {
      myCombo.Text = myOldValue;
    }

    /// <summary>
    /// Uses selection colours for the grid's current row and the table's normal colours otherwise,
    /// disposing the brushes it creates after drawing.
    /// </summary>
    private void PaintText (
      Graphics g, 
      Rectangle Bounds, 
      string Text, 
      bool AlignToRight,
      int rowNum)
    {
      Brush BackBrush, ForeBrush;
      if (DataGridTableStyle.DataGrid.CurrentRowIndex == rowNum)
      {
        BackBrush = new
          SolidBrush(DataGridTableStyle.SelectionBackColor);
        ForeBrush = new
          SolidBrush(DataGridTableStyle.SelectionForeColor);
        PaintText(g, Bounds, Text, BackBrush, ForeBrush, AlignToRight);
        BackBrush.Dispose();
        ForeBrush.Dispose();
        return;
      }
      BackBrush = new SolidBrush(DataGridTableStyle.BackColor);
      ForeBrush = new SolidBrush(DataGridTableStyle.ForeColor);
      PaintText(g, Bounds, Text, BackBrush, ForeBrush, AlignToRight);
      BackBrush.Dispose();
      ForeBrush.Dispose();
    }

    /// <summary>
    /// Fills the whole cell with the background, then draws the text without wrapping inside float
    /// bounds taken from the cell, aligned according to the column's Alignment.
    /// </summary>
    private void PaintText (
      Graphics g, 
      Rectangle TextBounds, 
      string Text, 
      Brush BackBrush, 
      Brush ForeBrush, 
      bool AlignToRight)
    {
      
      Rectangle rect = TextBounds;
      RectangleF bounds = rect;

      StringFormat format = new StringFormat();
      if (AlignToRight)
        format.FormatFlags = StringFormatFlags.DirectionRightToLeft;
      
      switch (Alignment)
      {
        case HorizontalAlignment.Left:
          format.Alignment = StringAlignment.Near;
          break;
        case HorizontalAlignment.Right:
          format.Alignment = StringAlignment.Far;
          break;
        case HorizontalAlignment.Center:
          format.Alignment = StringAlignment.Center;
          break;
      }

      // NoWrap is OR-ed in so a right-to-left flag set above is kept.
      format.FormatFlags = format.FormatFlags | StringFormatFlags.NoWrap;
      g.FillRectangle (BackBrush, rect);
      rect.Offset(0, myYMargin);
      rect.Height -= myYMargin;

      g.DrawString (Text, DataGridTableStyle.DataGrid.Font, ForeBrush, bounds, format);
      format.Dispose();
    }
  }//class
}//NS
