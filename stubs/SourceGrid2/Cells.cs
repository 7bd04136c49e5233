// Stand-in for the third-party grid control SourceGrid2: cells, their data models (in-place
// editors with validation), visual models (drawing) and behaviour models (mouse and keys), and
// the SourceLibrary validator the editors convert values with. Only the members callers use.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using SourceGrid2.BehaviorModels;
using SourceGrid2.DataModels;
using SourceGrid2.VisualModels;

namespace SourceGrid2.Cells
{
	/// <summary>
	/// Models grid cells as shared ICellVirtual objects that answer a value for each Position, each
	/// with a data model that edits it, a visual model that draws it and behaviours that react to
	/// its events. CellVirtual.StartEdit passes to DataModelBase.StartEdit, which ends any open
	/// edit, places an editor control over the cell's display rectangle and records an Edit as the
	/// grid's ActiveEdit. Enter, leaving the editor or EndEdit call Edit.End, which commits through
	/// ValidatorBase.TryConvert and the Validating event, sets the value and raises OnValueChanged
	/// to repaint the cell and inform its behaviours; a refused value leaves the editor open. The
	/// shared visual models are read-only and ignore property sets, so Clone gives a changeable
	/// copy. The check box models draw and flip the values of cells that also implement
	/// ICellCheckBox.
	/// </summary>
	public interface ICellVirtual
	{
		GridVirtual Grid { get; set; }
		object GetValue(Position position);
		void SetValue(Position position, object value);
		void StartEdit(Position position, object newStartEditValue);
		bool EndEdit(bool cancel);
		IDataModel DataModel { get; set; }
		IVisualModel VisualModel { get; set; }
		BehaviorModelCollection Behaviors { get; }
		bool EnableEdit { get; set; }
		void OnClick(PositionEventArgs e);
		void OnMouseMove(PositionMouseEventArgs e);
		void OnMouseLeave(PositionEventArgs e);
		void OnValueChanged(PositionEventArgs e);
		void Invalidate(Position position);
	}

	public interface ICellCheckBox
	{
		void SetCheckedValue(Position position, bool isChecked);
		bool GetCheckedValue(Position position);
		CheckBoxStatus GetCheckBoxStatus(Position position);
	}
}

namespace SourceGrid2.Cells.Virtual
{
	using SourceGrid2.Cells;

	/// <summary>
	/// A cell shared by many positions: the subclass answers the value of each position.
	/// </summary>
	public abstract class CellVirtual : ICellVirtual
	{
		private GridVirtual myGrid;
		private IDataModel myDataModel;
		private IVisualModel myVisualModel = SourceGrid2.VisualModels.Common.Default;
		private BehaviorModelCollection myBehaviors = new BehaviorModelCollection();
		private bool myEnableEdit;

		public GridVirtual Grid
		{
			get { return myGrid; }
			set { myGrid = value; }
		}

		public abstract object GetValue(Position p_Position);
		public abstract void SetValue(Position p_Position, object p_Value);

		public IDataModel DataModel
		{
			get { return myDataModel; }
			set { myDataModel = value; }
		}

		public IVisualModel VisualModel
		{
			get { return myVisualModel; }
			set { myVisualModel = value; }
		}

		public BehaviorModelCollection Behaviors
		{
			get { return myBehaviors; }
		}

		public bool EnableEdit
		{
			get { return myEnableEdit; }
			set { myEnableEdit = value; }
		}

		/// <summary>Opens the data model's editor over the cell; without one, or not editable, nothing.</summary>
		public virtual void StartEdit(Position p_Position, object p_NewStartEditValue)
		{
			if (myEnableEdit && myDataModel != null && myGrid != null)
				myDataModel.StartEdit(this, p_Position, p_NewStartEditValue);
		}

		/// <summary>
		/// Ends an edit of this cell that is open: its value is kept, or dropped with cancel. False
		/// when the value was refused (the editor stays open).
		/// </summary>
		public bool EndEdit(bool cancel)
		{
			if (myGrid == null || myGrid.ActiveEdit == null || myGrid.ActiveEdit.Cell != this)
				return true;
			return myGrid.ActiveEdit.End(cancel);
		}

		/// <summary>The grid this cell draws in, before the grid first asks for it.</summary>
		public void BindToGrid(GridVirtual grid)
		{
			myGrid = grid;
		}

		public virtual void OnClick(PositionEventArgs e)
		{
		}

