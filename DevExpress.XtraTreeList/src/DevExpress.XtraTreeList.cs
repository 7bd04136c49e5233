/*
 * Maps tree nodes to visible row positions and back, moves focus and expands or collapses nodes,
 * and keeps scrolling, layout and painting in step with those changes. Row positions are counted
 * depth-first, and a child counts only when every ancestor is expanded; most whole-tree walks go
 * through nodesIterator with an operation object that collects a result. Shared fields such as
 * focusedNode, focusedRowIndex, topVisibleNodeIndex, rowCount and rowAsFooterCount are changed
 * together by the move and focus methods. BeginUpdate and EndUpdate nest through lockUpdate so
 * that layout is recalculated once, at the outermost EndUpdate, and lockScrollUpdate separately
 * holds back scroll bar updates.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Security;
using System.Security.Permissions;
using DevExpress.XtraPrinting;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Drawing;
using DevExpress.XtraTreeList.Printing;
using DevExpress.XtraTreeList.ViewInfo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Templates;
using DevExpress.XtraTreeList.Win32;
using DevExpress.Utils.Design;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.MultiColumnTooltip;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Painter;
using DevExpress.XtraTreeList.Handler;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Serializing.Helpers; 
using DevExpress.XtraTreeList.Localization;
using DevExpress.XtraEditors.Repository.MaskUI;
using DevExpress.XtraTreeList.Serializing;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraTreeList.Accessibility;
using DevExpress.Utils.Drawing.Helpers;

using DevExpress.Utils.Text;
using DevExpress.Data;
using DevExpress.Accessibility;
using DevExpress.Utils;

using DevExpress.Utils.Registrator;

namespace DevExpress.XtraTreeList {
	public partial class TreeList : EditorContainer, IPrintable, IBasePrintable, IXtraSerializable, INavigatableControl, IToolTipControlClient {
		#region API
		/// <summary>
		/// Root indices bound the walk; when from's root lies after to's root, or from's root is
		/// not in Nodes, the result is 0. Roots are visited from to's root back to from's root. A
		/// root strictly between them adds its whole expanded subtree as measured by
		/// TreeListOperationGroupNodesCount, plus one. From's root adds only the part after from,
		/// and to's root adds only the part before to. When both share a root, the result is the
		/// measure before to minus the measure before from.
		/// </summary>
		protected int GetVisibleParentNodesCount(TreeListNode from, TreeListNode to) {
			TreeListNode fromRootNode = from.RootNode;
			TreeListNode toRootNode = to.RootNode;
			int fromIndex = Nodes.IndexOf(fromRootNode);
			int toIndex = Nodes.IndexOf(toRootNode);
			if(fromIndex > toIndex || fromIndex == -1) return 0;
			TreeListOperationGroupNodesCount op = new TreeListOperationGroupNodesCount();
			for(int n = toIndex; n >= fromIndex; n--){
				TreeListNode node = (TreeListNode)Nodes[n];
				if(node == fromRootNode || node == toRootNode) {
					if(fromRootNode == toRootNode) {
						TreeListOperationGroupNodesCount op1 = new TreeListOperationGroupNodesCount();
						GetTopParents(fromRootNode, from, op1);
						int temp = op1.Count;
						op1.Count = 0;
						GetTopParents(toRootNode, to, op1);
						return op1.Count - temp;
					}
					else {
						// The measure up to from is taken first and then subtracted from the
						// measure over the whole root, leaving only what follows from. The reset
						// to 1 or 0 counts the root itself only when it is expanded.
						if(node == fromRootNode) {
							TreeListOperationGroupNodesCount op1 = new TreeListOperationGroupNodesCount();
							GetTopParents(node, from, op1);
							int temp = op1.Count;
							op1.Count = (node.Expanded)? 1: 0;
							nodesIterator.DoLocalOperation(op1, (TreeListNodes)node.Nodes);
							op.Count += op1.Count - temp;
						}
						if(node == toRootNode) {
							GetTopParents(node, to, op);
						}
					}
				}
				else if(node.HasChildren && node.Expanded) {
					nodesIterator.DoLocalOperation(op, (TreeListNodes)node.Nodes);
					op.Count++;
				}
			}
			return op.Count;
		}
		/// <summary>
		/// Walks from the node up to rootNode. At each level, every expanded sibling with children
		/// that comes before the current node adds the operation's count over its children plus
		/// one. Recursion stops at rootNode or at a null parent, so rootNode's own siblings are
		/// never counted.
		/// </summary>
		void GetTopParents(TreeListNode rootNode, TreeListNode from, TreeListOperationGroupNodesCount op) {
			if(rootNode == from || from == null) return;
			int index = from.owner.IndexOf(from);
			for(int n = 0; n < index; n++) {
				TreeListNode node = (TreeListNode)from.owner[n];
				if(node.HasChildren && node.Expanded) {
					nodesIterator.DoLocalOperation(op, (TreeListNodes)node.Nodes);
					op.Count++;
				}
			}
			from = from.ParentNode;
			GetTopParents(rootNode, from, op);
		}
		/// <summary>
		/// CreateCustomNode handlers may supply their own node through the event args; a plain
		/// TreeListNode is built only when none is given.
		/// </summary>
		protected internal virtual TreeListNode CreateNode(int nodeID, TreeListNodes owner) { 
			CreateCustomNodeEventArgs node = new CreateCustomNodeEventArgs(nodeID, owner);
			RaiseCreateCustomNode(node);
			if(node.Node != null) return node.Node;
			return new TreeListNode(nodeID, owner); 
		}
		protected virtual TreeListNodesIterator CreateNodesIterator() {			return new TreeListNodesIterator(this, true);		}
		/// <summary>
		/// The paint link is attached here, so a painter from an overridden CreatePainter still
		/// gets one.
		/// </summary>
		private TreeListPainter CreatePainterCore() {
			TreeListPainter p = CreatePainter();
			p.PaintLink = CreatePaintLink();
			return p;
		}
		protected virtual PaintLink CreatePaintLink() {
			return new PaintLink(this);
		}
		protected virtual TreeListPainter CreatePainter() { return new TreeListPainter(); }
		protected virtual TreeListViewInfo CreateViewInfo() { return new TreeListViewInfo(this); }		
		protected virtual TreeListHandler CreateHandler() { return new TreeListHandler(this); }		
		protected virtual TreeListColumnCollection CreateColumns() { return new TreeListColumnCollection(this); }
		protected override EditorContainerHelper CreateHelper() {
			return new TreeListContainerHelper(this);
		}
		protected virtual DevExpress.XtraTreeList.Printing.TreeListPrinter CreatePrinter() { return new DevExpress.XtraTreeList.Printing.TreeListPrinter(this); }
		protected internal virtual void OnSelectionChanged() { handler.OnSelectionChanged(); }
		/// <summary>
		/// Runs when node has been removed from position index in its owner. Focus moves only if
		/// the focused node was node or one of its descendants. When index equals owner.Count, no
		/// sibling follows, so focus goes to the parent, or at root level to the previous sibling
		/// (null if none). For example, removing C from A,B,C at index 2 focuses B. Otherwise the
		/// sibling that moved into index gets focus.
		/// </summary>
		void CheckFocusedNodeRemoved(TreeListNode node, int index) { 
			if(FocusedNode == null) return;
			if(FocusedNode == node || FocusedNode.HasAsParent(node)) {
				focusedRowIndex = -1; 
				if(this.Nodes.Count == 0) {
					focusedNode = null;
					LayoutChanged();
					RaiseFocusedNodeChanged(node, null);
					return;
				}
				if(index == node.owner.Count) FocusedNode = (node.ParentNode == null) ? 
														(index == 0) ? null : (TreeListNode)node.owner[index - 1] : 
														 node.ParentNode;
				else FocusedNode = (TreeListNode)node.owner[index];
			} 
		}
		void CheckFocusedNode() {
			CheckFocusedNode(FocusedNode);
		}
		/// <summary>
		/// Expands every ancestor first so that the focused node has a visible index to store.
		/// </summary>
		void CheckFocusedNode(TreeListNode node) {
			if(FocusedNode == node) {
				ExpandToRoot(node);
				focusedRowIndex = GetVisibleIndexByNode(node);
			}
		}
		internal void SynchronizeNodesID(int indexFrom, int step) {
			TreeListOperation op = new TreeListOperationSynchronizeNodesID(indexFrom, step);
			nodesIterator.DoOperation(op);
		}
		void BoundSynchronizeNodesID(int indexFrom, int step, int indexTo) {
			TreeListOperation op = new TreeListOperationBoundSynchronizeNodesID(indexFrom, step, indexTo);
			nodesIterator.DoOperation(op);
		}
		/// <summary>
		/// An empty tree yields null, and RestoreNodesData ignores null, so saving and restoring an
		/// empty tree does nothing.
		/// </summary>
		protected virtual Hashtable SaveNodesData() {
			if(this.Nodes.Count == 0) return null;
			TreeListOperationSaveNodesData op = new TreeListOperationSaveNodesData();
			nodesIterator.DoOperation(op);
			return op.NodesData;
		}
		protected virtual void RestoreNodesData(Hashtable nodesData) {
			if(nodesData == null) return;
			TreeListOperationRestoreNodesData op = new TreeListOperationRestoreNodesData(nodesData);
			nodesIterator.DoOperation(op);
		}
		private int CalcRowCount() { 
			TreeListOperationCount op = new TreeListOperationCount(this);
			nodesIterator.DoOperation(op);
			return op.Count;
		}
		private int CalcAllNodesCount() {
			TreeListOperationCount op = new TreeListOperationFullCount(this);
			nodesIterator.DoOperation(op);
			return op.Count;
		}		
		/// <summary>
		/// Row 0 is always the first root node, so no expansion is needed.
		/// </summary>
		public virtual TreeListNode MoveFirst() {
			if(RowCount > 0) {
				FocusedRowIndex = 0;
				return FocusedRow.Node;
			}
			return null;
		}
		/// <summary>
		/// Moves one visible row up. If that row's node has children, they are expanded down to the
		/// last descendant, and the focus index is shifted by the number of rows this added. For
		/// example, focus at row 5 and a collapsed P with 3 leaf children at row 4: RowCount grows
		/// by 3 and focus goes to 4+3=7, P's last child. If focus did not move (already the first
		/// row), the current node is returned.
		/// </summary>
		public virtual TreeListNode MovePrev() {
			TreeListNode node, fNode = null;
			if(FocusedRow != null) {
				fNode = FocusedRow.Node;
				node = MovePrevVisible();
				if(fNode == node) return fNode;
				int rCount = RowCount;
				fNode = ExpandToLast(node.Nodes);
				if(fNode == null) fNode = node;
				FocusedRowIndex += (RowCount - rCount);
			}
			return fNode;
		}
		public virtual TreeListNode MovePrevVisible() {
			if(RowCount > 0) {
				FocusedRowIndex--;
				return FocusedRow.Node;
			}
			return null;
		}
		/// <summary>
		/// A collapsed parent is expanded first, so the next visible row is its first child.
		/// rowCount is reset so that the new rows are counted.
		/// </summary>
		public virtual TreeListNode MoveNext() {
			TreeListNode fNode = null;
			if(FocusedRow != null) {
				fNode = FocusedRow.Node;
				if(fNode.HasChildren && !fNode.Expanded) {
					fNode.Expanded = true;
					RowCount = -1;
				}
				fNode = MoveNextVisible();
			}
			return fNode;
		}
		public virtual TreeListNode MoveNextVisible() {
			if(RowCount > 0) {
				FocusedRowIndex++;
				return FocusedRow.Node;
			}
			return null;
		}
		/// <summary>
		/// Expands the chain of last children from the last root so that the final row is the
		/// deepest last node, then focuses it.
		/// </summary>
		public virtual TreeListNode MoveLast() {
			TreeListNode node = ExpandToLast(this.Nodes);
			this.FocusedRowIndex = RowCount - 1;
			return node;
		}
		public virtual TreeListNode MoveLastVisible() {
			if(RowCount > 0) {
				FocusedRowIndex = RowCount - 1;
				return FocusedRow.Node;
			}
			return null;
		}
		/// <summary>
		/// Expands the owning parent, then follows the last child downward, expanding each node
		/// that has children. Returns null for an empty collection. BeginUpdate/EndUpdate collapse
		/// all the expansions into one layout pass.
		/// </summary>
		protected internal TreeListNode ExpandToLast(TreeListNodes nodes) {
			TreeListNode lastNode = null; 
			BeginUpdate();
			try {
				if(nodes.ParentNode != null) nodes.ParentNode.Expanded = true;
				if(nodes.Count > 0) {
					lastNode = (TreeListNode)nodes[nodes.Count - 1];
					TreeListNode node = lastNode;
					while(node != null) {
						if(node.HasChildren) {
							node.Expanded = true;
							lastNode = node.Nodes.LastNode;
							node = lastNode;							
						} else node = null;
					}
				}
				rowCount = -1;
			}
			finally { EndUpdate(); }
			return lastNode;
		}
		/// <summary>
		/// Nodes that can be loaded on demand are loaded first, so that the expansion reaches the
		/// whole tree. The row index is written to the field because the focused node is unchanged;
		/// only its row number shifts.
		/// </summary>
		public virtual void FullExpand() {
			if(CanForceLoadNodes)
				UpdateDataSource(true);
			if(this.Nodes.Count > 0) {
				TreeListOperationCollapseExpand op = new TreeListOperationCollapseExpand(true);
				BeginUpdate();
				lockScrollUpdate++;
				try {
					rowCount = -1;
					nodesIterator.DoOperation(op);
					focusedRowIndex = GetVisibleIndexByNode(FocusedNode);
				}
				finally {
					lockScrollUpdate--;
					EndUpdate();
				}
			}
		}
		/// <summary>
		/// After a full collapse only root rows remain. A focused child would be hidden, so focus
		/// moves to its root, whose index in Nodes is also its visible row. FocusedNodeChanged is
		/// raised only when the root differs from the previously focused node.
		/// </summary>
		public virtual void FullCollapse() {
			if(this.Nodes.Count > 0) {
				TreeListNode oldFocusedRoot = FocusedNode;
				TreeListNode newFocusedRoot = (oldFocusedRoot == null) ? null : oldFocusedRoot.RootNode;
				TreeListOperationCollapseExpand op = new TreeListOperationCollapseExpand(false);
				BeginUpdate();
				lockScrollUpdate++;
				try {
					rowCount = -1;
					nodesIterator.DoOperation(op);
					FocusedRowIndex = this.Nodes.IndexOf(newFocusedRoot);
				}
				finally {
					lockScrollUpdate--;
					EndUpdate();
				}
				if(newFocusedRoot != oldFocusedRoot) RaiseFocusedNodeChanged(oldFocusedRoot, newFocusedRoot);
			}
		}
		/// <summary>
		/// A null node means the whole tree, and a node without children has nothing to expand.
		/// </summary>
		public virtual void FullExpandNode(TreeListNode node) {
			if(node == null) {
				FullExpand();
				return;
			}
			if(!node.HasChildren) return;
			TreeListOperationCollapseExpand op = new TreeListOperationCollapseExpand(true);
			BeginUpdate();
			lockScrollUpdate++;
			try {
				rowCount = -1;
				node.Expanded = true;
				nodesIterator.DoLocalOperation(op, node.Nodes);
				focusedRowIndex = GetVisibleIndexByNode(FocusedNode);
			}
			finally {
				lockScrollUpdate--;
				EndUpdate();
			}
		}
		/// <summary>
		/// Returns the current row unchanged for the already focused node or for a node from
		/// another TreeList. Otherwise the node is expanded into view and scrolled to, and it gets
		/// focus only when its index is a valid row. A null node returns -1.
		/// </summary>
		public virtual int SetFocusedNode(TreeListNode node) {
			if(node == focusedNode) return FocusedRowIndex;
			if(node != null && node.TreeList != this) return FocusedRowIndex;
			int index = MakeNodeVisible(node);
			if(index > -1 && index < RowCount) FocusedRowIndex = index;
			return index;
		}
		/// <summary>
		/// Sets the field only, with no scrolling, layout or events; nodes from another TreeList
		/// are ignored.
		/// </summary>
		internal void PresetFocusedNode(TreeListNode precomputedNode) {
			if(precomputedNode != null && precomputedNode.TreeList != this) return;
			focusedNode = precomputedNode;
		}
		/// <summary>
		/// A node above the top row becomes the top row. Otherwise it scrolls just far enough to
		/// make it the last visible row. For example, top 10 with 5 visible rows shows rows 10..14,
		/// and index 17 moves top to 13. rowAsFooterCount is set only for the visible-count
		/// calculation and then cleared.
		/// </summary>
		public virtual int MakeNodeVisible(TreeListNode node) {
			if(node == null) return -1;
			ExpandToRoot(node);
			int index = GetVisibleIndexByNode(node);
			if(index < 0) return index;
			if(index < TopVisibleNodeIndex) {
				TopVisibleNodeIndex = index;
			}
			else {
				rowAsFooterCount = GetRowsAsFootersCount(TopVisibleNodeIndex, index);
				int visibleCount = this.ViewInfo.CalcVisibleNodeCount(GetNodeByVisibleIndex(TopVisibleNodeIndex), TopVisibleNodeIndex);
				if(TopVisibleNodeIndex + visibleCount <= index)
					TopVisibleNodeIndex = index - visibleCount + 1;
				rowAsFooterCount = 0;
			}
			CheckIncreaseVisibleRows();
			return index;
		}
		protected internal virtual void CheckIncreaseVisibleRows() {
			if(this.ViewInfo.RowsInfo.IncreaseVisibleRows > 0)
				TopVisibleNodeIndex-= this.ViewInfo.RowsInfo.IncreaseVisibleRows;
		}
		protected void ExpandToRoot(TreeListNode node) {
			if(node == null) return;
			BeginUpdate();
			try {
				for(TreeListNode parent = node.ParentNode; parent != null; parent = parent.ParentNode) 
					parent.Expanded = true;
			}
			finally { EndUpdate(); }
		}
		/// <summary>
		/// Counts the node itself plus every descendant reached through expanded parents, which is
		/// the number of rows its subtree fills.
		/// </summary>
		void GetVisibleNodesCount(TreeListNode node, ref int count) {
			count++;
			if(node.HasChildren && node.Expanded) {
				foreach(TreeListNode _node in node.Nodes) {
					GetVisibleNodesCount(_node, ref count);
				}
			}
		}
		/// <summary>
		/// The index is the sum of the subtree rows of earlier siblings, plus one for the parent
		/// row, plus the parent's own index. For example, with A expanded over A1 and A2, A2 gives
		/// 1 (A1) + 1 + 0 (A) = 2. A node that is not visible gives -1.
		/// </summary>
		public int GetVisibleIndexByNode(TreeListNode node) {
			if(!IsNodeVisible(node)) return -1;
			int res = 0;
			TreeListNodes nodes = node.owner;
			int index = nodes.IndexOf(node);
			for(int n = index - 1; n >= 0; n--){
				GetVisibleNodesCount(nodes[n], ref res);
			}
			node = nodes.ParentNode;			
			if(node == null) return res;
			res++;
			res += GetVisibleIndexByNode(node);
			return res;
		}	
		public TreeListNode GetNodeByVisibleIndex(int index) {
			int count = 0;
			TreeListNode res = LocateNode(this.Nodes, ref count, index);
			return res;			
		}
		/// <summary>
		/// A depth-first walk in row order. count holds the row of the node being checked, and the
		/// walk stops early once count passes index. An index below 0 or past the last row yields
		/// null.
		/// </summary>
		TreeListNode LocateNode(TreeListNodes nodes, ref int count, int index) {
			TreeListNode res = null;
			if(count > index) return res;
			foreach(TreeListNode node in nodes) {
				if(count == index) {
					res = node;
					break;
				}
				count++;
				if(node.HasChildren && node.Expanded){
					res = LocateNode(node.Nodes, ref count, index);
					if(res != null) break;
				}				
			}
			return res;
		}
		/// <summary>
		/// Returns -1 while updates are locked, and skips the index walk.
		/// </summary>
		internal int GetNodeVisibleIndexOnExpand(TreeListNode node) {
			if(IsLockUpdate) return -1;
			return GetVisibleIndexByNode(node);
		}
		public void InvokeMenuItemClick(TreeListMenuItemClickEventArgs e) {
			RaiseTreeListMenuItemClick(e);
		}
		/// <summary>
		/// Handlers may swap the menu, clear it or set Allow to false; any of these stops it from
		/// showing.
		/// </summary>
		internal void DoShowTreeListMenu(TreeListMenu menu, Point p) {
			TreeListMenuEventArgs args = new TreeListMenuEventArgs(menu, p, true);
			RaiseShowTreeListMenu(args);
			if(args.Menu == null || !args.Allow) return; 
			args.Menu.Show(p);
		}	
		/// <summary>
		/// The tree's key handling runs only when no editor key handler has already handled the
		/// key.
		/// </summary>
		protected override void RaiseEditorKeyDown(KeyEventArgs e) {
			base.RaiseEditorKeyDown(e);
			if(e.Handled) return;
			e.Handled = handler.ProcessChildControlKey(e);
		}
		/// <summary>
		/// Arrow keys are always input for the control. Tab is refused when CanUseTab is false, so
		/// the form moves focus as usual; otherwise the base answer is kept.
		/// </summary>
		protected override bool IsInputKey(Keys key) {
			bool res = base.IsInputKey(key);
			switch(key) {
				case Keys.Right:
				case Keys.Left: 
				case Keys.Up:
				case Keys.Down: 
					res = true;
					break;
				case Keys.Tab:
					if(!CanUseTab) res = false;
					break;
			}
			return res; 
		}
		protected override bool IsInputChar(char charCode) {
			return true;
		}
		/// <summary>
		/// Returning false keeps these keys from the form's dialog processing so they reach the
		/// control. Enter and Escape are kept only while a cell is being edited, so the editor can
		/// accept or cancel.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData) {
			Keys key = keyData & Keys.KeyCode;
    		if(key == Keys.Down || key == Keys.Up || key == Keys.Left || key == Keys.Right) 
				return false;
			if(key == Keys.Tab && CanUseTab)
				return false;
			if(key == Keys.Enter || key == Keys.Escape) {
				if(State == TreeListState.Editing)
					return false;
			}
			return base.ProcessDialogKey(keyData);
		}
		public void SetDefaultViewOptions() {
			ViewOptions = ViewOptionsFlags.AutoWidth | ViewOptionsFlags.ShowButtons | 
				ViewOptionsFlags.ShowColumns | ViewOptionsFlags.ShowHorzLines | 
				ViewOptionsFlags.ShowIndicator | ViewOptionsFlags.ShowRoot | 
				ViewOptionsFlags.ShowVertLines | ViewOptionsFlags.ShowFocusedFrame;
		}
		public void SetDefaultBehaviorOptions() {
			BehaviorOptions = BehaviorOptionsFlags.Editable | BehaviorOptionsFlags.MoveOnEdit | 
				BehaviorOptionsFlags.ExpandNodeOnDrag | BehaviorOptionsFlags.ShowToolTips | 
				BehaviorOptionsFlags.ResizeNodes | BehaviorOptionsFlags.AutoSelectAllInEditor | 
				BehaviorOptionsFlags.AutoNodeHeight | BehaviorOptionsFlags.AutoChangeParent | 
				BehaviorOptionsFlags.CloseEditorOnLostFocus | BehaviorOptionsFlags.KeepSelectedOnClick | 
				BehaviorOptionsFlags.SmartMouseHover;
		}
		public void SetDefaultPrintOptions() {
			PrintOptions = PrintOptionsFlags.PrintPageHeader | PrintOptionsFlags.PrintReportFooter | 
				PrintOptionsFlags.PrintTree | PrintOptionsFlags.PrintTreeButtons | 
				PrintOptionsFlags.PrintImages | PrintOptionsFlags.PrintHorzLines | 
				PrintOptionsFlags.PrintVertLines | PrintOptionsFlags.AutoWidth | 
				PrintOptionsFlags.AutoRowHeight;
		}
		/// <summary>
		/// Calls nest, and only the EndUpdate that brings the counter back to zero runs
		/// LayoutChanged.
		/// </summary>
		public virtual void BeginUpdate() {
			lockUpdate++;
		}
		public virtual void EndUpdate() {
			if(--lockUpdate == 0) {
				LayoutChanged();
			}
		}
		/// <summary>
		/// Lowers the counter without the layout pass that EndUpdate would trigger.
		/// </summary>
		public virtual void CancelUpdate() {
			lockUpdate--;
		}
		public virtual void BeginSort() {
			BeginUpdate();
			lockSort++;
		}
		/// <summary>
		/// EndUpdate runs before the sort, so sorting happens only once the outermost EndSort
		/// lowers lockSort to zero.
		/// </summary>
		public virtual void EndSort() {
			EndUpdate();
			if(--lockSort == 0) DoSort(Nodes);
		}
		/// <summary>
		/// Invalidating the view info first makes the repaint recalculate layout.
		/// </summary>
		public override void Refresh() {
			this.ViewInfo.IsValid = false;
			base.Refresh();
		}
		protected bool IsLockUpdate { get { return lockUpdate != 0;}}
		/// <summary>
		/// The editor is hidden even while updates are locked or during initialization; only the
		/// recalculation is skipped.
		/// </summary>
		public virtual void LayoutChanged() {
			HideEditor();
			if(IsLockUpdate || IsIniting || TreeListDisposing) return;
			NormalizeVisibleColumnIndices();
			this.ViewInfo.IsValid = false; 
			UpdateLayout();
			navigationHelper.UpdateButtons();
			Invalidate();
		}
		protected virtual void UpdateLayout() {
			if(this.ViewInfo.IsValid || IsLockUpdate) return;
			viewInfo.CalcViewInfo();
			UpdateScrollBars();
		}
		/// <summary>
		/// Each bar is updated twice because showing one bar shrinks the client area, which can
		/// make the other bar necessary; the second pass settles this. If either bar's visibility
		/// changed, columns are refitted and the layout is rebuilt. The lockScrollUpdate guard ends
		/// the nested call early, which stops endless recursion.
		/// </summary>
		void UpdateScrollBars() {
			if(IsLockUpdate || lockScrollUpdate != 0) return;
			bool oldHScrollVisible, oldVScrollVisible;
			lockScrollUpdate++;
			try {
				oldHScrollVisible = scrollInfo.HScrollVisible;
				oldVScrollVisible = scrollInfo.VScrollVisible;
				UpdateHScrollBar();
				UpdateVScrollBar();
				UpdateHScrollBar();
				UpdateVScrollBar();
				if(oldHScrollVisible != scrollInfo.HScrollVisible || 
					oldVScrollVisible != scrollInfo.VScrollVisible) {
					viewInfo.SummaryFooterInfo.NeedsRecalcRects = true;
					FitColumns();
					LayoutChanged();
					scrollInfo.ClientRect = Rectangle.Empty;
				}
				scrollInfo.ClientRect = viewInfo.CalcScrollRect(viewInfo.ViewRects.Window);
				viewInfo.CalcBeyondScrollSquare();
			}
			finally {
				lockScrollUpdate--;
			}
		}
		/// <summary>
		/// A hidden horizontal bar resets LeftCoord to 0 so that no columns stay scrolled out of
		/// view.
		/// </summary>
		void UpdateHScrollBar() {
			scrollInfo.HScrollVisible = IsNeededHScrollBar; 
			if(scrollInfo.HScrollVisible) {
				scrollInfo.HScrollRange = viewInfo.ViewRects.ColumnTotalWidth; 
				scrollInfo.HScroll.SmallChange = 1;
				scrollInfo.HScroll.LargeChange = (viewInfo.ViewRects.Client.Width > 0)? viewInfo.ViewRects.Client.Width : 0;
				scrollInfo.HScrollPos = LeftCoord;
				scrollInfo.CheckHScroll();
			}
			else LeftCoord = 0;
		}
		/// <summary>
		/// The range covers the last row plus extra lines for row footers that are cut off.
		/// LargeChange is kept at least 1, even when no full row fits.
		/// </summary>
		void UpdateVScrollBar() {
			scrollInfo.VScrollVisible = IsNeededVScrollBar;
			if(scrollInfo.VScrollVisible) {
				scrollInfo.VScrollRange = Math.Max(0, RowCount - 1 + LowestRowFooterLines);
				scrollInfo.VScrollPos = TopVisibleNodeIndex;
				int visibleRowCount = viewInfo.VisibleRowCount;
				if(visibleRowCount < 1) visibleRowCount = 1;
				scrollInfo.VScroll.LargeChange = visibleRowCount;
			}
		}
		/// <summary>
		/// Extra scroll lines are added only when row footer summaries are shown and the last row
		/// is on screen with footer lines below the view. These lines are converted into row-height
		/// units. For example, 2 hidden lines with a footer height of 20 and a row height of 16
		/// give 2 * round(1.25) = 2.
		/// </summary>
		int LowestRowFooterLines {
			get {
				if(!IsSetOption(ViewOptionsFlags.ShowRowFooterSummary)) return 0;
				RowsInfo rowsInfo = viewInfo.RowsInfo;
				int count = rowsInfo.Rows.Count;
				if(count > 0 && ((RowInfo)rowsInfo.Rows[count - 1]).VisibleIndex == RowCount - 1) {
					int unViewCounts = rowsInfo.GetUnvisibleRowFooterLinesCount((RowInfo)rowsInfo.Rows[count - 1], 
						viewInfo.ViewRects.Rows.Bottom);
					return unViewCounts * Convert.ToInt32((float)viewInfo.RC.groupFooterHeight / (float)viewInfo.RowHeight);
				}
				return 0;
			}
		}
		/// <summary>
		/// Clamps the new top so that the last page stays full. For example, with 100 rows, 20
		/// visible and no footer lines, a request of 90 becomes 80. The lower bound of 0 covers
		/// trees with fewer rows than fit. rowAsFooterCount is added only after the equality check.
		/// </summary>
		void InternalSetTopVisibleNodeIndex(int newTopVisibleNodeIndex) {
			if(newTopVisibleNodeIndex + viewInfo.VisibleRowCount >= RowCount + LowestRowFooterLines) {
				newTopVisibleNodeIndex = RowCount +  LowestRowFooterLines - viewInfo.VisibleRowCount;
			}
			if(newTopVisibleNodeIndex < 0) newTopVisibleNodeIndex = 0;
			if(newTopVisibleNodeIndex == TopVisibleNodeIndex) return;
			topVisibleNodeIndex = newTopVisibleNodeIndex + rowAsFooterCount;
			DoTopVisibleNodeIndexChanged();
		}
		/// <summary>
		/// The open editor is closed before the scroll repaint; while initializing, nothing is
		/// painted or raised.
		/// </summary>
		void DoTopVisibleNodeIndexChanged() {
			CloseEditor();
			if(IsIniting) return;
			Refresh();
			RaiseTopVisibleNodeIndexChanged();
		}
		/// <summary>
		/// With single selection, the focused node is the selection. With multi-select, the
		/// selection is seeded only when empty, and CancelUpdate keeps that change from triggering
		/// a layout pass.
		/// </summary>
		void CheckFocusedNodeSelected() {
			if(!IsSetOption(BehaviorOptionsFlags.MultiSelect)) { 
				Selection.InternalSet(FocusedNode);
				return;
			}
			if(Selection.Count == 0) {
				BeginUpdate();
				try {
					Selection.Set(FocusedNode);
				}
				finally { CancelUpdate(); }
			}
		}
		/// <summary>
		/// The CanFocusNode veto comes before any state changes. The order that follows is: close
		/// the editor, store the new row and node, sync the selection, scroll the focused row into
		/// view, repaint the changed rows, sync Position to the node Id (0 when none), raise events
		/// and sort.
		/// </summary>
		void InternalSetFocusedRowIndex(int newFocusedRowIndex) {
			TreeListNode newNode = GetNodeByVisibleIndex(newFocusedRowIndex);
			if(!CanFocusNode(FocusedNode, newNode)) return;
			CloseEditor();
			int oldFocusedRowIndex = focusedRowIndex;
			focusedRowIndex = newFocusedRowIndex;
			int oldTopVisibleNodeIndex = TopVisibleNodeIndex;
			int oldSelectedNodesCount = this.Selection.Count;
			focusedNode = newNode;
			CheckFocusedNodeSelected();
			rowAsFooterCount = GetRowsAsFootersCount(oldFocusedRowIndex, newFocusedRowIndex);
			if(TopVisibleNodeIndex + viewInfo.VisibleRowCount <= FocusedRowIndex) 
				TopVisibleNodeIndex = FocusedRowIndex - viewInfo.VisibleRowCount + 1;
			if(FocusedRowIndex < TopVisibleNodeIndex) TopVisibleNodeIndex = FocusedRowIndex;
			rowAsFooterCount = 0;
			UpdateFocusedRowInfo(oldFocusedRowIndex, oldTopVisibleNodeIndex, oldSelectedNodesCount);
			Position = FocusedNode != null ? FocusedNode.Id : 0;
			navigationHelper.UpdateButtons();
			RaiseAfterFocusNode(FocusedNode);
			RaiseFocusedNodeChanged(oldFocusedRowIndex, newFocusedRowIndex);
			DoSort(Nodes);
		}
		/// <summary>
		/// The cheap repaint is done only when the layout is valid, updates are not locked and the
		/// view did not scroll. Row info slots are visible index minus top. If the old row is on
		/// screen, focus moves between the two row infos and both are invalidated; otherwise the
		/// view info marks the new row.
		/// </summary>
		void UpdateFocusedRowInfo(int oldfocusedRowIndex, int oldTopVisibleNodeIndex, int selectedCount) { 
			if(IsLockUpdate) return;
			if(oldTopVisibleNodeIndex != TopVisibleNodeIndex) return;
			if(!this.ViewInfo.IsValid) return;
			int oldInfoIndex = oldfocusedRowIndex - TopVisibleNodeIndex;
			if(oldInfoIndex < viewInfo.RowsInfo.Rows.Count && oldInfoIndex > -1) {
				RowInfo oldInfo = (RowInfo)viewInfo.RowsInfo.Rows[oldInfoIndex];
				if(FocusedRowIndex - TopVisibleNodeIndex > -1) {
					RowInfo newInfo = (RowInfo)viewInfo.RowsInfo.Rows[FocusedRowIndex - TopVisibleNodeIndex];
					viewInfo.ChangeFocusedRow(newInfo, oldInfo);
					Invalidate(newInfo.Bounds);
				}
				Invalidate(oldInfo.Bounds);
			}
			else {
				Rectangle r = viewInfo.SetFocusedRowActive(FocusedRowIndex, HasFocus);
				Invalidate(r);
			}
			// With more than one node selected before the move, selection highlighting may have
			// changed on many rows, so the row infos are rebuilt.
			if(selectedCount > 1) RefreshRowsInfo();
		}
		/// <summary>
		/// Children are sorted before their own level, recursively, so that every expanded level
		/// follows nodesComparer.
		/// </summary>
		void SortNodes(TreeListNodes nodes) {
			foreach(TreeListNode node in nodes) {
				if(node.HasChildren) SortNodes(node.Nodes);
			}
			nodes.SortNodes(nodesComparer);
		}
		/// <summary>
		/// Row infos are rebuilt and only the rows area is repainted; nothing happens while updates
		/// are locked.
		/// </summary>
		protected internal void RefreshRowsInfo() {
			if(IsLockUpdate) return;
			viewInfo.RowsInfo.Clear();
			viewInfo.BriefCalcRowsInfo();
			Invalidate(viewInfo.ViewRects.Rows);
		}
		#endregion 
	}
}
