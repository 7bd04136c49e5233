// Stand-in for the third-party grid control SourceGrid2: a virtual grid. The caller sizes it
// (Redim) and hands it the cell object of each position (GettingCell); the cell gives the value,
// its visual model draws it, its data model edits it, its behaviours answer mouse and keys.
// Only the members the add-in and its UI library call.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using SourceGrid2.BehaviorModels;
using SourceGrid2.Cells;

namespace SourceGrid2
{
	public class Position
	{
		private int myRow;
		private int myColumn;

		public Position(int row, int column)
		{
			myRow = row;
			myColumn = column;
		}

		public int Row { get { return myRow; } }
		public int Column { get { return myColumn; } }

		public override bool Equals(object obj)
		{
			Position other = obj as Position;
			return other != null && other.myRow == myRow && other.myColumn == myColumn;
		}

		public override int GetHashCode()
		{
			return myRow * 397 ^ myColumn;
		}
	}

	public class PositionEventArgs : EventArgs
	{
		private Position myPosition;
		private ICellVirtual myCell;

		public PositionEventArgs(Position position, ICellVirtual cell)
		{
			myPosition = position;
			myCell = cell;
		}

		public Position Position { get { return myPosition; } }

		public ICellVirtual Cell
		{
			get { return myCell; }
			set { myCell = value; }
		}
	}

	public delegate void PositionEventHandler(object sender, PositionEventArgs e);

	public class PositionCancelEventArgs : PositionEventArgs
	{
		private bool myCancel;

		public PositionCancelEventArgs(Position position, ICellVirtual cell) : base(position, cell) {}

		public bool Cancel
		{
			get { return myCancel; }
			set { myCancel = value; }
		}
	}

	public class PositionMouseEventArgs : PositionEventArgs
	{
		private MouseEventArgs myMouseEventArgs;

		public PositionMouseEventArgs(Position position, ICellVirtual cell, MouseEventArgs mouseEventArgs) : base(position, cell)
		{
			myMouseEventArgs = mouseEventArgs;
		}

		public MouseEventArgs MouseEventArgs { get { return myMouseEventArgs; } }
	}

	public class PositionKeyEventArgs : PositionEventArgs
	{
		private KeyEventArgs myKeyEventArgs;

		public PositionKeyEventArgs(Position position, ICellVirtual cell, KeyEventArgs keyEventArgs) : base(position, cell)
		{
			myKeyEventArgs = keyEventArgs;
		}

		public KeyEventArgs KeyEventArgs { get { return myKeyEventArgs; } }
	}

	public class PositionKeyPressEventArgs : PositionEventArgs
	{
		private KeyPressEventArgs myKeyPressEventArgs;

		public PositionKeyPressEventArgs(Position position, ICellVirtual cell, KeyPressEventArgs keyPressEventArgs) : base(position, cell)
		{
			myKeyPressEventArgs = keyPressEventArgs;
		}

		public KeyPressEventArgs KeyPressEventArgs { get { return myKeyPressEventArgs; } }
	}

	public class PositionContextMenuEventArgs : PositionEventArgs
	{
		private ArrayList myContextMenu = new ArrayList();

		public PositionContextMenuEventArgs(Position position, ICellVirtual cell) : base(position, cell) {}

		public ArrayList ContextMenu { get { return myContextMenu; } }
	}

	public class SelectionChangeEventArgs : EventArgs
	{
	}

	public delegate void SelectionChangeEventHandler(object sender, SelectionChangeEventArgs e);

	public class ValidatingCellEventArgs : EventArgs
	{
		private object myNewValue;
		private bool myCancel;

		public ValidatingCellEventArgs(object newValue)
		{
			myNewValue = newValue;
		}

		public object NewValue
		{
			get { return myNewValue; }
			set { myNewValue = value; }
		}

		public bool Cancel
		{
			get { return myCancel; }
			set { myCancel = value; }
		}
	}

	public delegate void ValidatingCellEventHandler(object sender, ValidatingCellEventArgs e);

	public enum GridSelectionMode
	{
		Cell,
		Row,
		Column
	}

	public enum GridSortMode
	{
		None,
		Ascending,
		Descending
	}

	public class SortStatus
	{
		private GridSortMode myMode;
		private bool myEnableSort;
		private IComparer myComparer;

		public SortStatus(GridSortMode mode, bool enableSort, IComparer comparer)
		{
			myMode = mode;
			myEnableSort = enableSort;
			myComparer = comparer;
		}

		public GridSortMode Mode { get { return myMode; } }
		public bool EnableSort { get { return myEnableSort; } }
		public IComparer Comparer { get { return myComparer; } }
	}

