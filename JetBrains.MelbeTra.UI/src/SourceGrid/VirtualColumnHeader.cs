/*
 * Supplies fixed column header text for a virtual SourceGrid2 grid, taking each column's header
 * from the array given to the constructor by column index, and reports every column as unsorted.
 */
using SourceGrid2;
using SourceGrid2.Cells.Virtual;

namespace JetBrains.MelbeTra.UI.SourceGrid
{
	public class VirtualColumnHeader : ColumnHeader
	{
    private string[] myHeaders;

    public string[] Headers {get {return myHeaders;}}

		public VirtualColumnHeader(string[] headers):base()
		{
      myHeaders = headers;
		}

		public override object GetValue(Position p_Position)
		{
      // A column index at or beyond the array length throws IndexOutOfRangeException. The array
      // reference is kept as passed, so later changes by the caller show up here.
      return myHeaders[p_Position.Column];
		}

		public override void SetValue(Position p_Position, object p_Value)
		{

		}

    public override SortStatus GetSortStatus(Position p_Position)
    {
      return new SortStatus(GridSortMode.None, false, null);
    }
    public override void SetSortMode(Position p_Position, GridSortMode p_Mode)
    {      
    }
	}
}
