/*
 * Supplies the tree list's nodes with records and cell values through one abstract contract,
 * TreeListData. UnboundData keeps value lists itself. ListData and DataViewData read a bound list
 * through property descriptors and build the hierarchy from key and parent fields.
 * TreeListVirtualData asks a helper for children and cell values when nodes are created or
 * expanded. Every node carries an integer id that indexes the record in the subclass's own store,
 * and reads, writes, appends and removals all go through that id. Column ids may be a column, a
 * field name or an absolute index; TreeListDataHelper resolves them to a column. Error texts live
 * in one table that Clear empties.
 */
using System;
using System.Collections;
using System.ComponentModel;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Data {
	/// <summary>A field of the data: name, caption, value type, whether it can be written.</summary>
	public class DataColumnInfo {
		/// <summary>
		/// descriptor stays null for fields built without a PropertyDescriptor, such as the unbound
		/// fields made by UnboundData.
		/// </summary>
		string columnName, caption; Type type; bool readOnly; PropertyDescriptor descriptor;
		public DataColumnInfo(string columnName, string caption, Type type, bool readOnly) : this(columnName, caption, type, readOnly, null) { }
		public DataColumnInfo(string columnName, string caption, Type type, bool readOnly, PropertyDescriptor descriptor) {
			this.columnName = columnName; this.caption = caption; this.type = type; this.readOnly = readOnly; this.descriptor = descriptor;
		}
		/// <summary>
		/// Takes the name, display name, type and read-only flag from the descriptor and keeps the
		/// descriptor for later value access.
		/// </summary>
		public DataColumnInfo(PropertyDescriptor pd) : this(pd.Name, pd.DisplayName, pd.PropertyType, pd.IsReadOnly, pd) { }
		public string ColumnName { get { return columnName; } }
		public string Caption { get { return caption; } }
		public Type Type { get { return type; } }
		public bool ReadOnly { get { return readOnly; } }
		public PropertyDescriptor PropertyDescriptor { get { return descriptor; } }
	}
	public class DataColumnInfoCollection : CollectionBase {
		public DataColumnInfo this[int index] { get { return (DataColumnInfo)List[index]; } }
		/// <summary>
		/// A linear scan with exact, case-sensitive string comparison. The first match wins, and
		/// null is returned when nothing matches.
		/// </summary>
		public DataColumnInfo this[string name] {
			get { foreach(DataColumnInfo info in List) if(info.ColumnName == name) return info; return null; }
		}
		public int Add(DataColumnInfo info) { return List.Add(info); }
		/// <summary>
		/// Same matching rule as the name indexer, returning -1 when absent. The base class uses
		/// this position as the column handle.
		/// </summary>
		public int IndexOf(string name) { for(int i = 0; i < Count; i++) if(this[i].ColumnName == name) return i; return -1; }
	}

	/// <summary>What the data layer needs of the tree list: its columns, service fields and nodes.</summary>
	public class TreeListDataHelper {
		TreeList treeList;
		public TreeListDataHelper(TreeList treeList) { this.treeList = treeList; }
		/// <summary>
		/// Only stored here. The shown code never reads it.
		/// </summary>
		bool posting;
		/// <summary>True while an editor value is being written.</summary>
		public bool Posting { get { return posting; } set { posting = value; } }
		public TreeList TreeList { get { return treeList; } }
		/// <summary>The column a cell id names: a column, a field name or an absolute index.</summary>
		public TreeListColumn GetTreeListColumnByID(object columnID) {
			// The column object itself comes first. A string goes to the tree list's name indexer,
			// an int to its index indexer, and any other id gives null.
			TreeListColumn column = columnID as TreeListColumn;
			if(column != null) return column;
			if(columnID is string) return treeList.Columns[(string)columnID];
			if(columnID is int) return treeList.Columns[(int)columnID];
			return null;
		}
	}

	/// <summary>
	/// The data behind the nodes. A node's Id is its record: the row index of a bound list, or the
	/// number of an unbound record. Cells are read and written by node id and column id.
	/// </summary>
	public abstract class TreeListData : IDisposable {
		TreeListDataHelper dataHelper;
		DataColumnInfoCollection columns = new DataColumnInfoCollection();
		/// <summary>
		/// Row errors are keyed by the node id; cell errors are keyed by the string
		/// "nodeID:handle", so node 5 and handle 2 use "5:2".
		/// </summary>
		Hashtable errors = new Hashtable();
		protected TreeListData(TreeListDataHelper dataHelper) { this.dataHelper = dataHelper; }
		public TreeListDataHelper DataHelper { get { return dataHelper; } }
		protected TreeList TreeList { get { return dataHelper.TreeList; } }
		public DataColumnInfoCollection Columns { get { return columns; } }
		public virtual bool IsUnboundMode { get { return false; } }
		public virtual IList DataList { get { return null; } }
		public virtual System.Data.DataView DataView { get { return null; } }
		public abstract object GetValue(int nodeID, object columnID);
		public abstract void SetValue(int nodeID, object columnID, object value, bool beginEdit);
		public void SetValue(int nodeID, object columnID, object value) { SetValue(nodeID, columnID, value, false); }
		public virtual object GetDataRow(int nodeID) { return null; }
		public virtual IEditableObject GetEditableObject(int nodeID) { return GetDataRow(nodeID) as IEditableObject; }
		/// <summary>
		/// The base looks up the fields collected by PopulateColumns. A null name gives null.
		/// </summary>
		public virtual DataColumnInfo GetDataColumnInfo(string name) { return name == null ? null : columns[name]; }
		public bool IsValidColumnName(string name) { return GetDataColumnInfo(name) != null; }
		/// <summary>
		/// A handle is valid within the field list; with 3 fields the valid handles are 0 to 2.
		/// </summary>
		public bool IsValidColumnHandle(int handle) { return handle >= 0 && handle < columns.Count; }
		public virtual int GetColumnHandleByFieldName(string fieldName) { return columns.IndexOf(fieldName); }
		public virtual Type GetColumnType(int handle) { return IsValidColumnHandle(handle) ? columns[handle].Type : null; }
		public virtual void PopulateColumns() { }
		/// <summary>
		/// With PopulateServiceColumns every field qualifies. Otherwise the key, parent and image
		/// index fields are left out.
		/// </summary>
		public virtual bool CanPopulate(DataColumnInfo info) {
			if(TreeList.OptionsBehavior.PopulateServiceColumns) return true;
			return info.ColumnName != TreeList.KeyFieldName && info.ColumnName != TreeList.ParentFieldName && info.ColumnName != TreeList.ImageIndexFieldName;
		}
		/// <summary>Builds the nodes of the data under a parent (null: the whole tree).</summary>
		public abstract void CreateNodes(TreeListNode parent);
		public abstract TreeListNode Append(TreeListNode parent, object nodeData);
		public abstract void Remove(TreeListNode node);
		public virtual void Clear() { errors.Clear(); }
		public virtual bool CanAdd { get { return false; } }
		public virtual bool CanRemove(TreeListNode node) { return false; }
		public virtual void SetParentRelation(TreeListNode node, TreeListNode parent) { }
		public virtual void OnColumnTypeChanged(TreeListColumn column) { }
		/// <summary>True when the currency manager says its whole list changed (position -1).</summary>
		public virtual bool CurrencyManagerWasReset(System.Windows.Forms.CurrencyManager sender, System.Windows.Forms.ItemChangedEventArgs e) { return e.Index == -1 && sender != null && sender.List != DataList; }
		/// <summary>
		/// Both null and DBNull count as no value.
		/// </summary>
		public static bool IsNull(object value) { return value == null || value is DBNull; }
		public string GetErrorText(int nodeID) { return (string)errors[nodeID]; }
		public string GetColumnErrorText(int nodeID, int columnHandle) { return (string)errors[nodeID + ":" + columnHandle]; }
		public void SetColumnErrorText(int nodeID, int columnHandle, string text) { errors[nodeID + ":" + columnHandle] = text; }
		public virtual void Dispose() { }
		/// <summary>
		/// The tree list makes the node. The id passed is the record's index in the subclass's
		/// store.
		/// </summary>
		protected TreeListNode CreateNode(int nodeID, TreeListNode parent) { return TreeList.InternalCreateNode(nodeID, parent); }
	}

	/// <summary>Records kept by the tree list itself: one value list per node, indexed by column. A node's id is its record's index, so removing a record moves the later ids down by one (the tree list renumbers the nodes to match).</summary>
	public class UnboundData : TreeListData {
		/// <summary>
		/// One ArrayList per node. Position i in a record holds the value of the column whose
		/// absolute index is i.
		/// </summary>
		ArrayList records = new ArrayList();
		public UnboundData(TreeListDataHelper dataHelper) : base(dataHelper) { }
		public override bool IsUnboundMode { get { return true; } }
		public override bool CanAdd { get { return true; } }
		public override bool CanRemove(TreeListNode node) { return true; }
		public override IList DataList { get { return records; } }
		/// <summary>
		/// The column's absolute index is its position inside each record; an unknown column gives
		/// -1.
		/// </summary>
		int IndexOf(object columnID) {
			TreeListColumn column = DataHelper.GetTreeListColumnByID(columnID);
			return column == null ? -1 : column.AbsoluteIndex;
		}
		/// <summary>Unbound fields are the tree list's columns: a column's field name, its absolute index as the handle.</summary>
		public override DataColumnInfo GetDataColumnInfo(string name) {
			// Built anew on each call from the tree list column, and never read-only.
			TreeListColumn column = name == null ? null : TreeList.Columns[name];
			return column == null ? null : new DataColumnInfo(column.FieldName, column.Caption, column.ColumnType, false);
		}
		public override int GetColumnHandleByFieldName(string fieldName) {
			TreeListColumn column = TreeList.Columns[fieldName];
			return column == null ? -1 : column.AbsoluteIndex;
		}
		/// <summary>
		/// The handle is an absolute column index. The type comes from the column's UnboundType,
		/// not from stored values.
		/// </summary>
		public override Type GetColumnType(int handle) {
			TreeListColumn column = TreeList.Columns[handle];
			return column == null ? null : TreeListColumn.UnboundTypeToType(column.UnboundType);
		}
		/// <summary>
		/// Out-of-range ids give null, which makes reads return null and writes do nothing.
		/// </summary>
		ArrayList Record(int nodeID) { return nodeID >= 0 && nodeID < records.Count ? (ArrayList)records[nodeID] : null; }
		public override object GetValue(int nodeID, object columnID) {
			ArrayList values = Record(nodeID);
			int index = IndexOf(columnID);
			// Records may be shorter than the column list. For example, a record of 2 values read
			// at position 4 gives null instead of throwing.
			if(values == null || index < 0 || index >= values.Count) return null;
			return values[index];
		}
		public override void SetValue(int nodeID, object columnID, object value, bool beginEdit) {
			int index = IndexOf(columnID);
			ArrayList values = Record(nodeID);
			if(index < 0 || values == null) return;
			while(values.Count <= index) values.Add(null);
			// The record first grows with nulls up to the column's position. For example, a record
			// of 2 values written at position 4 gains nulls at 2, 3 and 4, then 4 is set.
			// beginEdit is not used here.
			values[index] = value;
		}
		/// <summary>
		/// Returns a new array of the values, so changes to it do not reach the record.
		/// </summary>
		public override object GetDataRow(int nodeID) { ArrayList values = Record(nodeID); return values == null ? null : values.ToArray(); }
		/// <summary>
		/// Nothing to build: unbound nodes appear one at a time through Append.
		/// </summary>
		public override void CreateNodes(TreeListNode parent) { }
		ArrayList editedCopy;
		int editedID = -1;
		/// <summary>Keeps a copy of the record before an editor changes it, so the edit can be cancelled.</summary>
		public void BeginDataRowEdit(int nodeID) {
			// The clone copies the list but shares the values in it. Only one copy is held, so a
			// second call replaces the first.
			ArrayList values = Record(nodeID);
			editedID = nodeID;
			editedCopy = values == null ? null : (ArrayList)values.Clone();
		}
		public void CancelDataRowEdit() {
			// The copy is put back only if its id is still in range. Without a prior
			// BeginDataRowEdit nothing happens.
			if(editedCopy != null && editedID >= 0 && editedID < records.Count) records[editedID] = editedCopy;
			editedCopy = null; editedID = -1;
		}
		/// <summary>nodeData is an array of cell values in column order, or a single value for the first column.</summary>
		public override TreeListNode Append(TreeListNode parent, object nodeData) {
			// An object[] is copied as is, a DataRow gives its ItemArray, any other non-null
			// object becomes a one-value record, and null makes an empty record. The new id is the
			// last index: with 3 records before, the id is 3.
			ArrayList values = new ArrayList();
			object[] array = nodeData as object[];
			if(array != null) values.AddRange(array);
			else if(nodeData is System.Data.DataRow) values.AddRange(((System.Data.DataRow)nodeData).ItemArray);
			else if(nodeData != null) values.Add(nodeData);
			records.Add(values);
			return CreateNode(records.Count - 1, parent);
		}
		/// <summary>
		/// An unknown id is ignored. Otherwise the records after it move down by one.
		/// </summary>
		public override void Remove(TreeListNode node) { if(Record(node.Id) != null) records.RemoveAt(node.Id); }
		/// <summary>
		/// The base call also empties the error table.
		/// </summary>
		public override void Clear() { base.Clear(); records.Clear(); }
	}

	/// <summary>A bound list: each item is a record, its fields come from the list's property descriptors; KeyFieldName/ParentFieldName make the tree.</summary>
	public class ListData : TreeListData {
		/// <summary>
		/// properties describes every item of the list and is refilled by PopulateColumns.
		/// </summary>
		IList list;
		PropertyDescriptorCollection properties;
		/// <summary>
		/// Listening to ListChanged makes list edits reach the tree list. The fields are read at
		/// once so that lookups work right away.
		/// </summary>
		public ListData(TreeListDataHelper dataHelper, IList list) : base(dataHelper) {
			this.list = list;
			IBindingList bl = list as IBindingList;
			if(bl != null) bl.ListChanged += new ListChangedEventHandler(OnListChanged);
			PopulateColumns();
		}
		public override IList DataList { get { return list; } }
		/// <summary>
		/// An IBindingList decides through AllowNew. Any other list must be neither fixed-size nor
		/// read-only.
		/// </summary>
		public override bool CanAdd { get { IBindingList bl = list as IBindingList; return bl != null ? bl.AllowNew : !list.IsFixedSize && !list.IsReadOnly; } }
		public override bool CanRemove(TreeListNode node) { IBindingList bl = list as IBindingList; return bl != null ? bl.AllowRemove : !list.IsFixedSize && !list.IsReadOnly; }
		void OnListChanged(object sender, ListChangedEventArgs e) { TreeList.OnDataListChanged(sender, e); }
		/// <summary>
		/// Property sources are tried in order: ITypedList, then the first item's properties, then
		/// the element type of an array or IList&lt;T&gt;, else an empty set. Only browsable
		/// descriptors become fields, so an empty non-generic list yields none.
		/// </summary>
		public override void PopulateColumns() {
			Columns.Clear();
			ITypedList typed = list as ITypedList;
			if(typed != null) properties = typed.GetItemProperties(null);
			else if(list.Count > 0 && list[0] != null) properties = TypeDescriptor.GetProperties(list[0]);
			else {
				Type itemType = GetItemType(list.GetType());
				properties = itemType == null ? PropertyDescriptorCollection.Empty : TypeDescriptor.GetProperties(itemType);
			}
			foreach(PropertyDescriptor pd in properties) if(pd.IsBrowsable) Columns.Add(new DataColumnInfo(pd));
		}
		/// <summary>
		/// For example, int[] gives int and a List&lt;Customer&gt; gives Customer through
		/// IList&lt;Customer&gt;. A plain ArrayList gives null.
		/// </summary>
		static Type GetItemType(Type listType) {
			if(listType.IsArray) return listType.GetElementType();
			foreach(Type i in listType.GetInterfaces())
				if(i.IsGenericType && i.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>)) return i.GetGenericArguments()[0];
			return null;
		}
		/// <summary>
		/// Field lookups ignore case; a column id is resolved to its FieldName first.
		/// </summary>
		PropertyDescriptor Descriptor(object columnID) {
			if(columnID is string) return properties.Find((string)columnID, true);
			TreeListColumn column = DataHelper.GetTreeListColumnByID(columnID);
			return column == null || properties == null ? null : properties.Find(column.FieldName, true);
		}
		public override object GetValue(int nodeID, object columnID) {
			// An out-of-range id or an unknown field gives null.
			if(nodeID < 0 || nodeID >= list.Count) return null;
			PropertyDescriptor pd = Descriptor(columnID);
			return pd == null ? null : pd.GetValue(list[nodeID]);
		}
		/// <summary>
		/// Out-of-range ids, unknown fields and read-only fields are skipped silently.
		/// </summary>
		public override void SetValue(int nodeID, object columnID, object value, bool beginEdit) {
			if(nodeID < 0 || nodeID >= list.Count) return;
			PropertyDescriptor pd = Descriptor(columnID);
			if(pd == null || pd.IsReadOnly) return;
			object row = list[nodeID];
			IEditableObject ed = row as IEditableObject;
			// With beginEdit set, an editable row gets BeginEdit before the write. Ending that
			// edit is left to the caller.
			if(beginEdit && ed != null) ed.BeginEdit();
			pd.SetValue(row, value);
		}
		/// <summary>
		/// Returns the list item itself, not a copy.
		/// </summary>
		public override object GetDataRow(int nodeID) { return nodeID >= 0 && nodeID < list.Count ? list[nodeID] : null; }
		/// <summary>Flat when the key/parent fields are missing; else each record goes under the record whose key equals its parent value (RootValue: the roots).</summary>
		public override void CreateNodes(TreeListNode parent) {
			// Flat mode creates nodes only for a whole-tree build. With both fields present,
			// records are grouped by parent value and each group is hung under the record with
			// that key.
			TreeList tl = TreeList;
			PropertyDescriptor key = properties == null ? null : properties.Find(tl.KeyFieldName, true);
			PropertyDescriptor parentKey = properties == null ? null : properties.Find(tl.ParentFieldName, true);
			if(key == null || parentKey == null) {
				if(parent == null) for(int i = 0; i < list.Count; i++) CreateNode(i, null);
				return;
			}
			Hashtable byParent = new Hashtable();
			ArrayList roots = new ArrayList();
			Hashtable keys = new Hashtable();
			// The first record with each non-null key is indexed. A parent value can only match a
			// key found here.
			for(int i = 0; i < list.Count; i++) { object k = key.GetValue(list[i]); if(k != null && !keys.ContainsKey(k)) keys[k] = i; }
			for(int i = 0; i < list.Count; i++) {
				object p = parentKey.GetValue(list[i]);
				// A parent value counts as root when it is null, DBNull, equal to RootValue
				// (directly or by string form, so 0 and "0" match) or not a known key. For
				// example, keys 1,2,3 with parents 0,1,1 and RootValue 0 give one root with two
				// children.
				if(p == null || p is DBNull || Equals(p, tl.RootValue) || Convert.ToString(p) == Convert.ToString(tl.RootValue) || !keys.ContainsKey(p)) { roots.Add(i); continue; }
				ArrayList children = (ArrayList)byParent[p];
				if(children == null) byParent[p] = children = new ArrayList();
				children.Add(i);
			}
			// With a parent node, only that record's direct children are built, each with its own
			// subtree.
			if(parent == null) foreach(int i in roots) AddWithChildren(i, null, key, byParent, 0);
			else {
				ArrayList children = (ArrayList)byParent[key.GetValue(list[parent.Id])];
				if(children != null) foreach(int i in children) AddWithChildren(i, parent, key, byParent, 0);
			}
		}
		void AddWithChildren(int index, TreeListNode parent, PropertyDescriptor key, Hashtable byParent, int depth) {
			TreeListNode node = CreateNode(index, parent);
			// The node is created before the depth check, so a record past the limit still gets a
			// node but no children. This bounds the recursion to the record count plus one level.
			if(depth > list.Count) return;
			ArrayList children = (ArrayList)byParent[key.GetValue(list[index])];
			if(children == null) return;
			foreach(int i in children) AddWithChildren(i, node, key, byParent, depth + 1);
		}
		public override TreeListNode Append(TreeListNode parent, object nodeData) {
			if(!CanAdd) return null;
			int index;
			IBindingList bl = list as IBindingList;
			// Without data an IBindingList makes the item through AddNew, and the last index is
			// taken as its position. Otherwise Add returns the index, and -1 means the item was
			// not added.
			if(nodeData == null && bl != null) { bl.AddNew(); index = list.Count - 1; }
			else index = list.Add(nodeData);
			if(index < 0) return null;
			PropertyDescriptor key = properties == null ? null : properties.Find(TreeList.KeyFieldName, true);
			PropertyDescriptor parentKey = properties == null ? null : properties.Find(TreeList.ParentFieldName, true);
			// When the parent field is writable, it gets the parent record's key, or RootValue for
			// a root or when there is no key field.
			if(parentKey != null && !parentKey.IsReadOnly) parentKey.SetValue(list[index], parent == null || key == null ? TreeList.RootValue : key.GetValue(list[parent.Id]));
			return CreateNode(index, parent);
		}
		public override void Remove(TreeListNode node) {
			// The items after the removed one move down by one.
			if(node.Id >= 0 && node.Id < list.Count) list.RemoveAt(node.Id);
		}
		/// <summary>
		/// Moving a node rewrites its parent field: RootValue for the root level, else the new
		/// parent's key. Nothing happens when either field is missing or the parent field is
		/// read-only.
		/// </summary>
		public override void SetParentRelation(TreeListNode node, TreeListNode parent) {
			PropertyDescriptor key = properties.Find(TreeList.KeyFieldName, true);
			PropertyDescriptor parentKey = properties.Find(TreeList.ParentFieldName, true);
			if(key == null || parentKey == null || parentKey.IsReadOnly) return;
			parentKey.SetValue(list[node.Id], parent == null ? TreeList.RootValue : key.GetValue(list[parent.Id]));
		}
		public override void Dispose() {
			IBindingList bl = list as IBindingList;
			// Unsubscribing ends the list's reference to this object through the handler.
			if(bl != null) bl.ListChanged -= new ListChangedEventHandler(OnListChanged);
		}
	}

	/// <summary>A DataView: its rows are the records (through DataRowView).</summary>
	public class DataViewData : ListData {
		System.Data.DataView view;
		/// <summary>
		/// The view is passed on as the list, so its records are its DataRowView items and its
		/// fields come from its ITypedList descriptors.
		/// </summary>
		public DataViewData(TreeListDataHelper dataHelper, System.Data.DataView view) : base(dataHelper, view) { this.view = view; }
		public override System.Data.DataView DataView { get { return view; } }
	}

	/// <summary>A data source that is no list: the tree asks for children and cell values on demand (events or IVirtualTreeListData).</summary>
	public class TreeListVirtualData : TreeListData {
		/// <summary>
		/// objects holds every data object added so far, and its index is the node id. loaded marks
		/// the ids whose children have been fetched.
		/// </summary>
		TreeList.TreeListVirtualDataHelper helper;
		ArrayList objects = new ArrayList();
		Hashtable loaded = new Hashtable();
		internal TreeListVirtualData(TreeListDataHelper dataHelper, TreeList.TreeListVirtualDataHelper helper) : base(dataHelper) { this.helper = helper; }
		bool ByInterface(object node) { return node is TreeList.IVirtualTreeListData; }
		/// <summary>
		/// The path is chosen per object: objects implementing IVirtualTreeListData use the
		/// interface, others raise the event.
		/// </summary>
		IList GetChildren(object node) { return ByInterface(node) ? helper.GetChildrenViaInterface(node) : helper.GetChildrenViaEvent(node); }
		public override object GetValue(int nodeID, object columnID) {
			if(nodeID < 0 || nodeID >= objects.Count) return null;
			object node = objects[nodeID];
			TreeListColumn column = DataHelper.GetTreeListColumnByID(columnID);
			if(column == null) return null;
			return ByInterface(node) ? helper.GetCellDataViaInterface(node, column) : helper.GetCellDataViaEvent(node, column);
		}
		/// <summary>
		/// Cell values are not written back here.
		/// </summary>
		public override void SetValue(int nodeID, object columnID, object value, bool beginEdit) { }
		public override object GetDataRow(int nodeID) { return nodeID >= 0 && nodeID < objects.Count ? objects[nodeID] : null; }
		/// <summary>
		/// A whole-tree build takes the children of the data source itself as roots. Their children
		/// are not built yet, only flagged.
		/// </summary>
		public override void CreateNodes(TreeListNode parent) {
			if(parent != null) { CreateChildNodes(parent); return; }
			IList roots = GetChildren(helper.GetDataSource());
			if(roots == null) return;
			foreach(object o in roots) AddNode(o, null);
		}
		TreeListNode AddNode(object o, TreeListNode parent) {
			objects.Add(o);
			TreeListNode node = CreateNode(objects.Count - 1, parent);
			IList children = GetChildren(o);
			// Children are fetched only to set HasChildren so an expand button shows. The list is
			// not kept, so expanding fetches it again.
			node.HasChildren = children != null && children.Count > 0;
			return node;
		}
		public void CheckNodeCellsData(TreeListNode node) { }
		/// <summary>Children are made the first time a node expands.</summary>
		public void CreateChildNodes(TreeListNode node) {
			// The id is marked before fetching, so later calls return at once, even when the
			// children turn out null.
			if(loaded.ContainsKey(node.Id)) return;
			loaded[node.Id] = true;
			IList children = GetChildren(objects[node.Id]);
			if(children == null) return;
			foreach(object o in children) AddNode(o, node);
		}
		public override TreeListNode Append(TreeListNode parent, object nodeData) { return null; }
		public override void Remove(TreeListNode node) { }
		/// <summary>
		/// Ids start again from 0 after this.
		/// </summary>
		public override void Clear() { base.Clear(); objects.Clear(); loaded.Clear(); }
	}
}