	public class CheckBoxStatus
	{
		private bool myEnableEdit;
		private bool myChecked;
		private string myCaption;

		public CheckBoxStatus(bool enableEdit, bool isChecked, string caption)
		{
			myEnableEdit = enableEdit;
			myChecked = isChecked;
			myCaption = caption;
		}

		public bool EnableEdit { get { return myEnableEdit; } }
		public bool Checked { get { return myChecked; } }
		public string Caption { get { return myCaption; } }
	}

	/// <summary>The border drawn round a cell; NoBorder draws none.</summary>
	public struct RectangleBorder
	{
		public static readonly RectangleBorder NoBorder = new RectangleBorder(0);
		private int myWidth;

		public RectangleBorder(int width)
		{
			myWidth = width;
		}

		public int Width { get { return myWidth; } }
	}

	/// <summary>Where a cell writes itself when the grid is exported to HTML.</summary>
	public interface IHTMLExport
	{
	}

	public class RowInfo
	{
		private int myIndex;
		private int myHeight;

		public RowInfo(int index, int height)
		{
			myIndex = index;
			myHeight = height;
		}

		public int Index { get { return myIndex; } }

		public int Height
		{
			get { return myHeight; }
			set { myHeight = value; }
		}
	}

	public class ColumnInfo
	{
		private int myIndex;
		private int myWidth;
		private GridVirtual myGrid;

		public ColumnInfo(GridVirtual grid, int index, int width)
		{
			myGrid = grid;
			myIndex = index;
			myWidth = width;
		}

		public int Index { get { return myIndex; } }

		public int Width
		{
			get { return myWidth; }
			set
			{
				myWidth = value;
				myGrid.Invalidate();
			}
		}
	}

	public class RowInfoCollection
	{
		private ArrayList myRows = new ArrayList();

		internal void Set(ArrayList rows) { myRows = rows; }
		public int Count { get { return myRows.Count; } }
		public RowInfo this[int index] { get { return (RowInfo) myRows[index]; } }
	}

	public class ColumnInfoCollection
	{
		private ArrayList myColumns = new ArrayList();

		internal void Set(ArrayList columns) { myColumns = columns; }
		public int Count { get { return myColumns.Count; } }
		public ColumnInfo this[int index] { get { return (ColumnInfo) myColumns[index]; } }
	}

	/// <summary>
	/// The selected cells: with SelectionMode Row a click selects its whole row, with Cell only the
	/// cell. Without multi-selection a new selection replaces the old.
	/// </summary>
	public class Selection
	{
		private GridVirtual myGrid;
		private ArrayList myPositions = new ArrayList();
		private bool myEnableMultiSelection = true;
		private GridSelectionMode mySelectionMode = GridSelectionMode.Cell;

		public event SelectionChangeEventHandler SelectionChange;

		public Selection(GridVirtual grid)
		{
			myGrid = grid;
		}

		public bool EnableMultiSelection
		{
			get { return myEnableMultiSelection; }
			set { myEnableMultiSelection = value; }
		}

		public GridSelectionMode SelectionMode
		{
			get { return mySelectionMode; }
			set { mySelectionMode = value; }
		}

		public bool Contains(Position position)
		{
			return myPositions.Contains(position);
		}

		/// <summary>The rows that hold a selected cell, in row order.</summary>
		public RowInfo[] SelectedRows
		{
			get
			{
				ArrayList rows = new ArrayList();
				for (int row = 0; row < myGrid.Rows.Count; row++)
					foreach (Position position in myPositions)
						if (position.Row == row)
						{
							rows.Add(myGrid.Rows[row]);
							break;
						}
				return (RowInfo[]) rows.ToArray(typeof (RowInfo));
			}
		}

		internal void Select(Position position, bool add)
		{
			if (!add || !myEnableMultiSelection)
				myPositions.Clear();
			if (position != null)
			{
				if (mySelectionMode == GridSelectionMode.Row)
					for (int column = 0; column < myGrid.ColumnsCount; column++)
						myPositions.Add(new Position(position.Row, column));
				else if (mySelectionMode == GridSelectionMode.Column)
					for (int row = 0; row < myGrid.RowsCount; row++)
						myPositions.Add(new Position(row, position.Column));
				else
					myPositions.Add(position);
			}
			if (SelectionChange != null)
				SelectionChange(this, new SelectionChangeEventArgs());
		}

		internal void Clear()
		{
			myPositions.Clear();
		}
	}

