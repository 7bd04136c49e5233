/*
 * A boolean DataGrid column that is editable, has no null state, and paints the grid's current row
 * with the table style's selection background. The two shorter Paint overloads funnel into the
 * brush-taking one, defaulting to a white background and black foreground, so the current-row
 * highlight applies on every painting path.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UI.SourceGrid
{
  public class DataGridCheckBoxColumn: DataGridBoolColumn
  {
    public DataGridCheckBoxColumn (string headerText, string mappingName)
    {
      HeaderText  = headerText;
      MappingName = mappingName;
      ReadOnly    = false;
      AllowNull   = false;
    }

    protected override void Paint (
      Graphics g,
      Rectangle bounds,
      CurrencyManager source,
      int rowNum,
      Brush backBrush,
      Brush foreBrush,
      bool alignToRight)
    {
      if (DataGridTableStyle.DataGrid.CurrentRowIndex == rowNum)
      {
        // The temporary brush is disposed once the base class has painted; brushes supplied by the
        // caller are left to their owner.
        using (Brush b = new SolidBrush (DataGridTableStyle.SelectionBackColor))
        {
          base.Paint(g, bounds, source, rowNum, b, foreBrush, alignToRight);
        }
      }
      else
        base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
    }

    protected override void Paint (
      Graphics g, 
      Rectangle bounds, 
      CurrencyManager source,
      int rowNum)
    {
        Paint (g, bounds, source, rowNum, false);
    }

    protected override void Paint (
      Graphics g, 
      Rectangle bounds, 
      CurrencyManager source,
      int rowNum, 
      bool alignToRight)
    {
      Paint (g, bounds, source, rowNum, 
        System.Drawing.Brushes.White, System.Drawing.Brushes.Black, alignToRight);
    }

  }
}