		public virtual void OnMouseMove(PositionMouseEventArgs e)
		{
		}

		public virtual void OnMouseLeave(PositionEventArgs e)
		{
		}

		public virtual void OnValueChanged(PositionEventArgs e)
		{
			Invalidate(e.Position);
			foreach (IBehaviorModel behavior in myBehaviors)
				behavior.OnValueChanged(e);
		}

		public void Invalidate(Position position)
		{
			if (myGrid != null)
				myGrid.Invalidate(myGrid.PositionToDisplayRect(position));
		}
	}

	/// <summary>A header cell of a column; it may tell how its column is sorted.</summary>
	public abstract class ColumnHeader : CellVirtual
	{
		protected ColumnHeader()
		{
			VisualModel = SourceGrid2.VisualModels.Common.Header;
		}

		public virtual SortStatus GetSortStatus(Position p_Position)
		{
			return new SortStatus(GridSortMode.None, false, null);
		}

		public virtual void SetSortMode(Position p_Position, GridSortMode p_Mode)
		{
		}
	}
}

namespace SourceGrid2.DataModels
{
	using SourceGrid2.Cells;
	using SourceLibrary.ComponentModel.Validator;

	public interface IDataModel
	{
		event ValidatingCellEventHandler Validating;
		void StartEdit(ICellVirtual cell, Position position, object startValue);
	}

	/// <summary>
	/// Edits a cell with a control placed over it: Enter or leaving the control ends the edit, Escape
	/// drops it. The new value is converted, offered to Validating (which may cancel it), then set.
	/// </summary>
	public abstract class DataModelBase : ValidatorBase, IDataModel
	{
		public event ValidatingCellEventHandler Validating;

		protected DataModelBase(Type valueType) : base(valueType)
		{
		}

		protected abstract Control CreateEditor(object value);
		protected abstract object GetEditorValue(Control editor);

		public void StartEdit(ICellVirtual cell, Position position, object startValue)
		{
			GridVirtual grid = cell.Grid;
			if (grid.ActiveEdit != null)
				grid.ActiveEdit.End(false);
			object value = startValue == null || (startValue is string && (string) startValue == "") ? cell.GetValue(position) : startValue;
			Control editor = CreateEditor(value);
			editor.Bounds = grid.PositionToDisplayRect(position);
			grid.ActiveEdit = new Edit(this, cell, position, editor);
			grid.Controls.Add(editor);
			editor.Focus();
		}

		/// <summary>
		/// An open edit: Enter or leaving the editor keeps the value, Escape drops it.
		/// </summary>
		public class Edit
		{
			private DataModelBase myModel;
			private ICellVirtual myCell;
			private Position myPosition;
			private Control myEditor;

			public Edit(DataModelBase model, ICellVirtual cell, Position position, Control editor)
			{
				myModel = model;
				myCell = cell;
				myPosition = position;
				myEditor = editor;
				editor.KeyDown += new KeyEventHandler(OnKeyDown);
				editor.Leave += new EventHandler(OnLeave);
			}

			public ICellVirtual Cell
			{
				get { return myCell; }
			}

			/// <summary>False when the value is refused; the editor then stays open.</summary>
			public bool End(bool cancel)
			{
				if (!cancel && !myModel.Commit(myCell, myPosition, myEditor))
					return false;
				GridVirtual grid = myCell.Grid;
				grid.ActiveEdit = null;
				myEditor.KeyDown -= new KeyEventHandler(OnKeyDown);
				myEditor.Leave -= new EventHandler(OnLeave);
				grid.Controls.Remove(myEditor);
				myEditor.Dispose();
				grid.Focus();
				return true;
			}

			private void OnKeyDown(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Escape)
					End(true);
				else if (e.KeyCode == Keys.Enter)
					End(false);
			}

			private void OnLeave(object sender, EventArgs e)
			{
				End(false);
			}
		}