	/// <summary>
	/// The grid control. Rows at the top (FixedRows) are headers: they are not selected or edited.
	/// </summary>
	public class GridVirtual : Control
	{
		private const int DEFAULT_ROW_HEIGHT = 20;
		private const int DEFAULT_COLUMN_WIDTH = 80;

		private RowInfoCollection myRows = new RowInfoCollection();
		private ColumnInfoCollection myColumns = new ColumnInfoCollection();
		private Selection mySelection;
		private int myFixedRows;
		private bool myAutoStretchColumnsToFitWidth;
		private Position myFocusCellPosition;
		private Position myMousePosition;

		public event PositionEventHandler GettingCell;

		/// <summary>The edit open in the grid, if any.</summary>
		internal SourceGrid2.DataModels.DataModelBase.Edit ActiveEdit;

		public GridVirtual()
		{
			mySelection = new Selection(this);
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.Selectable, true);
		}

		public Selection Selection { get { return mySelection; } }
		public RowInfoCollection Rows { get { return myRows; } }
		public ColumnInfoCollection Columns { get { return myColumns; } }
		public int RowsCount { get { return myRows.Count; } }
		public int ColumnsCount { get { return myColumns.Count; } }

		public int FixedRows
		{
			get { return myFixedRows; }
			set { myFixedRows = value; }
		}

		public bool AutoStretchColumnsToFitWidth
		{
			get { return myAutoStretchColumnsToFitWidth; }
			set
			{
				myAutoStretchColumnsToFitWidth = value;
				StretchColumns();
			}
		}

		/// <summary>Sets the number of rows and columns; the sizes of kept rows and columns stay.</summary>
		public void Redim(int rows, int columns)
		{
			ArrayList rowList = new ArrayList();
			for (int i = 0; i < rows; i++)
				rowList.Add(i < myRows.Count ? myRows[i] : new RowInfo(i, DEFAULT_ROW_HEIGHT));
			ArrayList columnList = new ArrayList();
			for (int i = 0; i < columns; i++)
				columnList.Add(i < myColumns.Count ? myColumns[i] : new ColumnInfo(this, i, DEFAULT_COLUMN_WIDTH));
			myRows.Set(rowList);
			myColumns.Set(columnList);
			if (myFocusCellPosition != null && (myFocusCellPosition.Row >= rows || myFocusCellPosition.Column >= columns))
				myFocusCellPosition = null;
			mySelection.Clear();
			StretchColumns();
			Invalidate();
		}

		/// <summary>The cell the owner gives for the position, or null.</summary>
		public ICellVirtual GetCell(Position position)
		{
			PositionEventArgs e = new PositionEventArgs(position, null);
			if (GettingCell != null)
				GettingCell(this, e);
			if (e.Cell != null)
				e.Cell.Grid = this;
			return e.Cell;
		}

		public Position FocusCellPosition { get { return myFocusCellPosition; } }
		public RowInfo FocusRow { get { return myFocusCellPosition == null ? null : myRows[myFocusCellPosition.Row]; } }
		public ColumnInfo FocusColumn { get { return myFocusCellPosition == null ? null : myColumns[myFocusCellPosition.Column]; } }

		/// <summary>
		/// Moves the focus to the cell and selects it (its row in row mode); false for a position
		/// outside the grid or in the header rows.
		/// </summary>
		public bool SetFocusCell(Position position)
		{
			if (position == null || position.Row < myFixedRows || position.Row >= RowsCount || position.Column < 0 || position.Column >= ColumnsCount)
				return false;
			myFocusCellPosition = position;
			mySelection.Select(position, false);
			Invalidate();
			return true;
		}

		/// <summary>Gives the keyboard focus to the grid's cells.</summary>
		public void SetFocusOnCells()
		{
			Focus();
		}

		/// <summary>Makes the row as high as its tallest cell needs, and at least minHeight.</summary>
		public void AutoSizeRow(int row, int minHeight)
		{
			int height = minHeight;
			using (Graphics graphics = CreateGraphics())
			{
				for (int column = 0; column < ColumnsCount; column++)
				{
					Position position = new Position(row, column);
					ICellVirtual cell = GetCell(position);
					if (cell == null)
						continue;
					SizeF size = cell.VisualModel.GetRequiredSize(graphics, cell, position);
					height = Math.Max(height, (int) Math.Ceiling(size.Height));
				}
			}
			myRows[row].Height = height;
			Invalidate();
		}

