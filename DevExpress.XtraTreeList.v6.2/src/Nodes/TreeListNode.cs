/*
 * Nodes form a tree in which each TreeListNode sits in an owner TreeListNodes list and holds its
 * own child list. Parent, level, root and siblings are not stored; they are derived by walking the
 * owner and ParentNode links. State setters skip unchanged values and report changes to the tree
 * list, which also decides expansion, selection and focus, and holds cell values keyed by node id.
 * Public add, remove and clear calls are passed to the tree list, while the internal methods
 * change the list directly and fix owner links. TreeListNodesIterator walks the tree depth first,
 * letting a TreeListOperation choose at each node whether to descend or stop, and finds the
 * neighbouring visible node in drawing order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList.Nodes {
	/// <summary>
	/// One node of the tree: its place (owner list, parent, child list), its state (expanded,
	/// selected, check state, visibility) and its cell values, which it reads and writes through
	/// the tree list's data layer by node id.
	/// </summary>
	public class TreeListNode : ICloneable {
		/// <summary>
		/// Null while the node is detached; TreeList and ParentNode then return null and Index
		/// returns -1. It is internal so that the tree list and the iterator can relink nodes.
		/// </summary>
		internal TreeListNodes owner;
		int id;
		TreeListNodes nodes;
		bool expanded, hasChildren, visible = true;
		int imageIndex = -1, selectImageIndex = -1, stateImageIndex = -1;
		object tag, data;
		CheckState checkState = CheckState.Unchecked;
		internal bool hasClones;
		public TreeListNode(int id, TreeListNodes owner) {
			this.id = id;
			this.owner = owner;
			// The child list gets the owner's tree list, or null when detached; SetNodesTreeList
			// updates it once the node is added to a list.
			this.nodes = new TreeListNodes(owner == null ? null : owner.TreeList, this);
		}
		public int Id { get { return id; } }
		internal void SetId(int newId) { id = newId; }
		public TreeList TreeList { get { return owner == null ? null : owner.TreeList; } }
		public TreeListNodes Owner { get { return owner; } }
		public TreeListNodes Nodes { get { return nodes; } }
		public TreeListNode ParentNode { get { return owner == null ? null : owner.ParentNode; } }
		public TreeListNode RootNode {
			get { TreeListNode n = this; while(n.ParentNode != null) n = n.ParentNode; return n; }
		}
		public int Level {
			// Counts ancestors: a root node is level 0 and its child is level 1.
			get { int level = 0; for(TreeListNode n = ParentNode; n != null; n = n.ParentNode) level++; return level; }
		}
		/// <summary>True when a node has children or is marked to have them (the button shows before they are loaded).</summary>
		public virtual bool HasChildren {
			// The flag is ORed with the child count, so setting it false on a node with loaded
			// children still reads true.
			get { return hasChildren || nodes.Count > 0; }
			set {
				if(hasChildren == value) return;
				hasChildren = value;
				// The node collapses only when no children are loaded, so clearing the flag leaves
				// a node with children expanded.
				if(!value && nodes.Count == 0) expanded = false;
				Changed(NodeChangeTypeEnum.HasChildren);
			}
		}
		/// <summary>Expanding asks the tree list first (BeforeExpand/BeforeCollapse); a forbidden change leaves the node as it was.</summary>
		public virtual bool Expanded {
			get { return expanded; }
			set {
				if(expanded == value) return;
				TreeList tl = TreeList;
				// A detached node just stores the value, with no events.
				if(tl == null) { expanded = value; return; }
				if(!tl.OnBeforeChangeExpanded(this, value)) return;
				// The old visible index is read before the flag changes so that
				// OnAfterChangeExpanded can compare the old and new positions.
				int prevIndex = tl.GetVisibleIndexByNode(this);
				expanded = value;
				// This runs only when expanding, after the flag is set and before the after-change
				// notification.
				if(value) tl.OnVirtualTreeListNodeExpand(this);
				tl.OnAfterChangeExpanded(this, prevIndex);
			}
		}
		/// <summary>
		/// Sets the flag without asking the tree list and without raising events.
		/// </summary>
		internal void SetExpandedCore(bool value) { expanded = value; }
		public void ExpandAll() {
			// The parent is expanded before its children and collapsed after them. If BeforeExpand
			// refuses, only that node stays collapsed; the recursion still continues into its
			// children.
			Expanded = true;
			foreach(TreeListNode child in nodes) child.ExpandAll();
		}
		public void CollapseAll() {
			foreach(TreeListNode child in nodes) child.CollapseAll();
			Expanded = false;
		}
		public int ImageIndex { get { return imageIndex; } set { if(imageIndex == value) return; imageIndex = value; Changed(NodeChangeTypeEnum.ImageIndex); } }
		public int SelectImageIndex { get { return selectImageIndex; } set { if(selectImageIndex == value) return; selectImageIndex = value; Changed(NodeChangeTypeEnum.SelectImageIndex); } }
		public int StateImageIndex { get { return stateImageIndex; } set { if(stateImageIndex == value) return; stateImageIndex = value; Changed(NodeChangeTypeEnum.StateImageIndex); } }
		/// <summary>
		/// Unlike the image indexes, Tag reports a change even when the same value is assigned.
		/// </summary>
		public object Tag { get { return tag; } set { tag = value; Changed(NodeChangeTypeEnum.Tag); } }
		/// <summary>An object the program keeps with the node (no cell value, nothing redrawn).</summary>
		public object Data { get { return data; } set { data = value; } }
		public CheckState CheckState {
			get { return checkState; }
			// A check change only redraws the node; it raises no Changed notification.
			set { if(checkState == value) return; checkState = value; if(TreeList != null) TreeList.InvalidateNode(this); }
		}
		/// <summary>
		/// Indeterminate reads as false, and the setter only ever sets Checked or Unchecked.
		/// </summary>
		public bool Checked { get { return checkState == CheckState.Checked; } set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; } }
		/// <summary>
		/// Reads only the node's own flag. IsVisible also applies the filter and checks that the
		/// ancestors are expanded.
		/// </summary>
		internal bool _Visible { get { return visible; } }
		/// <summary>False hides the node (filtering); its children go with it.</summary>
		public bool Visible {
			get { return visible; }
			set { if(visible == value) return; visible = value; if(TreeList != null) TreeList.LayoutChanged(); }
		}
		public bool Selected {
			get { return TreeList != null && TreeList.Selection.Contains(this); }
			set {
				TreeList tl = TreeList;
				// Does nothing when the node is detached or is already in the requested state.
				if(tl == null || Selected == value) return;
				if(value) tl.Selection.Add(this); else tl.Selection.Remove(this);
			}
		}
		public bool Focused {
			get { return TreeList != null && TreeList.FocusedNode == this; }
			// Assigning false does nothing; focus moves only when another node is focused.
			set { if(value && TreeList != null) TreeList.FocusedNode = this; }
		}
		public bool HasClones { get { return hasClones; } }
		public bool HasAsParent(TreeListNode node) {
			if(node == null) return false;
			// Only ancestors are checked, so a node is never its own parent here.
			for(TreeListNode n = ParentNode; n != null; n = n.ParentNode) if(n == node) return true;
			return false;
		}
		/// <summary>
		/// Resolves to the static IsNodeVisible: the node must pass the filtering check and every
		/// ancestor must be expanded.
		/// </summary>
		public bool IsVisible { get { return TreeList.IsNodeVisible(this); } }
		public TreeListNode FirstNode { get { return nodes.FirstNode; } }
		public TreeListNode LastNode { get { return nodes.LastNode; } }
		/// <summary>
		/// PrevNode and NextNode need an owner list; they return null for the first and last
		/// sibling.
		/// </summary>
		public TreeListNode PrevNode { get { int i = owner.IndexOf(this); return i > 0 ? owner[i - 1] : null; } }
		public TreeListNode NextNode { get { int i = owner.IndexOf(this); return i >= 0 && i < owner.Count - 1 ? owner[i + 1] : null; } }
		public TreeListNode PrevVisibleNode { get { return TreeListNodesIterator.GetPrevVisible(this); } }
		public TreeListNode NextVisibleNode { get { return TreeListNodesIterator.GetNextVisible(this); } }
		public int Index { get { return owner == null ? -1 : owner.IndexOf(this); } }
		/// <summary>The cell value of a column, a column's field name or absolute index.</summary>
		public object this[object columnID] {
			get { return GetValue(columnID); }
			set { SetValue(columnID, value); }
		}
		public virtual object GetValue(object columnID) {
			TreeList tl = TreeList;
			// A detached node has no data layer and returns null.
			return tl == null ? null : tl.Data.GetValue(id, ToColumnID(tl, columnID));
		}
		public virtual void SetValue(object columnID, object value) {
			TreeList tl = TreeList;
			if(tl == null) return;
			tl.OnSetValue(this, ToColumnID(tl, columnID), value);
		}
		/// <summary>
		/// A column passes through unchanged, and an in-range int becomes that column. Anything
		/// else, such as a field name or an out-of-range int, goes to the data layer as is.
		/// Example: with 5 columns, 2 gives Columns[2] and 7 is passed on as 7.
		/// </summary>
		static object ToColumnID(TreeList tl, object columnID) {
			TreeListColumn column = columnID as TreeListColumn;
			if(column != null) return column;
			if(columnID is int) {
				int index = (int)columnID;
				if(index >= 0 && index < tl.Columns.Count) return tl.Columns[index];
			}
			return columnID;
		}
		public string GetDisplayText(object columnID) {
			TreeList tl = TreeList;
			if(tl == null) return string.Empty;
			TreeListColumn column = columnID as TreeListColumn;
			if(column == null && columnID is string) column = tl.Columns[(string)columnID];
			if(column == null && columnID is int && (int)columnID < tl.Columns.Count) column = tl.Columns[(int)columnID];
			// Strings and ints resolved to a column are formatted by the tree list. Otherwise the
			// raw value is converted to a string, and a null value gives an empty string.
			return column == null ? Convert.ToString(GetValue(columnID)) : tl.GetNodeDisplayText(this, column);
		}
		/// <summary>
		/// Does nothing while the node is detached.
		/// </summary>
		void Changed(NodeChangeTypeEnum change) { if(TreeList != null) TreeList.InternalNodeChanged(this, change); }
		/// <summary>A copy that shares the id and state but has no children and no owner yet.</summary>
		public virtual object Clone() {
			// MemberwiseClone copies the id, state, tag and data references. Owner and child list
			// are then replaced, so the clone shares no list with the source.
			TreeListNode node = (TreeListNode)MemberwiseClone();
			node.owner = null;
			node.nodes = new TreeListNodes(TreeList, node);
			// The flag is set on the source after copying, so the clone keeps the source's earlier
			// value.
			hasClones = true;
			return node;
		}
		/// <summary>
		/// Recurses so that every list in the subtree points at the new tree list.
		/// </summary>
		internal void SetNodesTreeList(TreeList tl) { nodes.SetTreeList(tl); foreach(TreeListNode n in nodes) n.SetNodesTreeList(tl); }
	}

	/// <summary>The child nodes of one node, or the root nodes of a tree list.</summary>
	public class TreeListNodes : IEnumerable, ICollection {
		ArrayList list = new ArrayList();
		TreeList treeList;
		TreeListNode parentNode;
		public TreeListNodes(TreeList treeList) : this(treeList, null) { }
		public TreeListNodes(TreeList treeList, TreeListNode parentNode) { this.treeList = treeList; this.parentNode = parentNode; }
		public TreeList TreeList { get { return treeList; } }
		internal void SetTreeList(TreeList tl) { treeList = tl; }
		public TreeListNode ParentNode { get { return parentNode; } }
		public int Count { get { return list.Count; } }
		public TreeListNode this[int index] { get { return (TreeListNode)list[index]; } }
		public TreeListNode FirstNode { get { return list.Count == 0 ? null : (TreeListNode)list[0]; } }
		public TreeListNode LastNode { get { return list.Count == 0 ? null : (TreeListNode)list[list.Count - 1]; } }
		public int IndexOf(TreeListNode node) { return list.IndexOf(node); }
		public bool Contains(TreeListNode node) { return list.Contains(node); }
		/// <summary>
		/// Enumerates a copy, so a foreach does not fail if the list changes during the loop, and
		/// the loop does not see those changes.
		/// </summary>
		public IEnumerator GetEnumerator() { return ((ArrayList)list.Clone()).GetEnumerator(); }
		/// <summary>Adds a node for an unbound row: the data layer makes the row, the tree list the node.</summary>
		public virtual TreeListNode Add(object nodeData) {
			// The root collection has a null parentNode, so the new node is appended at root
			// level.
			return treeList.AppendNode(nodeData, parentNode);
		}
		public virtual TreeListNode Add(object[] nodeData) { return Add((object)nodeData); }
		/// <summary>
		/// Null and nodes owned by another list are ignored.
		/// </summary>
		public void Remove(TreeListNode node) { if(node != null && node.owner == this) treeList.DeleteNode(node); }
		public void RemoveAt(int index) { Remove(this[index]); }
		public void Clear() { treeList.OnClearNodes(this); }
		internal TreeListNode add(int nodeID) {
			TreeListNode node = treeList.CreateNode(nodeID, this);
			_add(node);
			return node;
		}
		/// <summary>
		/// Sets the owner, pushes the tree list down the subtree and marks the parent as having
		/// children.
		/// </summary>
		internal void _add(TreeListNode node) {
			list.Add(node);
			node.owner = this;
			node.SetNodesTreeList(treeList);
			if(parentNode != null) parentNode.HasChildren = true;
		}
		/// <summary>
		/// Unlike _add, this leaves the parent's HasChildren alone. SetNodeIndex uses it for a node
		/// that was already in this list.
		/// </summary>
		internal void _insert(int index, TreeListNode node) {
			list.Insert(index, node);
			node.owner = this;
			node.SetNodesTreeList(treeList);
		}
		/// <summary>
		/// Leaves node.owner set; callers such as MoveNodeCore and DeleteNodeCore reassign or clear
		/// it afterwards. removeAt, by contrast, clears it.
		/// </summary>
		internal void remove(TreeListNode node) { list.Remove(node); }
		internal void removeAt(int index) { TreeListNode node = this[index]; list.RemoveAt(index); node.owner = null; }
		internal void SortNodes(IComparer comparer) {
			INodesComparer c = comparer as INodesComparer;
			if(c != null) c.BeforeSort();
			// AfterSort runs even if the comparer throws, so it always pairs with BeforeSort.
			try { list.Sort(comparer); }
			finally { if(c != null) c.AfterSort(); }
		}
		/// <summary>Deletes the selected nodes of the tree list.</summary>
		public void DeleteSelectedNodes() {
			// Works on the tree list's whole selection, whatever collection it is called on, and
			// skips nodes that belong to another tree list or are detached.
			foreach(TreeListNode node in treeList.Selection) if(node.TreeList == treeList && node.owner != null) treeList.DeleteNode(node);
		}
		internal void ClearItems() { list.Clear(); }
		internal void Sort(IComparer comparer) { list.Sort(comparer); }
		public TreeListNode[] ToArray() { return (TreeListNode[])list.ToArray(typeof(TreeListNode)); }
		void ICollection.CopyTo(Array array, int index) { list.CopyTo(array, index); }
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
	}
}

namespace DevExpress.XtraTreeList.Nodes.Operations {
	/// <summary>An action run on each node of a walk; the walk asks it whether to enter children and whether to go on.</summary>
	public abstract class TreeListOperation {
		public abstract void Execute(TreeListNode node);
		/// <summary>
		/// By default every child is visited and the walk never stops early.
		/// </summary>
		public virtual bool NeedsVisitChildren(TreeListNode node) { return true; }
		public virtual bool CanContinueIteration(TreeListNode node) { return true; }
		public virtual void FinalizeOperation() { }
		public virtual bool NeedsFullIteration { get { return true; } }
	}
	/// <summary>Visits only the nodes a user can see: children of expanded, visible nodes.</summary>
	public abstract class TreeListVisibleNodeOperation : TreeListOperation {
		/// <summary>
		/// Only descent is filtered; Execute still runs on a hidden node at any level the walk
		/// reaches.
		/// </summary>
		public override bool NeedsVisitChildren(TreeListNode node) { return node.Expanded && node._Visible; }
	}

	/// <summary>Walks the nodes depth first, parents before children, and runs an operation on each.</summary>
	public class TreeListNodesIterator {
		TreeList treeList;
		bool visitHidden;
		public TreeListNodesIterator(TreeList treeList, bool visitHidden) { this.treeList = treeList; this.visitHidden = visitHidden; }
		public virtual void DoOperation(TreeListOperation operation) { DoLocalOperation(operation, treeList.Nodes); }
		public virtual void DoLocalOperation(TreeListOperation operation, TreeListNodes nodes) {
			// FinalizeOperation runs once, even when nodes is null or the walk stopped early.
			if(nodes != null) Walk(operation, nodes);
			operation.FinalizeOperation();
		}
		bool Walk(TreeListOperation operation, TreeListNodes nodes) {
			foreach(TreeListNode node in nodes) {
				// Execute runs before the stop check, so the node that ends the walk is still
				// processed. A false result returns through every level of the recursion.
				operation.Execute(node);
				if(!operation.CanContinueIteration(node)) return false;
				if(node.Nodes.Count > 0 && operation.NeedsVisitChildren(node))
					if(!Walk(operation, node.Nodes)) return false;
			}
			return true;
		}
		/// <summary>
		/// Uses only the node's own flag, not the filter or the ancestors.
		/// </summary>
		static bool Shown(TreeListNode node) { return node._Visible; }
		/// <summary>The node drawn below this one: its first visible child when expanded, else the next visible sibling of it or of an ancestor.</summary>
		public static TreeListNode GetNextVisible(TreeListNode node) {
			if(node == null) return null;
			if(node.Expanded) {
				foreach(TreeListNode child in node.Nodes) if(Shown(child)) return child;
			}
			// Climbs until a shown later sibling is found. Example: A is expanded with children B
			// and C, and D follows A. For a collapsed C there is no sibling after it, so the
			// search moves to A and returns D.
			for(TreeListNode n = node; n != null; n = n.ParentNode) {
				TreeListNodes owner = n.owner;
				// Reaching a detached node ends the search with null.
				if(owner == null) return null;
				for(int i = owner.IndexOf(n) + 1; i < owner.Count; i++) if(Shown(owner[i])) return owner[i];
			}
			return null;
		}
		/// <summary>The node drawn above this one.</summary>
		public static TreeListNode GetPrevVisible(TreeListNode node) {
			// When there is no shown earlier sibling, the parent is returned; for the first root
			// node this is null.
			if(node == null || node.owner == null) return null;
			TreeListNodes owner = node.owner;
			for(int i = owner.IndexOf(node) - 1; i >= 0; i--) {
				// Returns the deepest last shown descendant of that sibling. Example: A is
				// expanded with children B and C, C is expanded with child E, and D follows A; for
				// D this gives E.
				if(Shown(owner[i])) return GetLastVisibleDescendant(owner[i]);
			}
			return node.ParentNode;
		}
		static TreeListNode GetLastVisibleDescendant(TreeListNode node) {
			while(node.Expanded) {
				TreeListNode last = null;
				for(int i = node.Nodes.Count - 1; i >= 0; i--) if(Shown(node.Nodes[i])) { last = node.Nodes[i]; break; }
				// Stops at an expanded node whose children are all hidden or absent.
				if(last == null) break;
				node = last;
			}
			return node;
		}
	}
}
