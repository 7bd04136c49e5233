/*
 * Routes the tree list's mouse, keyboard, focus and drag events to one current state object, and
 * switches states as gestures begin and end. TreeListHandler holds shared StateData and the active
 * TreeListControlState. StateData covers the press point and hit test, the selection anchor, the
 * sizing line, hover tracking and drag info. SetControlState calls Leave on the old state, creates
 * the new one, calls Enter and raises StateChanged. RegularState handles clicks and keys. A press
 * on a header edge moves to ColumnSizingState and a press on a header to ColumnPressedState, and
 * both return to Regular on mouse up or lost capture. EditingState reuses RegularState but first
 * closes the open editor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList {
	/// <summary>Told by the designer about component changes.</summary>
	public interface IDesignNotified { }
}

namespace DevExpress.XtraTreeList.Handler {
	/// <summary>
	/// Turns mouse and keyboard input into tree list actions. The work is done by the current
	/// state object: RegularState (focus, expand buttons, check cells, selection, keys, column
	/// clicks), ColumnSizingState (a header edge being dragged) and EditingState (an in-place editor
	/// is open).
	/// </summary>
	public class TreeListHandler : IDisposable, DevExpress.XtraTreeList.IDesignNotified {
		TreeList treeList;
		StateData data;
		TreeListControlState controlState;
		/// <summary>
		/// Only recorded by RegisterLastDragEffect.
		/// </summary>
		DragDropEffects lastDragEffect;
		public TreeListHandler(TreeList treeList) {
			this.treeList = treeList;
			this.data = new StateData(treeList);
			// Input starts in the regular state.
			this.controlState = CreateState(TreeListState.Regular);
		}
		public TreeList TreeList { get { return treeList; } }
		public StateData Data { get { return data; } }
		public TreeListControlState ControlState { get { return controlState; } }
		public TreeListState State { get { return controlState.State; } }
		/// <summary>
		/// Any state not listed, Regular included, gets a RegularState.
		/// </summary>
		protected virtual TreeListControlState CreateState(TreeListState state) {
			switch(state) {
				case TreeListState.ColumnSizing: return new ColumnSizingState(this);
				case TreeListState.Editing: return new EditingState(this);
				case TreeListState.ColumnPressed: return new ColumnPressedState(this);
			}
			return new RegularState(this);
		}
		public virtual void SetControlState(TreeListState state) {
			// Asking for the current state does nothing, so Enter and Leave are not repeated.
			if(controlState.State == state) return;
			// Leave runs before the new state exists, so capture and cursor are released before
			// the next state's Enter sets its own.
			controlState.Leave();
			controlState = CreateState(state);
			controlState.Enter();
			treeList.RaiseStateChanged();
		}
		public virtual TreeListHitTest GetHitTest(Point pt) { return treeList.ViewInfo.GetHitTest(pt); }
		/// <summary>
		/// The press point is stored before the state handles the press.
		/// </summary>
		public virtual void OnMouseDown(MouseEventArgs e) { data.lastDownPoint = new Point(e.X, e.Y); controlState.MouseDown(e); }
		public virtual void OnMouseMove(MouseEventArgs e) { controlState.MouseMove(e); }
		public virtual void OnMouseUp(MouseEventArgs e) { controlState.MouseUp(e); }
		public virtual void OnDoubleClick() { controlState.DoubleClick(); }
		public virtual void OnMouseWheel(MouseEventArgs e) {
			// Only the wheel's direction counts. Turning it away from the user scrolls up: with 3
			// lines per notch, a delta of 120 lowers the top index by 3.
			treeList.TopVisibleNodeIndex -= Math.Sign(e.Delta) * SystemInformation.MouseWheelScrollLines;
		}
		public virtual void OnMouseEnter(Point pt) { }
		/// <summary>
		/// Leaving the control clears hot tracking and hides any hint shown for it.
		/// </summary>
		public virtual void OnMouseLeave() { data.mouseHover.CheckMouseHotTrack(null); ToolTipController.DefaultController.HideHint(treeList); }
		public virtual void OnKeyDown(KeyEventArgs e) { controlState.KeyDown(e); }
		public virtual void OnKeyPress(KeyPressEventArgs e) { controlState.KeyPress(e); }
		public virtual void OnKeyUp(KeyEventArgs e) { }
		public virtual void OnGotFocus() { treeList.RefreshRowsInfo(); }
		public virtual void OnLostFocus() {
			// The editor is closed only when the option asks for it and the tree list reports it
			// no longer has focus.
			if(State == TreeListState.Editing && treeList.OptionsBehavior.CloseEditorOnLostFocus && !treeList.HasFocus) treeList.CloseEditor();
			treeList.RefreshRowsInfo();
		}
		/// <summary>
		/// While StateData's lock is on, lost capture does not reach the state.
		/// </summary>
		public virtual void OnLostCapture() { if(!data.IsLostCaptureLocked) controlState.LostCapture(); }
		public virtual void OnResize() { treeList.LayoutChanged(); }
		public virtual void OnPositionChanged() { }
		public virtual void OnSelectionChanged() { }
		public virtual void OnDragEnter(DragEventArgs e) { }
		public virtual void OnDragOver(DragEventArgs e) { }
		/// <summary>
		/// Leaving or dropping resets the drag info.
		/// </summary>
		public virtual void OnDragLeave() { data.dragInfo.Reset(); }
		public virtual void OnDragDrop(DragEventArgs e) { data.dragInfo.Reset(); }
		public virtual void OnQueryContinueDrag(QueryContinueDragEventArgs e) { }
		public virtual void RegisterLastDragEffect(DragDropEffects effect) { lastDragEffect = effect; }
		/// <summary>
		/// Keys of a child control such as an open editor go to the state. Only EditingState claims
		/// any of them.
		/// </summary>
		public virtual bool ProcessChildControlKey(KeyEventArgs e) { return controlState.ProcessChildControlKey(e); }
		public virtual bool IsComponentSelected(object component) { return false; }
		public virtual ToolTipControlInfo GetObjectTipInfo(Point pt) { return controlState.GetObjectTipInfo(pt); }
		public virtual void Dispose() { data.dragInfo.Dispose(); }

		/// <summary>One input state of the handler.</summary>
		public abstract class TreeListControlState {
			TreeListHandler handler;
			protected TreeListControlState(TreeListHandler handler) { this.handler = handler; }
			public TreeListHandler Handler { get { return handler; } }
			public TreeList TreeList { get { return handler.TreeList; } }
			protected StateData Data { get { return handler.Data; } }
			public abstract TreeListState State { get; }
			public virtual void Enter() { }
			public virtual void Leave() { }
			public virtual void MouseDown(MouseEventArgs e) { }
			public virtual void MouseMove(MouseEventArgs e) { }
			public virtual void MouseUp(MouseEventArgs e) { }
			public virtual void DoubleClick() { }
			public virtual void KeyDown(KeyEventArgs e) { }
			public virtual void KeyPress(KeyPressEventArgs e) { }
			public virtual void LostCapture() { }
			public virtual bool ProcessChildControlKey(KeyEventArgs e) { return false; }
			/// <summary>The hit test for tool tips: a cell counts as a CellObjectTip.</summary>
			protected virtual TreeListHitTest GetHitTest(Point pt) {
				// Relabelling Cell as CellObjectTip lets the tool tip code tell cell hits apart.
				TreeListHitTest ht = Handler.GetHitTest(pt);
				if(ht.HitInfoType == HitInfoType.Cell) ht.HitInfoType = HitInfoType.CellObjectTip;
				return ht;
			}
			/// <summary>The text of a cell whose text does not fit, for the tool tip.</summary>
			public virtual ToolTipControlInfo GetObjectTipInfo(Point pt) {
				// A tip is shown only for a cell whose best-fit width exceeds its value area. For
				// example, text needing 120 px in an 80 px cell gets a tip with the full text.
				TreeListHitTest ht = GetHitTest(pt);
				if(ht.HitInfoType != HitInfoType.CellObjectTip || ht.CellInfo == null) return null;
				string text = ht.CellInfo.EditorViewInfo.DisplayText;
				Size size = ht.CellInfo.EditorViewInfo.CalcBestFit(TreeList.ViewInfo.Graphics);
				if(size.Width <= ht.CellInfo.CellValueRect.Width) return null;
				return new ToolTipControlInfo(new TreeListCellToolTipInfo(ht.RowInfo.Node, ht.Column, null), text);
			}
		}

		/// <summary>No button held, no editor open.</summary>
		public class RegularState : TreeListControlState {
			public RegularState(TreeListHandler handler) : base(handler) { }
			public override TreeListState State { get { return TreeListState.Regular; } }
			/// <summary>
			/// A press first focuses the control, and the hit test is kept in StateData.
			/// </summary>
			public override void MouseDown(MouseEventArgs e) {
				TreeList tl = TreeList;
				if(!tl.Focused && tl.CanFocus) tl.Focus();
				TreeListHitTest ht = Handler.GetHitTest(new Point(e.X, e.Y));
				Data.downHitTest = ht;
				// A right press only focuses the node under the mouse. Other non-left buttons do
				// nothing more.
				if(e.Button != MouseButtons.Left) {
					if(ht.Node != null && e.Button == MouseButtons.Right) tl.FocusedNode = ht.Node;
					return;
				}
				switch(ht.HitInfoType) {
					// Sizing starts only on a resizable column. The press X is saved before the
					// state change because ColumnSizingState.Enter reads it.
					case HitInfoType.ColumnEdge:
						if(ht.Column != null && ht.Column.OptionsColumn.AllowSize) {
							tl.SetSizedColumn(ht.Column);
							Data.sizingLineX = e.X;
							Handler.SetControlState(TreeListState.ColumnSizing);
						}
						return;
					case HitInfoType.Column:
						tl.SetPressedColumn(ht.Column);
						Handler.SetControlState(TreeListState.ColumnPressed);
						return;
					// With Ctrl held and NoExpandOnCtrlClick set, the press does nothing.
					// Otherwise the node toggles and the selection is left unchanged.
					case HitInfoType.Button:
						if((Control.ModifierKeys & Keys.Control) != 0 && tl.IsSetOption(BehaviorOptionsFlags.NoExpandOnCtrlClick)) return;
						ht.Node.Expanded = !ht.Node.Expanded;
						return;
					// Image clicks raise their event and then fall through to node selection.
					case HitInfoType.StateImage:
						tl.RaiseStateImageClick(new NodeClickEventArgs(ht.Node, new Point(e.X, e.Y)));
						break;
					case HitInfoType.SelectImage:
						tl.RaiseSelectImageClick(new NodeClickEventArgs(ht.Node, new Point(e.X, e.Y)));
						break;
				}
				if(ht.Node == null) return;
				SelectNode(ht.Node, Control.ModifierKeys);
				// The toggle needs the focus change made by SelectNode to have taken effect, so
				// one click on an unfocused node can focus it and flip it.
				if(ht.HitInfoType == HitInfoType.Cell) {
					if(ht.Column.OptionsColumn.AllowFocus) tl.FocusedColumn = ht.Column;
					if(tl.FocusedNode == ht.Node && IsCheckCell(ht)) ToggleCheckCell(ht.Node, ht.Column);
				}
			}
			/// <summary>
			/// A check cell is one whose repository item is a check editor.
			/// </summary>
			static bool IsCheckCell(TreeListHitTest ht) { return ht.CellInfo != null && ht.CellInfo.Item is RepositoryItemCheckEdit; }
			/// <summary>A click on a check cell of an editable column flips its value.</summary>
			void ToggleCheckCell(TreeListNode node, TreeListColumn column) {
				TreeList tl = TreeList;
				// The toggle is skipped unless the tree list is editable, the column allows edits
				// and is not read-only, and the cell's own item is not read-only.
				if(!tl.OptionsBehavior.Editable || !column.OptionsColumn.AllowEdit || column.OptionsColumn.ReadOnly) return;
				RepositoryItemCheckEdit item = (RepositoryItemCheckEdit)tl.InternalGetCustomNodeCellEdit(column, node);
				if(item.ReadOnly) return;
				// The item supplies the next value. The changing event, the write, the changed
				// event and the repaint follow in that order.
				object value = item.GetNextValue(node[column]);
				tl.RaiseCellValueChanging(new CellValueChangedEventArgs(column, node, value));
				node[column] = value;
				tl.RaiseCellValueChanged(new CellValueChangedEventArgs(column, node, value));
				tl.InvalidateNode(node);
			}
			/// <summary>Focuses the node; with multi-select, Ctrl toggles it and Shift selects the range from the anchor.</summary>
			void SelectNode(TreeListNode node, Keys modifiers) {
				TreeList tl = TreeList;
				tl.FocusedNode = node;
				// If focus was refused, or multi-select is off, only the anchor moves. Ctrl
				// toggles the node and moves the anchor. Shift keeps the anchor so repeated
				// Shift-clicks extend from the same start. A plain click selects only this node.
				if(tl.FocusedNode != node || !tl.OptionsSelection.MultiSelect) { Data.anchorNode = node; return; }
				if((modifiers & Keys.Control) != 0) { tl.Selection.Invert(node); Data.anchorNode = node; return; }
				if((modifiers & Keys.Shift) != 0 && Data.anchorNode != null) { SelectRange(Data.anchorNode, node); return; }
				tl.Selection.Set(node);
				Data.anchorNode = node;
			}
			void SelectRange(TreeListNode from, TreeListNode to) {
				TreeList tl = TreeList;
				// The range covers visible indexes in either direction, both ends included: anchor
				// 7 and target 3 select rows 3 to 7.
				int a = tl.GetVisibleIndexByNode(from), b = tl.GetVisibleIndexByNode(to);
				// If either end is not visible (index -1), only the target is selected.
				if(a < 0 || b < 0) { tl.Selection.Set(to); return; }
				System.Collections.ArrayList list = new System.Collections.ArrayList();
				for(int i = Math.Min(a, b); i <= Math.Max(a, b); i++) list.Add(tl.GetNodeByVisibleIndex(i));
				tl.Selection.Set(list);
			}
			public override void MouseMove(MouseEventArgs e) {
				TreeListHitTest ht = Handler.GetHitTest(new Point(e.X, e.Y));
				// The split cursor shows only over an edge that can be resized. Tips are processed
				// only while no button is held.
				TreeList.Cursor = ht.HitInfoType == HitInfoType.ColumnEdge && ht.Column != null && ht.Column.OptionsColumn.AllowSize ? Cursors.VSplit : Cursors.Default;
				Data.mouseHover.CheckMouseHotTrack(ht);
				if(e.Button == MouseButtons.None) ToolTipController.DefaultController.ProcessMouseMove(TreeList, TreeList, new Point(e.X, e.Y));
			}
			public override void DoubleClick() {
				TreeList tl = TreeList;
				// The hit test uses the current mouse position. An edge best-fits its column, and
				// an expand button is ignored because the press already toggled it.
				TreeListHitTest ht = Handler.GetHitTest(tl.PointToClient(Control.MousePosition));
				if(ht.HitInfoType == HitInfoType.ColumnEdge && ht.Column != null) { ht.Column.BestFit(); return; }
				if(ht.Node == null || ht.HitInfoType == HitInfoType.Button) return;
				// Check cells do not open an editor because the press already flipped them. Other
				// places on a node with children toggle its expansion.
				if(ht.HitInfoType == HitInfoType.Cell && tl.CanShowEditor && !IsCheckCell(ht)) { tl.ShowEditor(); return; }
				if(ht.Node.HasChildren) ht.Node.Expanded = !ht.Node.Expanded;
			}
			/// <summary>Arrows move the focus; Right/Left (and +/-) expand and collapse; Space toggles a check cell; Enter/F2 open the editor.</summary>
			public override void KeyDown(KeyEventArgs e) {
				TreeList tl = TreeList;
				TreeListNode node = tl.FocusedNode;
				switch(e.KeyCode) {
					case Keys.Up: Move(-1, e); break;
					case Keys.Down: Move(1, e); break;
					// A page is the visible row count minus one, at least 1: with 20 visible rows
					// it moves 19.
					case Keys.PageUp: Move(-Math.Max(1, tl.ViewInfo.VisibleRowCount - 1), e); break;
					case Keys.PageDown: Move(Math.Max(1, tl.ViewInfo.VisibleRowCount - 1), e); break;
					// With Ctrl, or fewer than 2 visible columns, Home and End jump by the full
					// row count to the first or last row. Otherwise they go to the first or last
					// cell.
					case Keys.Home: if(e.Control || tl.VisibleColumnCount < 2) Move(-tl.RowCount, e); else tl.FocusedCellIndex = 0; break;
					case Keys.End: if(e.Control || tl.VisibleColumnCount < 2) Move(tl.RowCount, e); else tl.FocusedCellIndex = tl.VisibleColumnCount - 1; break;
					// Right and plus first expand a collapsed node. Right then goes to the first
					// child of an expanded node, and otherwise to the next cell.
					case Keys.Right:
					case Keys.Add:
						if(node == null) break;
						if(node.HasChildren && !node.Expanded) node.Expanded = true;
						else if(e.KeyCode == Keys.Right && node.Expanded && node.Nodes.Count > 0) tl.FocusedNode = node.Nodes[0];
						else if(e.KeyCode == Keys.Right) tl.FocusedCellIndex++;
						break;
					// Left and minus collapse an expanded node. Left then goes to the parent, and
					// at the root level to the previous cell.
					case Keys.Left:
					case Keys.Subtract:
						if(node == null) break;
						if(node.Expanded) node.Expanded = false;
						else if(e.KeyCode == Keys.Left && node.ParentNode != null) tl.FocusedNode = node.ParentNode;
						else if(e.KeyCode == Keys.Left) tl.FocusedCellIndex--;
						break;
					case Keys.Multiply: if(node != null) node.ExpandAll(); break;
					// Space flips a check cell. Otherwise, with multi-select and Ctrl, it toggles
					// the node's selection.
					case Keys.Space:
						if(node == null || tl.FocusedColumn == null) break;
						if(tl.InternalGetCustomNodeCellEdit(tl.FocusedColumn, node) is RepositoryItemCheckEdit) ToggleCheckCell(node, tl.FocusedColumn);
						else if(tl.OptionsSelection.MultiSelect && e.Control) tl.Selection.Invert(node);
						break;
					case Keys.Enter:
					case Keys.F2:
						if(tl.CanShowEditor) tl.ShowEditor();
						break;
					case Keys.Tab:
						if(tl.OptionsBehavior.UseTabKey) tl.FocusedCellIndex += e.Shift ? -1 : 1;
						break;
					// Unlisted keys return with Handled left false, so they continue to other
					// handlers.
					default: return;
				}
				e.Handled = true;
			}
			/// <summary>
			/// Selection follows only a real focus move. Shift with an anchor extends the range and
			/// keeps the anchor. Otherwise the anchor follows the focus, and without Ctrl the
			/// selection becomes the focused node.
			/// </summary>
			void Move(int delta, KeyEventArgs e) {
				TreeList tl = TreeList;
				TreeListNode old = tl.FocusedNode;
				tl.MoveFocusedRow(delta);
				if(tl.OptionsSelection.MultiSelect && e.Shift && Data.anchorNode != null && tl.FocusedNode != old) SelectRange(Data.anchorNode, tl.FocusedNode);
				else {
					Data.anchorNode = tl.FocusedNode;
					if(tl.OptionsSelection.MultiSelect && !e.Control && tl.FocusedNode != old) tl.Selection.Set(tl.FocusedNode);
				}
			}
		}

		/// <summary>A column header is held: a click sorts by it.</summary>
		public class ColumnPressedState : TreeListControlState {
			public ColumnPressedState(TreeListHandler handler) : base(handler) { }
			public override TreeListState State { get { return TreeListState.ColumnPressed; } }
			/// <summary>
			/// Capture makes MouseUp arrive even when the mouse is released outside the control.
			/// </summary>
			public override void Enter() { TreeList.Capture = true; TreeList.LayoutChanged(); }
			/// <summary>
			/// The pressed column is cleared and the state returns to Regular before sorting. A
			/// sort happens only if the mouse is released over the same header.
			/// </summary>
			public override void MouseUp(MouseEventArgs e) {
				TreeList tl = TreeList;
				TreeListColumn column = tl.PressedColumn;
				tl.SetPressedColumn(null);
				Handler.SetControlState(TreeListState.Regular);
				TreeListHitTest ht = Handler.GetHitTest(new Point(e.X, e.Y));
				// Ascending becomes Descending, and any other order becomes Ascending, so clicks
				// never return the column to None.
				if(column != null && ht.Column == column && column.OptionsColumn.AllowSort && !column.IsOption(ColumnOptions.NoSortOnHeaderClick))
					column.SortOrder = column.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
				tl.LayoutChanged();
			}
			/// <summary>
			/// Losing capture ends the press without sorting.
			/// </summary>
			public override void LostCapture() { TreeList.SetPressedColumn(null); Handler.SetControlState(TreeListState.Regular); }
			public override void Leave() { TreeList.Capture = false; }
		}

		/// <summary>A header edge is dragged: the column follows the mouse, not below its MinWidth.</summary>
		public class ColumnSizingState : TreeListControlState {
			/// <summary>
			/// The width follows startWidth plus the mouse offset from startX. For example,
			/// starting at 100 px with x 300 and moving to x 260 gives 60, raised to MinWidth if
			/// lower.
			/// </summary>
			int startX, startWidth;
			public ColumnSizingState(TreeListHandler handler) : base(handler) { }
			public override TreeListState State { get { return TreeListState.ColumnSizing; } }
			public override void Enter() {
				startX = Data.sizingLineX;
				startWidth = TreeList.SizedColumn.VisibleWidth;
				TreeList.Capture = true;
				TreeList.Cursor = Cursors.VSplit;
			}
			public override void MouseMove(MouseEventArgs e) {
				TreeListColumn column = TreeList.SizedColumn;
				if(column == null) return;
				int width = Math.Max(column.MinWidth, startWidth + e.X - startX);
				TreeList.ResizeSizedColumn(column, width);
			}
			/// <summary>
			/// The release position is applied once more before finishing.
			/// </summary>
			public override void MouseUp(MouseEventArgs e) { MouseMove(e); Finish(); }
			public override void LostCapture() { Finish(); }
			/// <summary>
			/// Both release and lost capture end here. Leave then frees capture and restores the
			/// cursor.
			/// </summary>
			void Finish() {
				TreeList.SetSizedColumn(null);
				Data.sizingLineX = -1;
				Handler.SetControlState(TreeListState.Regular);
			}
			public override void Leave() { TreeList.Capture = false; TreeList.Cursor = Cursors.Default; }
		}

		/// <summary>An in-place editor is open: Enter posts, Escape cancels, arrow keys leave it.</summary>
		public class EditingState : RegularState {
			public EditingState(TreeListHandler handler) : base(handler) { }
			public override TreeListState State { get { return TreeListState.Editing; } }
			/// <summary>
			/// True means the key was handled here. Up and Down close the editor and then run the
			/// regular KeyDown to move the focus. Left, Right and all other keys return false.
			/// </summary>
			public override bool ProcessChildControlKey(KeyEventArgs e) {
				switch(e.KeyCode) {
					case Keys.Enter: TreeList.CloseEditor(); return true;
					case Keys.Escape: TreeList.HideEditor(); return true;
					case Keys.Up:
					case Keys.Down:
						TreeList.CloseEditor();
						KeyDown(e);
						return true;
				}
				return false;
			}
			/// <summary>
			/// A press anywhere first closes the editor and then gets the regular click handling.
			/// </summary>
			public override void MouseDown(MouseEventArgs e) { TreeList.CloseEditor(); base.MouseDown(e); }
		}
	}
}