		/// <summary>False when the value cannot be converted or Validating cancels it.</summary>
		public bool Commit(ICellVirtual cell, Position position, Control editor)
		{
			object value;
			if (!TryConvert(GetEditorValue(editor), out value))
				return false;
			ValidatingCellEventArgs e = new ValidatingCellEventArgs(value);
			if (Validating != null)
				Validating(this, e);
			if (e.Cancel)
				return false;
			cell.SetValue(position, e.NewValue);
			cell.OnValueChanged(new PositionEventArgs(position, cell));
			return true;
		}
	}

	public class EditorTextBox : DataModelBase
	{
		public EditorTextBox(Type valueType) : base(valueType)
		{
		}

		protected override Control CreateEditor(object value)
		{
			TextBox textBox = new TextBox();
			textBox.BorderStyle = BorderStyle.None;
			textBox.Text = ValueToString(value);
			return textBox;
		}

		protected override object GetEditorValue(Control editor)
		{
			return editor.Text;
		}
	}

	/// <summary>A drop-down of the standard values; limited to the list, only those are taken.</summary>
	public class EditorComboBox : DataModelBase
	{
		private ICollection myStandardValues;
		private bool myLimitToList;

		public EditorComboBox(Type valueType, ICollection standardValues, bool limitToList) : base(valueType)
		{
			myStandardValues = standardValues;
			myLimitToList = limitToList;
		}

		protected override Control CreateEditor(object value)
		{
			ComboBox comboBox = new ComboBox();
			comboBox.DropDownStyle = myLimitToList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
			foreach (object item in myStandardValues)
				comboBox.Items.Add(item);
			int index = value == null ? -1 : comboBox.Items.IndexOf(value);
			if (index >= 0)
				comboBox.SelectedIndex = index;
			else if (!myLimitToList)
				comboBox.Text = ValueToString(value);
			return comboBox;
		}

		protected override object GetEditorValue(Control editor)
		{
			ComboBox comboBox = (ComboBox) editor;
			if (comboBox.SelectedItem != null)
				return comboBox.SelectedItem;
			return myLimitToList ? null : comboBox.Text;
		}
	}
}

namespace SourceGrid2.VisualModels
{
	using SourceGrid2.Cells;

	public interface IVisualModel
	{
		Font Font { get; set; }
		Color BackColor { get; set; }
		Color ForeColor { get; set; }
		RectangleBorder Border { get; set; }
		bool WordWrap { get; set; }
		ContentAlignment TextAlignment { get; set; }
		void DrawCell(ICellVirtual p_Cell, Position p_CellPosition, PaintEventArgs e, Rectangle p_ClientRectangle);
		SizeF GetRequiredSize(Graphics p_Graphics, ICellVirtual p_Cell, Position p_CellPosition);
		void ExportHTML(ICellVirtual p_Cell, Position p_Position, IHTMLExport p_Export, XmlTextWriter p_Writer);
		object Clone(bool p_bReadOnly);
		bool IsReadOnly { get; }
		void MakeReadOnly();
	}

	/// <summary>
	/// Draws the cell's value as text; a selected cell in the highlight colours. A read-only model
	/// (the shared defaults) ignores changes: Clone gives a changeable copy.
	/// </summary>
	public class VisualModelBase : IVisualModel, ICloneable
	{
		private Font myFont;
		private Color myBackColor = Color.Empty;
		private Color myForeColor = Color.Empty;
		private RectangleBorder myBorder = RectangleBorder.NoBorder;
		private bool myWordWrap;
		private ContentAlignment myTextAlignment = ContentAlignment.MiddleLeft;
		private bool myReadOnly;

		public VisualModelBase(bool readOnly)
		{
			myReadOnly = readOnly;
		}

		public Font Font { get { return myFont; } set { if (!myReadOnly) myFont = value; } }
		public Color BackColor { get { return myBackColor; } set { if (!myReadOnly) myBackColor = value; } }
		public Color ForeColor { get { return myForeColor; } set { if (!myReadOnly) myForeColor = value; } }
		public RectangleBorder Border { get { return myBorder; } set { if (!myReadOnly) myBorder = value; } }
		public bool WordWrap { get { return myWordWrap; } set { if (!myReadOnly) myWordWrap = value; } }
		public ContentAlignment TextAlignment { get { return myTextAlignment; } set { if (!myReadOnly) myTextAlignment = value; } }
		public bool IsReadOnly { get { return myReadOnly; } }

		public void MakeReadOnly()
		{
			myReadOnly = true;
		}

		public virtual void DrawCell(ICellVirtual p_Cell, Position p_CellPosition, PaintEventArgs e, Rectangle p_ClientRectangle)
		{
			bool selected = p_Cell.Grid != null && p_Cell.Grid.Selection.Contains(p_CellPosition);
			Color back = selected ? SystemColors.Highlight : (myBackColor.IsEmpty ? p_Cell.Grid.BackColor : myBackColor);
			Color fore = selected ? SystemColors.HighlightText : (myForeColor.IsEmpty ? SystemColors.WindowText : myForeColor);
			using (Brush brush = new SolidBrush(back))
				e.Graphics.FillRectangle(brush, p_ClientRectangle);
			DrawContent(p_Cell, p_CellPosition, e, p_ClientRectangle, fore);
		}

