/*
 * Defines the delegate types and argument objects that the tree list's events pass to handlers.
 * Each argument object carries read-only context, such as the node, column, graphics or menu, plus
 * a few writable members that start at a default or caller-given value. A handler changes those
 * members, and the raising code reads them back after the event returns. The custom-draw arguments
 * share one base, whose public drawing members all read from a single style info object. The node,
 * column, virtual-tree, menu and serialization arguments are plain holders of their fields.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList {
	#region Delegates
	/// <summary>
	/// Handler types for events whose argument classes are declared below; the virtual-tree
	/// handlers take the Info classes, and the after-drag handler takes the plain node arguments.
	/// </summary>
	public delegate void CustomDrawNodeIndentEventHandler(object sender, CustomDrawNodeIndentEventArgs e);
	public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);
	public delegate void FilterNodeEventHandler(object sender, FilterNodeEventArgs e);
	public delegate void VirtualTreeGetChildNodesEventHandler(object sender, VirtualTreeGetChildNodesInfo e);
	public delegate void VirtualTreeGetCellValueEventHandler(object sender, VirtualTreeGetCellValueInfo e);
	public delegate void AfterDragNodeEventHandler(object sender, NodeEventArgs e);
	#endregion

	/// <summary>Common base of the custom-draw arguments: where to draw, with what style, and whether the handler drew it.</summary>
	public class CustomDrawEventArgs : EventArgs {
		/// <summary>
		/// Cache, Graphics, Bounds, Style and Appearance all read through this object, so a
		/// subclass that replaces it changes what every one of them returns.
		/// </summary>
		protected StyleObjectInfoArgs fObjectArgs;
		ObjectPainter painter;
		bool handled;
		public CustomDrawEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st) : this(cache, r, st, null) { }
		public CustomDrawEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st, ObjectPainter painter) {
			this.painter = painter;
			// CreateObjectArgs is virtual and runs inside the base constructor, before any
			// subclass constructor body, so an override must not depend on fields the subclass
			// sets in its own constructor.
			this.fObjectArgs = CreateObjectArgs(cache, r, st);
		}
		protected virtual StyleObjectInfoArgs CreateObjectArgs(GraphicsCache cache, Rectangle r, ViewStyle st) {
			return new StyleObjectInfoArgs(cache, r, st);
		}
		public GraphicsCache Cache { get { return fObjectArgs.Cache; } }
		public Graphics Graphics { get { return fObjectArgs.Graphics; } }
		public Rectangle Bounds { get { return fObjectArgs.Bounds; } }
		public ViewStyle Style { get { return fObjectArgs.Style; } }
		public AppearanceObject Appearance { get { return fObjectArgs.Appearance; } }
		public ObjectPainter Painter { get { return painter; } }
		public StyleObjectInfoArgs ObjectArgs { get { return fObjectArgs; } }
		/// <summary>Set by a handler that drew the element itself; the control then draws nothing there.</summary>
		public bool Handled { get { return handled; } set { handled = value; } }
	}

	public class CustomDrawColumnHeaderEventArgs : CustomDrawEventArgs {
		TreeListColumn column;
		/// <summary>
		/// Calls the base constructor first, which builds style info from cache, r and st.
		/// </summary>
		public CustomDrawColumnHeaderEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st, TreeListColumn column, ObjectPainter painter, StyleObjectInfoArgs info) : base(cache, r, st, painter) {
			this.column = column;
			// A non-null info replaces that freshly built object, so Cache, Bounds, Style and
			// Appearance then come from info rather than from the cache, r and st arguments; with
			// null info the base-built object stays.
			if(info != null) fObjectArgs = info;
		}
		public TreeListColumn Column { get { return column; } }
	}
	public class CustomDrawNodeIndicatorEventArgs : CustomDrawEventArgs {
		TreeListNode node;
		public CustomDrawNodeIndicatorEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st, TreeListNode node, ObjectPainter painter) : base(cache, r, st, painter) { this.node = node; }
		public TreeListNode Node { get { return node; } }
	}
	public class CustomDrawNodePreviewEventArgs : CustomDrawEventArgs {
		TreeListNode node; string previewText;
		/// <summary>
		/// This overload passes no painter, so Painter is null for preview drawing; the same holds
		/// for the indent arguments below.
		/// </summary>
		public CustomDrawNodePreviewEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st, TreeListNode node, string previewText) : base(cache, r, st) { this.node = node; this.previewText = previewText; }
		public TreeListNode Node { get { return node; } }
		/// <summary>
		/// Writable, so a handler can swap the text before the control draws the preview.
		/// </summary>
		public string PreviewText { get { return previewText; } set { previewText = value; } }
	}
	public class CustomDrawNodeIndentEventArgs : CustomDrawEventArgs {
		TreeListNode node;
		public CustomDrawNodeIndentEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st, TreeListNode node) : base(cache, r, st) { this.node = node; }
		public TreeListNode Node { get { return node; } }
	}

	public class NodeEventArgs : EventArgs {
		TreeListNode node;
		public NodeEventArgs(TreeListNode node) { this.node = node; }
		public TreeListNode Node { get { return node; } }
	}
	public class FocusedNodeChangedEventArgs : NodeEventArgs {
		TreeListNode oldNode;
		/// <summary>
		/// Takes the old node first and the new node second; the new node goes to the base Node
		/// property.
		/// </summary>
		public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) : base(node) { this.oldNode = oldNode; }
		public TreeListNode OldNode { get { return oldNode; } }
	}
	/// <summary>Before* events: a handler may forbid the change.</summary>
	public class CanNodeEventArgs : NodeEventArgs {
		/// <summary>
		/// One flag backs all three properties, so setting CanFocus to false also makes CanExpand
		/// and CanCollapse read false on the same instance. The flag starts true, so the change
		/// goes ahead unless a handler clears it.
		/// </summary>
		bool can = true;
		public CanNodeEventArgs(TreeListNode node) : base(node) { }
		public bool CanExpand { get { return can; } set { can = value; } }
		public bool CanCollapse { get { return can; } set { can = value; } }
		public bool CanFocus { get { return can; } set { can = value; } }
	}
	public class BeforeExpandEventArgs : CanNodeEventArgs { public BeforeExpandEventArgs(TreeListNode node) : base(node) { } }
	public class BeforeCollapseEventArgs : CanNodeEventArgs { public BeforeCollapseEventArgs(TreeListNode node) : base(node) { } }
	public class BeforeFocusNodeEventArgs : CanNodeEventArgs {
		TreeListNode oldNode;
		/// <summary>
		/// Same argument order as the focused-changed arguments: old node, then the node about to
		/// take focus.
		/// </summary>
		public BeforeFocusNodeEventArgs(TreeListNode oldNode, TreeListNode node) : base(node) { this.oldNode = oldNode; }
		public TreeListNode OldNode { get { return oldNode; } }
	}
	public class BeforeDragNodeEventArgs : NodeEventArgs {
		/// <summary>
		/// Starts true; a handler sets it to false to stop the drag of Node.
		/// </summary>
		bool canDrag = true;
		public BeforeDragNodeEventArgs(TreeListNode node) : base(node) { }
		public bool CanDrag { get { return canDrag; } set { canDrag = value; } }
	}
	public class ValidateNodeEventArgs : NodeEventArgs {
		/// <summary>
		/// Starts valid with an empty error text, so a handler that does nothing lets the node
		/// pass.
		/// </summary>
		bool valid = true; string errorText = string.Empty;
		public ValidateNodeEventArgs(TreeListNode node) : base(node) { }
		public bool Valid { get { return valid; } set { valid = value; } }
		public string ErrorText { get { return errorText; } set { errorText = value; } }
	}
	public class InvalidNodeExceptionEventArgs : DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs {
		TreeListNode node;
		/// <summary>
		/// The base takes the error text before the exception, the reverse of this constructor's
		/// order, and gets null as its third argument.
		/// </summary>
		public InvalidNodeExceptionEventArgs(Exception exception, string errorText, TreeListNode node) : base(errorText, exception, null) { this.node = node; }
		public TreeListNode Node { get { return node; } }
	}
	public class NodeChangedEventArgs : NodeEventArgs {
		NodeChangeTypeEnum changeType;
		public NodeChangedEventArgs(TreeListNode node, NodeChangeTypeEnum changeType) : base(node) { this.changeType = changeType; }
		public NodeChangeTypeEnum ChangeType { get { return changeType; } }
	}
	public class CalcNodeHeightEventArgs : NodeEventArgs {
		int nodeHeight;
		/// <summary>
		/// The incoming height is the starting value; a handler may overwrite NodeHeight, and the
		/// raising code reads it back after the event.
		/// </summary>
		public CalcNodeHeightEventArgs(TreeListNode node, int nodeHeight) : base(node) { this.nodeHeight = nodeHeight; }
		public int NodeHeight { get { return nodeHeight; } set { nodeHeight = value; } }
	}
	public class CellValueChangedEventArgs : NodeEventArgs {
		TreeListColumn column; object value;
		public CellValueChangedEventArgs(TreeListColumn column, TreeListNode node, object value) : base(node) { this.column = column; this.value = value; }
		public TreeListColumn Column { get { return column; } }
		public object Value { get { return value; } }
	}
	public class CompareNodeValuesEventArgs : EventArgs {
		TreeListNode node1, node2; object value1, value2; TreeListColumn column; SortOrder sortOrder; int result;
		/// <summary>
		/// Every field is fixed at construction except result, which a handler may overwrite
		/// through Result.
		/// </summary>
		public CompareNodeValuesEventArgs(TreeListNode node1, TreeListNode node2, object value1, object value2, TreeListColumn column, SortOrder sortOrder, int result) {
			this.node1 = node1; this.node2 = node2; this.value1 = value1; this.value2 = value2; this.column = column; this.sortOrder = sortOrder; this.result = result;
		}
		public TreeListNode Node1 { get { return node1; } }
		public TreeListNode Node2 { get { return node2; } }
		public object NodeValue1 { get { return value1; } }
		public object NodeValue2 { get { return value2; } }
		public TreeListColumn Column { get { return column; } }
		public SortOrder SortOrder { get { return sortOrder; } }
		/// <summary>
		/// Holds the result passed to the constructor until a handler assigns another value.
		/// </summary>
		public int Result { get { return result; } set { result = value; } }
	}
	public class GetCustomNodeCellEditEventArgs : NodeEventArgs {
		TreeListColumn column; RepositoryItem repositoryItem;
		public GetCustomNodeCellEditEventArgs(TreeListColumn column, TreeListNode node, RepositoryItem repositoryItem) : base(node) { this.column = column; this.repositoryItem = repositoryItem; }
		public TreeListColumn Column { get { return column; } }
		/// <summary>
		/// Starts as the editor passed in; a handler may assign a different repository item for
		/// this cell.
		/// </summary>
		public RepositoryItem RepositoryItem { get { return repositoryItem; } set { repositoryItem = value; } }
	}
	public class GetCustomNodeCellStyleEventArgs : NodeEventArgs {
		TreeListColumn column; AppearanceObject appearance;
		public GetCustomNodeCellStyleEventArgs(TreeListColumn column, TreeListNode node, AppearanceObject appearance) : base(node) { this.column = column; this.appearance = appearance; }
		public TreeListColumn Column { get { return column; } }
		/// <summary>
		/// Read-only reference, so a handler changes the appearance by setting properties on this
		/// object, not by replacing it.
		/// </summary>
		public AppearanceObject Appearance { get { return appearance; } }
	}
	public class GetNodeDisplayValueEventArgs : NodeEventArgs {
		TreeListColumn column; object value;
		public GetNodeDisplayValueEventArgs(TreeListColumn column, TreeListNode node, object value) : base(node) { this.column = column; this.value = value; }
		public TreeListColumn Column { get { return column; } }
		/// <summary>
		/// Starts with the given value; a handler may substitute the value shown for the cell.
		/// </summary>
		public object Value { get { return value; } set { this.value = value; } }
	}
	public class GetNodeCellDefaultAlignmentEventArgs : NodeEventArgs {
		TreeListColumn column; HorzAlignment alignment;
		public GetNodeCellDefaultAlignmentEventArgs(TreeListColumn column, TreeListNode node, HorzAlignment alignment) : base(node) { this.column = column; this.alignment = alignment; }
		public TreeListColumn Column { get { return column; } }
		/// <summary>
		/// Starts with the alignment passed in, which a handler may replace.
		/// </summary>
		public HorzAlignment Alignment { get { return alignment; } set { alignment = value; } }
	}
	public class GetStateImageEventArgs : NodeEventArgs {
		int nodeImageIndex;
		public GetStateImageEventArgs(TreeListNode node, int nodeImageIndex) : base(node) { this.nodeImageIndex = nodeImageIndex; }
		/// <summary>
		/// Starts with the index passed in; a handler may set another image index for the node.
		/// </summary>
		public int NodeImageIndex { get { return nodeImageIndex; } set { nodeImageIndex = value; } }
	}
	public class GetSelectImageEventArgs : GetStateImageEventArgs {
		bool focusedNode;
		/// <summary>
		/// Adds a flag for whether the node is the focused one, so one handler can choose different
		/// images for focused and other nodes.
		/// </summary>
		public GetSelectImageEventArgs(TreeListNode node, int nodeImageIndex, bool focusedNode) : base(node, nodeImageIndex) { this.focusedNode = focusedNode; }
		public bool FocusedNode { get { return focusedNode; } }
	}
	public class GetPreviewTextEventArgs : NodeEventArgs {
		string previewText;
		public GetPreviewTextEventArgs(TreeListNode node, string previewText) : base(node) { this.previewText = previewText; }
		public string PreviewText { get { return previewText; } set { previewText = value; } }
	}
	public class GetCustomSummaryValueEventArgs : NodeEventArgs {
		TreeListColumn column; bool isSummaryFooter; object customValue;
		/// <summary>
		/// No constructor argument sets customValue, so CustomValue is null until a handler assigns
		/// it.
		/// </summary>
		public GetCustomSummaryValueEventArgs(TreeListNode node, TreeListColumn column, bool isSummaryFooter) : base(node) { this.column = column; this.isSummaryFooter = isSummaryFooter; }
		public TreeListColumn Column { get { return column; } }
		public bool IsSummaryFooter { get { return isSummaryFooter; } }
		public object CustomValue { get { return customValue; } set { customValue = value; } }
	}
	public class FocusedColumnChangedEventArgs : EventArgs {
		TreeListColumn column, oldColumn;
		/// <summary>
		/// Unlike the focused-node arguments, the new column comes first and the old column second.
		/// </summary>
		public FocusedColumnChangedEventArgs(TreeListColumn column, TreeListColumn oldColumn) { this.column = column; this.oldColumn = oldColumn; }
		public TreeListColumn Column { get { return column; } }
		public TreeListColumn OldColumn { get { return oldColumn; } }
	}
	public class ColumnChangedEventArgs : EventArgs {
		TreeListColumn column;
		public ColumnChangedEventArgs(TreeListColumn column) { this.column = column; }
		public TreeListColumn Column { get { return column; } }
	}
	public class FilterNodeEventArgs : NodeEventArgs {
		/// <summary>
		/// Starts false; the node, column and menu events that follow keep no shared state with
		/// this one.
		/// </summary>
		bool handled;
		public FilterNodeEventArgs(TreeListNode node) : base(node) { }
		public bool Handled { get { return handled; } set { handled = value; } }
	}
	public class VirtualTreeGetChildNodesInfo : EventArgs {
		/// <summary>
		/// The node here is a plain object rather than a TreeListNode.
		/// </summary>
		object node; System.Collections.IList children;
		/// <summary>
		/// Children is not set by the constructor, so it stays null unless a handler assigns a
		/// list.
		/// </summary>
		public VirtualTreeGetChildNodesInfo(object node) { this.node = node; }
		public object Node { get { return node; } }
		public System.Collections.IList Children { get { return children; } set { children = value; } }
	}
	public class VirtualTreeGetCellValueInfo : EventArgs {
		object node, cellData; TreeListColumn column;
		/// <summary>
		/// CellData is not set by the constructor and stays null until a handler supplies the value
		/// for this node and column.
		/// </summary>
		public VirtualTreeGetCellValueInfo(object node, TreeListColumn column) { this.node = node; this.column = column; }
		public object Node { get { return node; } }
		public TreeListColumn Column { get { return column; } }
		public object CellData { get { return cellData; } set { cellData = value; } }
	}
	public class TreeListMenuEventArgs : EventArgs {
		TreeListMenu menu; Point point; bool allow;
		/// <summary>
		/// Allow starts at the caller's value, and a handler may override it; the menu and the
		/// point stay fixed.
		/// </summary>
		public TreeListMenuEventArgs(TreeListMenu menu, Point point, bool allow) { this.menu = menu; this.point = point; this.allow = allow; }
		public TreeListMenu Menu { get { return menu; } }
		public Point Point { get { return point; } }
		public bool Allow { get { return allow; } set { allow = value; } }
	}
	public class TreeListMenuItemClickEventArgs : EventArgs {
		TreeListColumn column; bool isFooter; SummaryItemType summaryType; string format; string menuItemCaption; bool handled;
		/// <summary>
		/// Column, footer flag and caption are fixed here; summary type and format start from these
		/// arguments and stay writable.
		/// </summary>
		public TreeListMenuItemClickEventArgs(TreeListColumn column, bool isFooter, SummaryItemType summaryType, string format, string menuItemCaption) {
			this.column = column; this.isFooter = isFooter; this.summaryType = summaryType; this.format = format; this.menuItemCaption = menuItemCaption;
		}
		public TreeListColumn Column { get { return column; } }
		public bool IsFooter { get { return isFooter; } }
		/// <summary>
		/// Writable, so a handler can change the summary type the clicked item carries.
		/// </summary>
		public SummaryItemType SummaryType { get { return summaryType; } set { summaryType = value; } }
		/// <summary>
		/// Exposes the format field under a different property name.
		/// </summary>
		public string SummaryFormat { get { return format; } set { format = value; } }
		public string MenuItemCaption { get { return menuItemCaption; } }
		/// <summary>
		/// Starts false because no constructor argument sets it.
		/// </summary>
		public bool Handled { get { return handled; } set { handled = value; } }
	}
}

namespace DevExpress.XtraTreeList.Blending {
	/// <summary>
	/// Has no constructor, so each instance starts with Serialize set to true until a handler
	/// clears it.
	/// </summary>
	public class CheckSerializeEventArgs : EventArgs {
		bool serialize = true;
		public bool Serialize { get { return serialize; } set { serialize = value; } }
	}
}
