/*
 * Raises the tree list's events by looking up each delegate in the control's Events list under its
 * own key and invoking it only when something has subscribed. It routes the Windows Forms mouse,
 * keyboard, focus and drag-and-drop overrides to Handler, in most cases swallowing HideException
 * so that it ends processing quietly. It loads child nodes on demand for virtual data, and a
 * nested helper flattens columns and nodes into arrays for XML serialization and rebuilds the tree
 * from them. Two static-style helpers fetch virtual children and cell values, and work out node
 * visibility across ancestors.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.Accessibility;

using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraPrinting;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;

using DevExpress.XtraTreeList.Handler;
using DevExpress.XtraTreeList.Localization;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Printing;
using DevExpress.XtraTreeList.ViewInfo;
using System.Collections.Generic;
using DevExpress.XtraEditors.Drawing;
using System.Drawing.Design;
using DevExpress.Utils.About;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Serializing;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraTreeList {
	public partial class TreeList : EditorContainer, IPrintable, IXtraSerializable, INavigatableControl, IToolTipControlClient, ISupportLookAndFeel, IAccessibleGrid, IDXManagerPopupMenu, IXtraSerializableLayout {
		#region Events
		#region FocusedColumnChanged event
		/// <summary>
		/// Returns at once while the tree list is disposing. Accessibility clients are told about
		/// the focus change even when nobody has subscribed. Both indexes are used to index
		/// VisibleColumns, so they must be valid visible indexes whenever a handler exists and the
		/// indexes differ.
		/// </summary>
		protected virtual void RaiseFocusedColumnChanged(int newVisibleIndex, int oldVisibleIndex) {
			if(TreeListDisposing) return;
			AccessibleNotifyClients(AccessibleEvents.Focus, 10, -1);
			FocusedColumnChangedEventHandler handler = (FocusedColumnChangedEventHandler)Events[focusedColumnChanged];
			if(handler != null && newVisibleIndex != oldVisibleIndex) {
				TreeListColumn newCol = VisibleColumns[newVisibleIndex], oldCol = VisibleColumns[oldVisibleIndex];
				FocusedColumnChangedEventArgs ev = new FocusedColumnChangedEventArgs(newCol, oldCol);
				handler(this, ev);
			}
		}
		#endregion
		#region CompareNodeValues event
		/// <summary>
		/// The caller's args object goes to the handler as is, so whatever the handler writes into
		/// it can be read back by the comparing code after this returns.
		/// </summary>
		protected virtual void RaiseCompareNodeValues(CompareNodeValuesEventArgs e) {
			CompareNodeValuesEventHandler handler = (CompareNodeValuesEventHandler)Events[compareNodeValues];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region NodeDragCancel
		/// <summary>
		/// Raised with EventArgs.Empty, since the event carries no data.
		/// </summary>
		protected internal virtual void RaiseDragCancelNode() {
			EventHandler handler = (EventHandler)Events[dragCancelNode];
			if(handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		#endregion
		#region CustomizationForm
		protected virtual void RaiseShowCustomizationForm() {
			EventHandler handler = (EventHandler)Events[showCustomizationForm];
			if(handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		protected virtual void RaiseHideCustomizationForm(object sender, EventArgs e) {
			customizationForm.Disposed -= new EventHandler(RaiseHideCustomizationForm);
			customizationFormBounds = customizationForm.Bounds;
			EventHandler handler = (EventHandler)Events[hideCustomizationForm];
			if(handler != null) {
				handler(this, EventArgs.Empty);
			}
			customizationForm = null;
		}
		#endregion
		#region CustomDrawNodeIndicator event
		/// <summary>
		/// Each CustomDraw raiser from here on passes the painting code's own args instance
		/// through, so any change a handler makes to e is seen by the code that created it once the
		/// call returns.
		/// </summary>
		protected internal virtual void RaiseCustomDrawNodeIndicator(CustomDrawNodeIndicatorEventArgs e) {
			CustomDrawNodeIndicatorEventHandler handler = (CustomDrawNodeIndicatorEventHandler)Events[customDrawNodeIndicator];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region CustomDrawNodeImages event
		protected internal virtual void RaiseCustomDrawNodeImages(CustomDrawNodeImagesEventArgs e) {
			CustomDrawNodeImagesEventHandler handler = (CustomDrawNodeImagesEventHandler)Events[customDrawNodeImages];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region CustomDrawColumnHeader event
		protected internal virtual void RaiseCustomDrawColumnHeader(CustomDrawColumnHeaderEventArgs e) {
			CustomDrawColumnHeaderEventHandler handler = (CustomDrawColumnHeaderEventHandler)Events[customDrawColumnHeader];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region CustomDrawNodePreview event
		protected internal virtual void RaiseCustomDrawNodePreview(CustomDrawNodePreviewEventArgs e) {
			CustomDrawNodePreviewEventHandler handler = (CustomDrawNodePreviewEventHandler)Events[customDrawNodePreview];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region CustomDrawNodeButton event
		protected internal virtual void RaiseCustomDrawNodeButton(CustomDrawNodeButtonEventArgs e) {
			CustomDrawNodeButtonEventHandler handler = (CustomDrawNodeButtonEventHandler)Events[customDrawNodeButton];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region CustomDrawNodeCell event
		protected internal virtual void RaiseCustomDrawNodeCell(CustomDrawNodeCellEventArgs e) {
			CustomDrawNodeCellEventHandler handler = (CustomDrawNodeCellEventHandler)Events[customDrawNodeCell];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region CustomDrawFooter event
		protected internal virtual void RaiseCustomDrawFooter(CustomDrawEventArgs e) {
			CustomDrawFooterEventHandler handler = (CustomDrawFooterEventHandler)Events[customDrawFooter];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region CustomDrawRowFooter event
		protected internal virtual void RaiseCustomDrawRowFooter(CustomDrawRowFooterEventArgs e) {
			CustomDrawRowFooterEventHandler handler = (CustomDrawRowFooterEventHandler)Events[customDrawRowFooter];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region CustomDrawFooterCell event
		protected internal virtual void RaiseCustomDrawFooterCell(CustomDrawFooterCellEventArgs e) {
			CustomDrawFooterCellEventHandler handler = (CustomDrawFooterCellEventHandler)Events[customDrawFooterCell];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region CustomDrawRowFooterCell event
		protected internal virtual void RaiseCustomDrawRowFooterCell(CustomDrawRowFooterCellEventArgs e) {
			CustomDrawRowFooterCellEventHandler handler = (CustomDrawRowFooterCellEventHandler)Events[customDrawRowFooterCell];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region CustomDrawEmptyArea event
		protected internal virtual void RaiseCustomDrawEmptyArea(CustomDrawEmptyAreaEventArgs e) {
			CustomDrawEmptyAreaEventHandler handler = (CustomDrawEmptyAreaEventHandler)Events[customDrawEmptyArea];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region CustomDrawNodeIndent event
		protected internal virtual void RaiseCustomDrawNodeIndent(CustomDrawNodeIndentEventArgs e) {
			CustomDrawNodeIndentEventHandler handler = (CustomDrawNodeIndentEventHandler)Events[customDrawNodeIndent];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region CustomTreeListMenu
		/// <summary>
		/// The menu args object is passed through unchanged, so a handler's edits to it reach the
		/// code that shows the menu.
		/// </summary>
		protected virtual void RaiseShowTreeListMenu(TreeListMenuEventArgs e) {
			TreeListMenuEventHandler handler = (TreeListMenuEventHandler)Events[showTreeListMenu];
			if(handler != null) {
				handler(this, e);
			}
		}
		protected virtual void RaiseTreeListMenuItemClick(TreeListMenuItemClickEventArgs e) {
			TreeListMenuItemClickEventHandler handler = (TreeListMenuItemClickEventHandler)Events[treelistMenuItemClick];
			if(handler != null) {
				handler(this, e);
			}
		}
		#endregion
		#region LeftCoordChanged
		/// <summary>
		/// The notification events from here through EndSorting carry no data and use
		/// EventArgs.Empty.
		/// </summary>
		protected virtual void RaiseLeftCoordChanged() {
			EventHandler handler = (EventHandler)Events[leftCoordChanged];
			if(handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		#endregion
		#region TopVisibleNodeIndexChanged
		protected virtual void RaiseTopVisibleNodeIndexChanged() {
			EventHandler handler = (EventHandler)Events[topVisibleNodeIndexChanged];
			if(handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		#endregion
		#region DefaultPaintHelperChanged
		protected virtual void RaiseDefaultPaintHelperChanged() {
			EventHandler handler = (EventHandler)Events[defaultPaintHelperChanged];
			if(handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		#endregion
		#region NodesReloaded
		protected virtual void RaiseNodesReloaded() {
			EventHandler handler = (EventHandler)Events[nodesReloaded];
			if(handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		#endregion
		#region StartSorting

		protected virtual void RaiseStartSorting() {
			EventHandler handler = (EventHandler)Events[startSorting];
			if(handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		#endregion
		#region EndSorting

		protected virtual void RaiseEndSorting() {
			EventHandler handler = (EventHandler)Events[endSorting];
			if(handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		#endregion
		protected virtual void RaiseLayoutUpdated() {
			EventHandler handler = (EventHandler)Events[layoutUpdated];
			if(handler != null) {
				handler(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Same lookup pattern as above, written as a single line.
		/// </summary>
		protected virtual void RaiseLayoutUpgrade(LayoutUpgadeEventArgs e) {
			LayoutUpgadeEventHandler handler = (LayoutUpgadeEventHandler)Events[layoutUpgrade];
			if(handler != null) handler(this, e);
		}
		/// <summary>
		/// The LayoutAllowEventArgs instance is shared with the caller, so a handler's decision
		/// written into it is read by the layout-loading code.
		/// </summary>
		protected internal virtual void RaiseBeforeLoadLayout(LayoutAllowEventArgs e) {
			LayoutAllowEventHandler handler = (LayoutAllowEventHandler)Events[beforeLoadLayout];
			if(handler != null) handler(this, e);
		}

		#region FilterNode event
		/// <summary>
		/// Filter handlers work on the caller's args instance, so any result they set comes back
		/// through e.
		/// </summary>
		protected internal virtual void RaiseFilterNodeEvent(FilterNodeEventArgs e) {
			FilterNodeEventHandler handler = (FilterNodeEventHandler)Events[filterNode];
			if(handler != null) handler(this, e);
		}
		#endregion
		#endregion
		/// <summary>
		/// Handler updates before base.OnResize raises the public Resize event, so subscribers see
		/// the handler's updated state.
		/// </summary>
		protected override void OnResize(EventArgs e) {
			Handler.OnResize();
			base.OnResize(e);
		}
		/// <summary>
		/// Subscribers get MouseDown before the handler. A HideException from either one is caught
		/// and dropped, which ends this mouse-down without further processing.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e) {
			try {
				base.OnMouseDown(e);
				Handler.OnMouseDown(e);
			}
			catch(HideException) {
			}
		}
		/// <summary>
		/// The reverse order of mouse down: the handler sees the move before subscribers are
		/// notified.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e) {
			Handler.OnMouseMove(e);
			base.OnMouseMove(e);
		}
		/// <summary>
		/// Subscribers get the args returned by GetMouseUpEventArgs(e), while the handler still
		/// gets the original e.
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e) {
			try {
				base.OnMouseUp(GetMouseUpEventArgs(e));
				Handler.OnMouseUp(e);
			}
			catch(HideException) {
			}
		}
		protected override void OnDoubleClick(EventArgs e) {
			try {
				base.OnDoubleClick(e);
				Handler.OnDoubleClick();
			}
			catch(HideException) {
			}
		}
		protected override void OnMouseWheel(MouseEventArgs e) {
			Handler.OnMouseWheel(e);
			base.OnMouseWheel(e);
		}
		/// <summary>
		/// The handler is told on every call. With SmartMouseHover on, the mouseIn flag means base
		/// MouseEnter fires only once per stay, and only when the cursor really lies inside the
		/// client rectangle in screen coordinates.
		/// </summary>
		protected override void OnMouseEnter(EventArgs e) {
			Handler.OnMouseEnter(PointToClient(MousePosition));
			if(!OptionsBehavior.SmartMouseHover) {
				base.OnMouseEnter(e);
				return;
			}
			if(mouseIn) return;
			mouseIn = RectangleToScreen(ClientRectangle).Contains(Cursor.Position);
			if(mouseIn) base.OnMouseEnter(e);
		}
		/// <summary>
		/// Example: the cursor moves from the tree onto a scrollbar inside the client area.
		/// Contains is still true, so mouseIn stays true and no MouseLeave is raised. The
		/// scrollbar's enter call then finds mouseIn already set and returns.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e) {
			Handler.OnMouseLeave();
			if(!OptionsBehavior.SmartMouseHover) {
				base.OnMouseLeave(e);
				return;
			}
			if(!mouseIn) return;
			mouseIn = RectangleToScreen(ClientRectangle).Contains(Cursor.Position);
			if(!mouseIn)
				base.OnMouseLeave(e);
		}
		/// <summary>
		/// Forwards scrollbar hover to the control's own enter logic only in SmartMouseHover mode,
		/// so the mouseIn check above decides whether anything is raised.
		/// </summary>
		protected internal virtual void Scrollbar_MouseEnter(object sender, EventArgs e) {
			if(!OptionsBehavior.SmartMouseHover) return;
			OnMouseEnter(e);
		}
		protected internal virtual void Scrollbar_MouseLeave(object sender, EventArgs e) {
			if(!OptionsBehavior.SmartMouseHover) return;
			OnMouseLeave(e);
		}
		/// <summary>
		/// If a KeyDown subscriber sets Handled, the handler is skipped entirely.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			if(e.Handled)
				return;
			try {
				Handler.OnKeyDown(e);
			}
			catch(HideException) {
			}
		}
		/// <summary>
		/// KeyPress follows the same rule: a subscriber that sets Handled keeps the key from the
		/// handler.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e) {
			base.OnKeyPress(e);
			if(e.Handled)
				return;
			try {
				Handler.OnKeyPress(e);
			}
			catch(HideException) {
			}
		}
		/// <summary>
		/// The handler runs only when no subscriber has set Handled; this method has no
		/// HideException catch.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e) {
			base.OnKeyUp(e);
			if(e.Handled)
				return;
			Handler.OnKeyUp(e);
		}
		protected override void OnGotFocus(EventArgs e) {
			Handler.OnGotFocus();
			base.OnGotFocus(e);
		}
		/// <summary>
		/// The handler is skipped while the tree list or its form is disposing, but base still runs
		/// so LostFocus is raised.
		/// </summary>
		protected override void OnLostFocus(EventArgs e) {
			if(!TreeListDisposing && !TreeListFormDisposing)
				Handler.OnLostFocus();
			base.OnLostFocus(e);
		}
		/// <summary>
		/// Only the handler is called here; base.OnLostCapture is not.
		/// </summary>
		protected override void OnLostCapture() {
			Handler.OnLostCapture();
		} 
		/// <summary>
		/// Subscribers in base may change drgevent.Effect, so the effect is recorded after base
		/// runs, giving the handler the final value.
		/// </summary>
		protected override void OnDragEnter(DragEventArgs drgevent) {
			Handler.OnDragEnter(drgevent);
			base.OnDragEnter(drgevent);
			Handler.RegisterLastDragEffect(drgevent.Effect);
		}
		/// <summary>
		/// The same order as drag enter: the handler stores the effect as it stands after
		/// subscribers have run.
		/// </summary>
		protected override void OnDragOver(DragEventArgs drgevent) {
			Handler.OnDragOver(drgevent);
			base.OnDragOver(drgevent);
			Handler.RegisterLastDragEffect(drgevent.Effect);
		}
		protected override void OnDragLeave(EventArgs e) {
			Handler.OnDragLeave();
			base.OnDragLeave(e);
		}
		/// <summary>
		/// Subscribers get DragDrop before the handler does.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs drgevent) {
			base.OnDragDrop(drgevent);
			Handler.OnDragDrop(drgevent);
		}
		protected override void OnQueryContinueDrag(QueryContinueDragEventArgs qcdevent) {
			Handler.OnQueryContinueDrag(qcdevent);
			base.OnQueryContinueDrag(qcdevent);
		}
		/// <summary>
		/// Does nothing unless Data is a TreeListVirtualData. Fetching the node's cell data and
		/// building its children both happen inside BeginUpdate and BeginUnboundLoad, and the node
		/// counters are reset before updates end. The focused node is checked only once both update
		/// scopes have closed.
		/// </summary>
		protected internal void OnVirtualTreeListNodeExpand(TreeListNode node) {
			if(Data == null || !(Data is TreeListVirtualData)) return;
			TreeListVirtualData data = (TreeListVirtualData)Data;
			this.BeginUpdate();
			BeginUnboundLoad();
			data.CheckNodeCellsData(node);
			data.CreateChildNodes(node);
			ResetNodesCounters();
			this.EndUpdate();
			EndUnboundLoad();
			CheckFocusedNode();
		}
		/// <summary>
		/// When the field is null, a new helper is returned on each access and is not stored in the
		/// field.
		/// </summary>
		internal TreeListVirtualDataHelper VirtualDataHelper {
			get {
				if(virtualDataHelper == null) return new TreeListVirtualDataHelper(this);
				return virtualDataHelper;
			}
		}
		#region XmlSerializationHelper
		/// <summary>
		/// XmlSerializer writes only the public columns and nodes arrays, under a TreeList root, so
		/// the treeList reference and the flag are never serialized. TreeList must be set before
		/// either hook is called: OnBeforeSerializing fills the arrays before writing, and
		/// OnAfterDeserializing rebuilds the tree after reading.
		/// </summary>
		[XmlRoot("TreeList")]
		public class TreeListXmlSerializationHelper {
			TreeList treeList;
			[XmlArray("Columns"), XmlArrayItem("Column")]
			public ColumnDataInfo[] columns;
			[XmlArray("Nodes"), XmlArrayItem("Node")]
			public NodeDataInfo[] nodes;
			/// <summary>
			/// Set when the columns were built from the stored data. It decides whether each node
			/// takes its cell count from the stored row or from the tree's column count.
			/// </summary>
			bool newColumnsCreated;
			internal TreeList TreeList {
				get { return treeList; }
				set { treeList = value; }
			}
			public TreeListXmlSerializationHelper() {
			}
			public virtual void OnBeforeSerializing() {
				AssignColumnsData();
				AssignNodesData();
			}
			/// <summary>
			/// An empty nodes array returns early and leaves the existing nodes in place. Otherwise
			/// the nodes are cleared, and the stored columns are created only when the tree has no
			/// columns at all.
			/// </summary>
			public virtual void OnAfterDeserializing() {
				if(nodes.Length == 0)
					return;
				ClearTreeListData();
				if(treeList.Columns.Count == 0) {
					CreateColumns();
					newColumnsCreated = true;
				}
				CreateNodes();
			}
			/// <summary>
			/// Each column's VisibleIndex is its position in the stored array.
			/// </summary>
			protected void CreateColumns() {
				for(int i=0; i<columns.Length; i++)	
					CreateColumn(columns[i].ColumnName, columns[i].ColumnType, i);			
			}
			/// <summary>
			/// Orders the nodes by ascending Id before they are appended. It is virtual, so a
			/// subclass can change the order.
			/// </summary>
			protected virtual void SortNodeDataInfoArray() {
				Array.Sort(nodes, new NodeDataComparer());
			}
			protected void CreateNodes() {
				SortNodeDataInfoArray();
				for(int i=0; i<nodes.Length; i++) 
					CreateNode(nodes[i]);
			}
			protected virtual void CreateNode(NodeDataInfo nodeData) {
				if(newColumnsCreated)
					CreateNode(nodeData, true);
				else
					CreateNode(nodeData, false);
			}
			/// <summary>
			/// Example: with new columns and a stored row of 3 cells, 3 values are built. Otherwise
			/// the row is sized to the tree's current column count. Each cell is converted by the
			/// stored column type at the same index, then the node is appended under ParentId and
			/// given its stored Id through SetId.
			/// </summary>
			protected virtual void CreateNode(NodeDataInfo nodeData, bool newColumnsCreated) {
				int cols = 0;
				if(newColumnsCreated)
					cols = nodeData.cellsData.Length;
				else 
					cols = treeList.Columns.Count;
					object[] rowData = new object[cols];
				for(int j=0; j<cols; j++) {
					rowData[j] = ConvertCellDataType(j, nodeData.cellsData);
				}
				this.TreeList.AppendNode(rowData, nodeData.ParentId).SetId(nodeData.Id);
			}
			/// <summary>
			/// The column is looked up again by field name to set its type and visible index, so
			/// field names must be unique.
			/// </summary>
			protected virtual void CreateColumn(string fieldName, UnboundColumnType dataType, int index) {
				this.TreeList.Columns.AddField(fieldName);
				this.TreeList.Columns[fieldName].UnboundType = dataType;
				this.TreeList.Columns[fieldName].VisibleIndex = index;
			}
			protected void ClearTreeListData() {
				this.TreeList.Nodes.Clear();
			}
			/// <summary>
			/// In unbound mode the column's UnboundType is stored directly. In bound mode its data
			/// type is mapped by ConvertBoundTypeToUnbound.
			/// </summary>
			protected virtual void AssignColumnsData() {				
				columns = new ColumnDataInfo[treeList.Columns.Count];
				for(int i=0; i<treeList.Columns.Count; i++) {
					columns[i] = new ColumnDataInfo();
					columns[i].ColumnName = treeList.Columns[i].FieldName;
					if(this.TreeList.IsUnboundMode)
						columns[i].ColumnType	= treeList.Columns[i].UnboundType;
					else 
						columns[i].ColumnType = ConvertBoundTypeToUnbound(this.TreeList.Columns[i].ColumnType);
				}

			}
			/// <summary>
			/// The iterator calls the operation's Execute on each node it visits, and the collected
			/// ArrayList is then copied into a typed array.
			/// </summary>
			protected virtual void AssignNodesData() {
				CollectNodesDataOperation op = new CollectNodesDataOperation(treeList);
				treeList.NodesIterator.DoOperation(op);
				nodes = (NodeDataInfo[])op.Nodes.ToArray(typeof(NodeDataInfo));				
			}
			/// <summary>
			/// Uses exact type equality, so long, double or nullable int all map to Object.
			/// </summary>
			protected UnboundColumnType ConvertBoundTypeToUnbound(Type type) {
				if(type.Equals(typeof(string)))
					return UnboundColumnType.String;
				if(type.Equals(typeof(int)))
					return UnboundColumnType.Integer;
				if(type.Equals(typeof(bool)))
					return UnboundColumnType.Boolean;
				if(type.Equals(typeof(decimal)))
					return UnboundColumnType.Decimal;
				if(type.Equals(typeof(DateTime)))
					return UnboundColumnType.DateTime;
				return UnboundColumnType.Object;			
			}
			/// <summary>
			/// String and Object values pass through unchanged. Example: a string "42" in an
			/// Integer column becomes int 42. Convert maps null to 0, false or DateTime.MinValue,
			/// so an empty cell in a typed column does not stay null.
			/// </summary>
			protected object ConvertCellDataType(int columnIndex, object[] cells) {
				if(columns[columnIndex].ColumnType == UnboundColumnType.String)
					return cells[columnIndex];
				if(columns[columnIndex].ColumnType == UnboundColumnType.Boolean)
					return Convert.ToBoolean(cells[columnIndex]);
				if(columns[columnIndex].ColumnType == UnboundColumnType.Decimal)
					return Convert.ToDecimal(cells[columnIndex]);
				if(columns[columnIndex].ColumnType == UnboundColumnType.Integer)
					return Convert.ToInt32(cells[columnIndex]);
				if(columns[columnIndex].ColumnType == UnboundColumnType.DateTime)
					return Convert.ToDateTime(cells[columnIndex]);				
				return cells[columnIndex];
			}
			protected class CollectNodesDataOperation : TreeListOperation {
				TreeList treeList;
				ArrayList collectedNodes;

				public ArrayList Nodes {
					get {return collectedNodes;}
				}
				public CollectNodesDataOperation(TreeList treeList) {					
					this.treeList = treeList;
					collectedNodes = new ArrayList();
				}
				/// <summary>
				/// For a root node, ParentId is set to the node's own Id rather than to a separate
				/// marker value.
				/// </summary>
				public override void Execute(TreeListNode node) {
					NodeDataInfo nodeData = new NodeDataInfo();						
					nodeData.cellsData = GetNodeData(node);
					nodeData.Id = node.Id;
					if(node.ParentNode == null)
						nodeData.ParentId = node.Id;
					else 
						nodeData.ParentId = node.ParentNode.Id;
					collectedNodes.Add(nodeData);
				}
				/// <summary>
				/// Reads cells by column position. Null and DBNull values are left as null in the
				/// array, so they serialize as empty cells.
				/// </summary>
				object[] GetNodeData(TreeListNode node) {
					object[] cellsData = new object[treeList.Columns.Count];					
					for(int i=0; i<treeList.Columns.Count; i++) {
						if(node[i] != null && !(node[i] is DBNull) ) {
							cellsData[i] = node[i];
						}
					}
					return cellsData;
				}
			}
			public class NodeDataComparer: IComparer {
				#region IComparer implementation
				/// <summary>
				/// Orders by ascending Id as the difference of the two Ids; both arguments are
				/// expected to be NodeDataInfo.
				/// </summary>
				int IComparer.Compare(object x, object y) {
					NodeDataInfo px = x as NodeDataInfo;
					NodeDataInfo py = y as NodeDataInfo;
					return (px.Id - py.Id);
				}
				#endregion
			}
			/// <summary>
			/// Id and ParentId are written as XML attributes, and the cells as Cell items inside a
			/// NodeData element.
			/// </summary>
			public class NodeDataInfo { 
				int id;
				int parentId;
				[XmlArray("NodeData"), XmlArrayItem("Cell")]
				public object[] cellsData;
				[XmlAttribute("Id")]
				public int Id {
					get {return id;}
					set {id = value;}
				}
				[XmlAttribute("ParentId")]
				public int ParentId {
					get {return parentId;}
					set {parentId = value;}
				}
			}
			public class ColumnDataInfo {				
				string columnName;
				UnboundColumnType columnType;

				[XmlElement("ColumnName")]
				public string ColumnName {
					get { return columnName;}
					set { columnName = value;}
				}
				[XmlElement("ColumnType")]
				public UnboundColumnType ColumnType {
					get { return columnType; }
					set { columnType = value;}
				}
			}

		}
		#endregion
		/// <summary>
		/// Gets children and cell values either from a node object that implements
		/// IVirtualTreeListData or from the tree list's virtual-tree events. The event versions
		/// pass this helper, not the tree list, as sender, and return null when no one has
		/// subscribed.
		/// </summary>
		internal class TreeListVirtualDataHelper {
			TreeList treeList;
			public TreeListVirtualDataHelper(TreeList treeList) {
				this.treeList = treeList;
			}
			/// <summary>
			/// Returns null for a null node; otherwise the node is cast to the interface and asked
			/// to fill info.Children.
			/// </summary>
			public virtual IList GetChildrenViaInterface(object node) {
				if(node == null) return null;
				VirtualTreeGetChildNodesInfo info = new VirtualTreeGetChildNodesInfo(node);				
				IVirtualTreeListData virtualNode = node as IVirtualTreeListData;
				virtualNode.VirtualTreeGetChildNodes(info);
				return info.Children;
			}
			/// <summary>
			/// Returns null for a null node. The node fills info.CellData for the given column.
			/// </summary>
			public virtual object GetCellDataViaInterface(object node, TreeListColumn column) {
				if(node == null) return null;
				VirtualTreeGetCellValueInfo info = new VirtualTreeGetCellValueInfo(node, column);				
				IVirtualTreeListData virtualNode = node as IVirtualTreeListData;
				virtualNode.VirtualTreeGetCellValue(info);				
				return info.CellData;
			}
			/// <summary>
			/// The Children list set by the subscriber is returned as is.
			/// </summary>
			public virtual IList GetChildrenViaEvent(object node) {				
				VirtualTreeGetChildNodesEventHandler info = (VirtualTreeGetChildNodesEventHandler)treeList.Events[TreeList.virtualTreeGetChildNodes];
				if(info != null) {
					VirtualTreeGetChildNodesInfo childNodesInfo = new VirtualTreeGetChildNodesInfo(node);					
					info(this, childNodesInfo);
					return childNodesInfo.Children;
				}
				return null;
			}
			public virtual object GetCellDataViaEvent(object node, TreeListColumn column) {
				VirtualTreeGetCellValueEventHandler valueInfo = (VirtualTreeGetCellValueEventHandler)treeList.Events[TreeList.virtualTreeGetCellValue];
				if(valueInfo != null) {
					VirtualTreeGetCellValueInfo cellInfo = new VirtualTreeGetCellValueInfo(node, column);
					valueInfo(this, cellInfo);
					return cellInfo.CellData;
				}
				return null;
			}
			public object GetDataSource() {
				return treeList.DataSource;
			}
		}
		/// <summary>
		/// A node counts as visible only if its own _Visible flag is set and its ancestors pass
		/// too. Example for A&gt;B&gt;C: C._Visible, then B.Visible, then A.Visible, and finally
		/// A._Visible at the root.
		/// </summary>
		internal class TreeListFilteringHelper {
			public static bool CheckParentVisiblilty(TreeListNode node) {
				TreeListNode parent = node.ParentNode;
				if(parent == null) return node._Visible;
				if(!parent.Visible) return false;
				return CheckParentVisiblilty(parent);
			}
			public static bool CheckTreeListNodeVisiblity(TreeListNode node) {
				if(node == null || !node._Visible) return false;
				if(!CheckParentVisiblilty(node)) return false;
				return true;
			}
			/// <summary>
			/// A negative start gives null, and so does a start at or past Count. Otherwise it
			/// scans forward to the first visible node.
			/// </summary>
			public static TreeListNode GetNextVisibleNode(TreeListNodes nodes, int startIndex) {
				if(startIndex < 0) return null;
				for(int i = startIndex; i < nodes.Count; i++) {
					if(CheckTreeListNodeVisiblity(nodes[i])) return nodes[i];
				}
				return null;
			}
			/// <summary>
			/// Counts the visible siblings that come before node, so node itself need not be
			/// visible. It returns -1 when node is not in the collection.
			/// </summary>
			public static int GetVisibleIndex(TreeListNodes nodes, TreeListNode node) {
				int visibleIndex = 0;
				foreach(TreeListNode current in nodes) {
					if(current == node) {
						return visibleIndex;
					}
					if(CheckTreeListNodeVisiblity(current)) {
						visibleIndex++;
					}
				}
				return -1;
			}
			/// <summary>
			/// Counts the nodes in this collection that pass the full ancestor visibility check;
			/// descendants are not counted.
			/// </summary>
			public static int CalcVisibleNodeCount(TreeListNodes nodes) {
				int count = 0;
				foreach(TreeListNode node in nodes) {
					if(CheckTreeListNodeVisiblity(node))
						count++;
				}
				return count;
			}
			public static bool HasVisibleChildren(TreeListNode node) {
				if(node == null) return false;
				return CalcVisibleNodeCount(node.Nodes) > 0;
			}
			/// <summary>
			/// Each child's Visible is set from its parent's _Visible, going down recursively, so
			/// the whole subtree ends up matching parentNode's flag.
			/// </summary>
			public static void SetChildNodesVisibility(TreeListNode parentNode) {
				if(parentNode.HasChildren) {
					foreach(TreeListNode node in parentNode.Nodes) {
						node.Visible = node.ParentNode._Visible;
						if(node.HasChildren)
							SetChildNodesVisibility(node);
					}
				}
			}
			/// <summary>
			/// Tries the next visible node first and falls back to the previous one. It returns
			/// null when neither exists.
			/// </summary>
			public static TreeListNode GetNewFocusedNode(TreeListNode node) {
				TreeListNode result = DevExpress.XtraTreeList.Nodes.Operations.TreeListNodesIterator.GetNextVisible(node);
				if(result == null) result = DevExpress.XtraTreeList.Nodes.Operations.TreeListNodesIterator.GetPrevVisible(node);
				return result;
			}
		}
		/// <summary>
		/// Implemented by data objects that supply their own children and cell values to the
		/// virtual data helper above.
		/// </summary>
		public interface IVirtualTreeListData {
			void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info);
			void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info);
		}
	}
}