		protected virtual void DrawContent(ICellVirtual cell, Position position, PaintEventArgs e, Rectangle rectangle, Color fore)
		{
			object value = cell.GetValue(position);
			TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | (myWordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine);
			TextRenderer.DrawText(e.Graphics, value == null ? "" : value.ToString(), myFont == null ? cell.Grid.Font : myFont, rectangle, fore, flags);
		}

		public virtual SizeF GetRequiredSize(Graphics p_Graphics, ICellVirtual p_Cell, Position p_CellPosition)
		{
			object value = p_Cell.GetValue(p_CellPosition);
			return p_Graphics.MeasureString(value == null ? "" : value.ToString(), myFont == null ? p_Cell.Grid.Font : myFont);
		}

		public void ExportHTML(ICellVirtual p_Cell, Position p_Position, IHTMLExport p_Export, XmlTextWriter p_Writer)
		{
			object value = p_Cell.GetValue(p_Position);
			p_Writer.WriteString(value == null ? "" : value.ToString());
		}

		public object Clone(bool p_bReadOnly)
		{
			VisualModelBase clone = (VisualModelBase) MemberwiseClone();
			clone.myReadOnly = p_bReadOnly;
			return clone;
		}

		public object Clone()
		{
			return Clone(myReadOnly);
		}
	}

	public sealed class Common
	{
		private Common() {}

		public static readonly VisualModelBase Default = new VisualModelBase(true);
		public static readonly VisualModelBase Header = new HeaderVisualModel();

		private class HeaderVisualModel : VisualModelBase
		{
			public HeaderVisualModel() : base(true) {}

			public override void DrawCell(ICellVirtual p_Cell, Position p_CellPosition, PaintEventArgs e, Rectangle p_ClientRectangle)
			{
				ControlPaint.DrawButton(e.Graphics, p_ClientRectangle, ButtonState.Normal);
				DrawContent(p_Cell, p_CellPosition, e, p_ClientRectangle, SystemColors.ControlText);
			}
		}
	}

	/// <summary>Draws an ICellVirtual that is also an ICellCheckBox as a check box.</summary>
	public sealed class CheckBox
	{
		private CheckBox() {}

		public static readonly VisualModelBase Default = new CheckBoxVisualModel();

		private class CheckBoxVisualModel : VisualModelBase
		{
			public CheckBoxVisualModel() : base(true) {}

			protected override void DrawContent(ICellVirtual cell, Position position, PaintEventArgs e, Rectangle rectangle, Color fore)
			{
				ICellCheckBox checkBox = cell as ICellCheckBox;
				bool isChecked = checkBox != null && checkBox.GetCheckedValue(position);
				int size = Math.Min(13, Math.Min(rectangle.Width, rectangle.Height));
				Rectangle box = new Rectangle(rectangle.X + (rectangle.Width - size) / 2, rectangle.Y + (rectangle.Height - size) / 2, size, size);
				ControlPaint.DrawCheckBox(e.Graphics, box, isChecked ? ButtonState.Checked : ButtonState.Normal);
			}
		}
	}
}

namespace SourceGrid2.BehaviorModels
{
	using SourceGrid2.Cells;

	public interface IBehaviorModel
	{
		void OnContextMenuPopUp(PositionContextMenuEventArgs e);
		void OnMouseDown(PositionMouseEventArgs e);
		void OnMouseUp(PositionMouseEventArgs e);
		void OnMouseMove(PositionMouseEventArgs e);
		void OnMouseEnter(PositionEventArgs e);
		void OnMouseLeave(PositionEventArgs e);
		void OnKeyUp(PositionKeyEventArgs e);
		void OnKeyDown(PositionKeyEventArgs e);
		void OnKeyPress(PositionKeyPressEventArgs e);
		void OnDoubleClick(PositionEventArgs e);
		void OnClick(PositionEventArgs e);
		void OnFocusLeaving(PositionCancelEventArgs e);
		void OnFocusLeft(PositionEventArgs e);
		void OnFocusEntering(PositionCancelEventArgs e);
		void OnFocusEntered(PositionEventArgs e);
		void OnValueChanged(PositionEventArgs e);
		bool CanReceiveFocus { get; }
		void OnEditStarting(PositionCancelEventArgs e);
		void OnEditEnded(PositionCancelEventArgs e);
	}

