/*
 * Keeps the ordered columns of a tree list on top of CollectionBase and reports changes through
 * CollectionChanged. Add, Insert and AddRange go through the base list, so OnInsertComplete sets
 * each column's back-reference and raises Add, and removal clears it and raises Remove.
 * BeginUpdate and EndUpdate nest a counter; while it is nonzero Changed raises nothing, and the
 * outermost EndUpdate raises a single Refresh instead. Each column's cached absoluteIndex is reset
 * to -1 whenever positions may shift.
 */
using System;
using System.ComponentModel;
using System.Collections;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Handler;
namespace DevExpress.XtraTreeList.Columns {
	[ToolboxItem(false), ListBindable(false)]
	public class TreeListColumnCollection : CollectionBase {
		TreeList treeList = null;
		int updateCounter = 0;
		public TreeListColumnCollection(TreeList owner) {
			this.treeList = owner;
			this.updateCounter = 0;
		}
		[Browsable(false)]
		public TreeList TreeList { get { return treeList; } } 
		public event CollectionChangeEventHandler CollectionChanged;
		/// <summary>
		/// Linear scan that returns the first column whose FieldName matches, or null when none
		/// does.
		/// </summary>
		public TreeListColumn this[string fieldName] {
			get {
				for(int i = 0; i < this.Count; i ++) {
					TreeListColumn col = ((TreeListColumn)this.List[i]);
					if(col.FieldName == fieldName) return col;
				}
				return null;
			}
		}
		public TreeListColumn this[int index] {
			get { 
				// An out-of-range index returns null instead of throwing; with 3 columns, index 3
				// or -1 gives null.
				if(index < 0 || index > List.Count - 1) return null;
				return (TreeListColumn)List[index]; 
			} 
		}
		/// <summary>
		/// The target is locked while it is rebuilt, so it raises one Refresh at the end rather
		/// than an Add event per copied column.
		/// </summary>
		public void AssignTo(TreeListColumnCollection columns) {
			columns.BeginUpdate();
			try  {
				// Clearing disposes every column the target held before (see OnClear).
				columns.Clear();
				foreach(TreeListColumn column in this) {
					TreeListColumn newColumn = columns.Add();
					column.AssignTo(newColumn);
				}
			}
			finally {
				columns.EndUpdate();
			}
		}
		public TreeListColumn Add(string fieldName) {
			TreeListColumn col = CreateColumn();
			col.FieldName = fieldName;
			// The caption defaults to the field name.
			col.Caption = fieldName;
			List.Add(col);
			return col;
		}
		/// <summary>A column for a field, visible at the end.</summary>
		public TreeListColumn AddField(string fieldName) {
			TreeListColumn col = Add(fieldName);
			// With no tree list the column goes to position 0; otherwise it follows the visible
			// columns, e.g. 4 visible columns give VisibleIndex 4.
			col.VisibleIndex = treeList == null ? 0 : treeList.VisibleColumnCount;
			return col;
		}
		public TreeListColumn ColumnByName(string name) {
			foreach(TreeListColumn col in this) if(col.Name == name) return col;
			return null;
		}
		public TreeListColumn Add() {
			return Add(string.Empty);
		}
		protected internal virtual TreeListColumn Add(DevExpress.XtraTreeList.Data.DataColumnInfo colInfo) {
			// Null info falls back to a column with an empty field name.
			if(colInfo == null) return Add();
			TreeListColumn col = CreateColumn();
			col.FieldName = colInfo.ColumnName;
			col.Caption = colInfo.Caption;
			List.Add(col);
			return col;
		}
		public TreeListColumn Insert(int index) {
			// A negative index becomes 0, and an index at or past the end appends instead.
			if (index < 0) index = 0;
			if(index >= Count) return Add();
			TreeListColumn col = CreateColumn();
			// Cleared here because the columns after index move up one; Changed does not clear
			// them for a non-null column.
			ClearAbsoluteIndexes();
			List.Insert(index, col);
			return col;
		}
		public virtual void Remove(TreeListColumn column) {
			List.Remove(column);
		}
		public int IndexOf(TreeListColumn column) {
			return List.IndexOf(column);
		}
		/// <summary>
		/// The Add event for each column is suppressed by the lock, so the whole batch raises one
		/// Refresh.
		/// </summary>
		public virtual void AddRange(TreeListColumn[] columns) {
			BeginUpdate();
			try {
				foreach(TreeListColumn column in columns)
					List.Add(column);
			}
			finally {
				EndUpdate();
			}
		}
		protected virtual TreeListColumn CreateColumn() { return new TreeListColumn(); }
		protected virtual void BeginUpdate() { updateCounter ++; }
		protected virtual void EndUpdate() {
			// Only the outermost EndUpdate notifies, and its null column also makes Changed clear
			// the absolute indexes.
			if (--updateCounter == 0) 
				Changed(CollectionChangeAction.Refresh, null);
		}
		protected override void OnInsertComplete(int index, object value) {
			TreeListColumn column = value as TreeListColumn;
			SetOwner(column, this);
			Changed(CollectionChangeAction.Add, column);
		}
		/// <summary>
		/// Runs before the base list is emptied and disposes each column from last to first; no
		/// Remove events are raised for a clear.
		/// </summary>
		protected override void OnClear() {
			for(int i = this.List.Count - 1; i >= 0; i--) 
				this[i].Dispose();
		}
		protected override void OnRemoveComplete(int index, object value) {
			TreeListColumn column = value as TreeListColumn;
			SetOwner(column, null);
			ClearAbsoluteIndexes();
			Changed(CollectionChangeAction.Remove, column);
		}
		private void SetOwner(TreeListColumn column, TreeListColumnCollection owner) {
			column.columns = owner;
		}
		/// <summary>
		/// Moves the column inside InnerList, which skips the insert and remove hooks, so its owner
		/// stays set and only one Refresh is raised. The target is clamped to 0..Count, then
		/// clamped again after the removal shrinks Count: with 3 columns and value 5, value becomes
		/// 3, then 2, and the column ends last.
		/// </summary>
		protected internal virtual void SetItemIndex(TreeListColumn column, int value) {
			if(value < 0) value = 0;
			if(value > Count) value = Count;
			int oldIndex = IndexOf(column);
			// A column not in the collection, or already at the target, leaves everything
			// unchanged.
			if(oldIndex < 0 || oldIndex == value) return;
			InnerList.RemoveAt(oldIndex);
			if(value > Count) value = Count;
			InnerList.Insert(value, column);
			ClearAbsoluteIndexes();
			Changed(CollectionChangeAction.Refresh, null);
		}
		protected virtual void ClearAbsoluteIndexes() {
			foreach(TreeListColumn column in this)
				column.absoluteIndex = -1;
		}
		protected internal virtual void Changed(CollectionChangeAction action, TreeListColumn column) {
			// Events raised while locked are dropped, not queued; the Refresh from EndUpdate
			// stands for them.
			if(IsLockUpdate) return; 
			if(column == null)  ClearAbsoluteIndexes();
			if(CollectionChanged != null)
				CollectionChanged(this, new CollectionChangeEventArgs(action, column));
		}
		protected bool IsLockUpdate { get { return updateCounter != 0; } }
	}
}