		/// <summary>
		/// Positions are measured from the control's top-left corner with no scroll offset. The
		/// same holds in PositionAtPoint and OnPaint, so this stub never scrolls and cells past the
		/// client area are neither drawn nor hit, unlike SourceGrid2, whose grid scrolls rows and
		/// columns larger than its client area into view.
		/// </summary>
		public Rectangle PositionToDisplayRect(Position position)
		{
			int x = 0, y = 0;
			for (int column = 0; column < position.Column; column++)
				x += myColumns[column].Width;
			for (int row = 0; row < position.Row; row++)
				y += myRows[row].Height;
			return new Rectangle(x, y, myColumns[position.Column].Width, myRows[position.Row].Height);
		}

		/// <summary>The cell position under the client point, or null.</summary>
		public Position PositionAtPoint(Point point)
		{
			int y = 0;
			for (int row = 0; row < RowsCount; row++)
			{
				int x = 0;
				if (point.Y >= y && point.Y < y + myRows[row].Height)
					for (int column = 0; column < ColumnsCount; column++)
					{
						if (point.X >= x && point.X < x + myColumns[column].Width)
							return new Position(row, column);
						x += myColumns[column].Width;
					}
				y += myRows[row].Height;
			}
			return null;
		}

		private void StretchColumns()
		{
			if (!myAutoStretchColumnsToFitWidth || ColumnsCount == 0)
				return;
			int total = 0;
			for (int column = 0; column < ColumnsCount; column++)
				total += myColumns[column].Width;
			int extra = ClientSize.Width - total;
			if (extra > 0)
				myColumns[ColumnsCount - 1].Width += extra;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			StretchColumns();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(BackColor);
			for (int row = 0; row < RowsCount; row++)
				for (int column = 0; column < ColumnsCount; column++)
				{
					Position position = new Position(row, column);
					Rectangle rectangle = PositionToDisplayRect(position);
					if (!rectangle.IntersectsWith(e.ClipRectangle))
						continue;
					ICellVirtual cell = GetCell(position);
					if (cell != null && cell.VisualModel != null)
						cell.VisualModel.DrawCell(cell, position, e, rectangle);
					e.Graphics.DrawRectangle(SystemPens.ControlLight, rectangle);
				}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			Position position = PositionAtPoint(new Point(e.X, e.Y));
			if (position == null)
				return;
			ICellVirtual cell = GetCell(position);
			if (position.Row >= myFixedRows)
				SetFocusCell(position);
			if (cell != null)
			{
				PositionEventArgs args = new PositionEventArgs(position, cell);
				cell.OnClick(args);
				foreach (IBehaviorModel behavior in cell.Behaviors)
					behavior.OnClick(args);
			}
		}

		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			if (myFocusCellPosition == null)
				return;
			ICellVirtual cell = GetCell(myFocusCellPosition);
			if (cell == null)
				return;
			foreach (IBehaviorModel behavior in cell.Behaviors)
				behavior.OnDoubleClick(new PositionEventArgs(myFocusCellPosition, cell));
			if (cell.EnableEdit)
				cell.StartEdit(myFocusCellPosition, null);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			Position position = PositionAtPoint(new Point(e.X, e.Y));
			if (myMousePosition != null && !myMousePosition.Equals(position))
			{
				ICellVirtual left = GetCell(myMousePosition);
				if (left != null)
					left.OnMouseLeave(new PositionEventArgs(myMousePosition, left));
			}
			myMousePosition = position;
			if (position == null)
				return;
			ICellVirtual cell = GetCell(position);
			if (cell != null)
				cell.OnMouseMove(new PositionMouseEventArgs(position, cell, e));
		}

		protected override bool IsInputKey(Keys keyData)
		{
			return keyData == Keys.Up || keyData == Keys.Down || keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
		}

		/// <summary>Arrows move the focus; F2 or Enter edits the focused cell, Space toggles a check box.</summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			Position focus = myFocusCellPosition;
			if (focus == null)
				return;
			switch (e.KeyCode)
			{
				case Keys.Up: SetFocusCell(new Position(focus.Row - 1, focus.Column)); break;
				case Keys.Down: SetFocusCell(new Position(focus.Row + 1, focus.Column)); break;
				case Keys.Left: SetFocusCell(new Position(focus.Row, focus.Column - 1)); break;
				case Keys.Right: SetFocusCell(new Position(focus.Row, focus.Column + 1)); break;
				case Keys.F2:
				case Keys.Enter:
				case Keys.Space:
					ICellVirtual cell = GetCell(focus);
					if (cell == null)
						break;
					PositionKeyEventArgs args = new PositionKeyEventArgs(focus, cell, e);
					foreach (IBehaviorModel behavior in cell.Behaviors)
						behavior.OnKeyDown(args);
					if (e.KeyCode != Keys.Space && cell.EnableEdit)
						cell.StartEdit(focus, null);
					break;
			}
		}
	}
}