	public class BehaviorModelCollection : IEnumerable
	{
		private ArrayList myBehaviors = new ArrayList();

		public void Add(IBehaviorModel behavior)
		{
			myBehaviors.Add(behavior);
		}

		public int Count
		{
			get { return myBehaviors.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			return myBehaviors.GetEnumerator();
		}
	}

	/// <summary>A behaviour that does nothing; subclasses answer the events they handle.</summary>
	public class BehaviorModelBase : IBehaviorModel
	{
		public virtual void OnContextMenuPopUp(PositionContextMenuEventArgs e) {}
		public virtual void OnMouseDown(PositionMouseEventArgs e) {}
		public virtual void OnMouseUp(PositionMouseEventArgs e) {}
		public virtual void OnMouseMove(PositionMouseEventArgs e) {}
		public virtual void OnMouseEnter(PositionEventArgs e) {}
		public virtual void OnMouseLeave(PositionEventArgs e) {}
		public virtual void OnKeyUp(PositionKeyEventArgs e) {}
		public virtual void OnKeyDown(PositionKeyEventArgs e) {}
		public virtual void OnKeyPress(PositionKeyPressEventArgs e) {}
		public virtual void OnDoubleClick(PositionEventArgs e) {}
		public virtual void OnClick(PositionEventArgs e) {}
		public virtual void OnFocusLeaving(PositionCancelEventArgs e) {}
		public virtual void OnFocusLeft(PositionEventArgs e) {}
		public virtual void OnFocusEntering(PositionCancelEventArgs e) {}
		public virtual void OnFocusEntered(PositionEventArgs e) {}
		public virtual void OnValueChanged(PositionEventArgs e) {}
		public virtual bool CanReceiveFocus { get { return true; } }
		public virtual void OnEditStarting(PositionCancelEventArgs e) {}
		public virtual void OnEditEnded(PositionCancelEventArgs e) {}
	}

	public sealed class Common
	{
		private Common() {}

		public static readonly IBehaviorModel Default = new BehaviorModelBase();
	}

	/// <summary>A click or Space on an ICellCheckBox flips it, when it may be edited.</summary>
	public sealed class CheckBox
	{
		private CheckBox() {}

		public static readonly IBehaviorModel Default = new CheckBoxBehaviorModel();

		private class CheckBoxBehaviorModel : BehaviorModelBase
		{
			public override void OnClick(PositionEventArgs e)
			{
				Toggle(e);
			}

			public override void OnKeyDown(PositionKeyEventArgs e)
			{
				if (e.KeyEventArgs.KeyCode == Keys.Space)
					Toggle(e);
			}

			private static void Toggle(PositionEventArgs e)
			{
				ICellCheckBox checkBox = e.Cell as ICellCheckBox;
				if (checkBox == null || !e.Cell.EnableEdit || !checkBox.GetCheckBoxStatus(e.Position).EnableEdit)
					return;
				checkBox.SetCheckedValue(e.Position, !checkBox.GetCheckedValue(e.Position));
			}
		}
	}
}

namespace SourceLibrary.ComponentModel.Validator
{
	/// <summary>
	/// Converts between a value of ValueType and its text. An empty text (or NullString) is null,
	/// taken only when AllowNull.
	/// </summary>
	public class ValidatorBase
	{
		private Type myValueType;
		private bool myAllowNull = true;
		private string myNullString = "";

		public ValidatorBase(Type valueType)
		{
			myValueType = valueType;
		}

		public Type ValueType { get { return myValueType; } }

		public bool AllowNull
		{
			get { return myAllowNull; }
			set { myAllowNull = value; }
		}

		public string NullString
		{
			get { return myNullString; }
			set { myNullString = value; }
		}

		public string ValueToString(object value)
		{
			return value == null ? (myNullString == null ? "" : myNullString) : value.ToString();
		}

		public bool TryConvert(object input, out object value)
		{
			value = null;
			string text = input as string;
			if (input == null || (text != null && (text.Length == 0 || text == myNullString)))
				return myAllowNull;
			if (myValueType.IsInstanceOfType(input))
			{
				value = input;
				return true;
			}
			try
			{
				value = Convert.ChangeType(input, myValueType);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
