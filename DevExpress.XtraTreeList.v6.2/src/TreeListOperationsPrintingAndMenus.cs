/*
 * Node-visiting operations for the tree list count nodes, expand or collapse them, lift a deleted
 * node's children to the root, and gather the nodes a printout would hold. The printer, print
 * helper, localizer, context menu, drag, blending and accessibility types in this file are thin
 * shells. The print calls and export calls do nothing, and the help queries return false. An
 * operation gets one node per Execute call, and some override NeedsVisitChildren to set how deep
 * the walk goes. Results build up in fields such as Count or Nodes, which are read after the walk.
 * The customization list box draws each hidden column as a header and reads the form's
 * PressedColumn while painting.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList.Nodes.Operations {
	/// <summary>Renumbers node ids after records were inserted or removed.</summary>
	public abstract class TreeListOperationSynchronizeID : TreeListOperation { }
	/// <summary>Counts the nodes a user can see.</summary>
	public class TreeListOperationCount : TreeListVisibleNodeOperation {
		/// <summary>
		/// Running total. The public setter lets a caller reset or preset it before a walk;
		/// CountWithParent presets it to 1.
		/// </summary>
		int count;
		TreeListNodes nodes;
		public TreeListOperationCount(TreeListNodes nodes) { this.nodes = nodes; }
		/// <summary>
		/// Only nodes with _Visible add to the total. Which nodes are reached at all is decided by
		/// the visible-node base operation.
		/// </summary>
		public override void Execute(TreeListNode node) { if(node._Visible) count++; }
		public int Count { get { return count; } set { count = value; } }
		protected TreeListNodes Nodes { get { return nodes; } }
	}
	/// <summary>Counts every node.</summary>
	public class TreeListOperationFullCount : TreeListOperationCount {
		public TreeListOperationFullCount(TreeListNodes nodes) : base(nodes) { }
		/// <summary>
		/// Returning true for every node makes the walk descend into all children, whatever the
		/// base operation would decide.
		/// </summary>
		public override bool NeedsVisitChildren(TreeListNode node) { return true; }
		/// <summary>
		/// Counts every visited node, dropping the _Visible test of the parent class.
		/// </summary>
		public override void Execute(TreeListNode node) { Count++; }
	}
	/// <summary>Counts a node's subtree with the node itself.</summary>
	public class TreeListOperationCountWithParent : TreeListOperationFullCount {
		/// <summary>
		/// Starting at 1 adds the start node to what the walk finds: a walk that visits 3
		/// descendants ends with Count 4.
		/// </summary>
		public TreeListOperationCountWithParent(TreeListNodes nodes) : base(nodes) { Count = 1; }
	}
	/// <summary>Counts the expanded groups (each has a row footer).</summary>
	public class TreeListOperationGroupNodesCount : TreeListVisibleNodeOperation {
		int count;
		/// <summary>
		/// A node counts only when it has children and is expanded. A leaf or a collapsed parent
		/// adds nothing.
		/// </summary>
		public override void Execute(TreeListNode node) { if(node.HasChildren && node.Expanded) count++; }
		public int Count { get { return count; } set { count = value; } }
	}
	/// <summary>Expands or collapses every node it visits.</summary>
	public class TreeListOperationCollapseExpand : TreeListOperation {
		bool expand;
		public TreeListOperationCollapseExpand(bool expand) { this.expand = expand; }
		/// <summary>
		/// Leaves are skipped, so only nodes with children get Expanded written.
		/// </summary>
		public override void Execute(TreeListNode node) { if(node.HasChildren) node.Expanded = expand; }
	}
	/// <summary>Moves the children of a deleted node to the root level.</summary>
	public class TreeListOperationMoveChildNodesToRoot : TreeListOperation {
		TreeListNode deletedNode;
		public TreeListOperationMoveChildNodesToRoot(TreeListNode deletedNode) { this.deletedNode = deletedNode; }
		/// <summary>
		/// Returning false stops the walk at the nodes it is given, so grandchildren move along
		/// with their parent instead of being lifted to the root themselves.
		/// </summary>
		public override bool NeedsVisitChildren(TreeListNode node) { return false; }
		public override void Execute(TreeListNode node) {
			TreeList tl = deletedNode.TreeList;
			// The node is removed from its current owner before it is added to the root
			// collection, so it never sits in two collections. The data-level parent link is then
			// cleared to match the new position.
			node.owner.remove(node);
			tl.Nodes._add(node);
			tl.Data.SetParentRelation(node, null);
		}
	}
	/// <summary>Visits the nodes a printout holds.</summary>
	public class TreeListOperationPrintEachNode : TreeListOperation {
		TreeList treeList;
		DevExpress.XtraTreeList.Printing.TreeListPrinter printer;
		TreeListViewInfo viewInfo;
		bool printTree, printImages;
		/// <summary>
		/// Nodes collected in visit order and exposed through Nodes after the walk.
		/// </summary>
		ArrayList printed = new ArrayList();
		public TreeListOperationPrintEachNode(TreeList treeList, DevExpress.XtraTreeList.Printing.TreeListPrinter printer, TreeListViewInfo viewInfo, bool printTree, bool printImages) {
			this.treeList = treeList; this.printer = printer; this.viewInfo = viewInfo; this.printTree = printTree; this.printImages = printImages;
		}
		/// <summary>
		/// Virtual so that a subclass can widen or narrow which nodes are collected.
		/// </summary>
		protected virtual bool CanPushNode(TreeListNode node) { return node._Visible; }
		/// <summary>
		/// The empty-list test lets the first visited node in even when it is hidden, so after any
		/// visit the list holds at least one node.
		/// </summary>
		public override void Execute(TreeListNode node) { if(CanPushNode(node) || printed.Count == 0) printed.Add(node); }
		public IList Nodes { get { return printed; } }
	}
}

namespace DevExpress.XtraTreeList.Printing {
	/// <summary>
	/// Printing and export. No printing system ships with this build (the library's printing
	/// stand-in has none), so printing is reported unavailable and the print calls do nothing.
	/// </summary>
	public class TreeListPrinter : IDisposable {
		TreeList treeList;
		TreeListPrintAppearanceCollection appearance;
		ViewStyleHashtable styles = new ViewStyleHashtable();
		internal bool isPrinting;
		public TreeListPrinter(TreeList treeList) {
			this.treeList = treeList;
			appearance = new TreeListPrintAppearanceCollection(treeList);
			// The anonymous handler captures the treeList parameter, so every change to the print
			// appearances is forwarded to the tree list's OnAppearancePrintChanged.
			appearance.Changed += delegate { treeList.OnAppearancePrintChanged(); };
		}
		public TreeListPrintAppearanceCollection Appearance { get { return appearance; } }
		public ViewStyleHashtable Styles { get { return styles; } }
		TreeListPrintInfo printInfo = new TreeListPrintInfo();
		public TreeListPrintInfo PrintInfo { get { return printInfo; } }
		public void PrintLayoutChanged() { }
		public void CheckPrintStylesLoaded() { }
		public void Initialize(DevExpress.XtraPrinting.IPrintingSystem ps, DevExpress.XtraPrinting.ILink link, TreeListViewInfo viewInfo) { }
		public void Release() { }
		public void CreateArea(string areaName, DevExpress.XtraPrinting.IBrickGraphics graph) { }
		public void AcceptChanges() { }
		public void RejectChanges() { }
		public void ShowHelp() { }
		public bool SupportsHelp() { return false; }
		public bool HasPropertyEditor() { return false; }
		public UserControl PropertyEditorControl { get { return null; } }
		/// <summary>
		/// Disposing the printer disposes the appearance collection it created, together with the
		/// Changed subscription made in the constructor.
		/// </summary>
		public void Dispose() { appearance.Dispose(); }
	}
	/// <summary>Layout of a printout.</summary>
	public class TreeListPrintInfo { }
	public class PrintHelper {
		/// <summary>
		/// Callers can test this flag before calling the preview, print and export methods below.
		/// </summary>
		public static bool IsPrintingAvailable { get { return false; } }
		public static void ShowPreview(TreeList treeList) { }
		public static void Print(TreeList treeList) { }
		public static void ExportToRtf(TreeList treeList, object target) { }
		public static void ExportToPdf(TreeList treeList, object target) { }
		public static void ExportToHtml(TreeList treeList, object target) { }
		public static void ExportToText(TreeList treeList, object target) { }
		public static void ExportToXls(TreeList treeList, object target) { }
		public static void ExportToMht(TreeList treeList, object target) { }
		public static void ExportToMht(TreeList treeList, object target, string htmlCharSet) { }
		public static void ExportToMht(TreeList treeList, object target, string htmlCharSet, string title, bool compressed) { }
	}
}

namespace DevExpress.XtraTreeList.Localization {
	public enum TreeListStringId { ColumnCustomizationText, InvalidNodeExceptionText, MenuFooterSum, MenuFooterMin, MenuFooterMax, MenuFooterCount, MenuFooterAverage, MenuFooterNone, MenuColumnSortAscending, MenuColumnSortDescending, MenuColumnColumnCustomization, MenuColumnBestFit, MenuColumnBestFitAllColumns }
	/// <summary>The texts the control shows; Active can be replaced by a translated localizer.</summary>
	public class TreeListLocalizer {
		static TreeListLocalizer active = new TreeListLocalizer();
		/// <summary>
		/// Assigning null installs a fresh default localizer, so Active never returns null.
		/// </summary>
		public static TreeListLocalizer Active { get { return active; } set { active = value == null ? new TreeListLocalizer() : value; } }
		/// <summary>
		/// Returns the built-in English text for each known id. To translate, a subclass overrides
		/// this method and is assigned to Active.
		/// </summary>
		public virtual string GetLocalizedString(TreeListStringId id) {
			switch(id) {
				case TreeListStringId.ColumnCustomizationText: return "Customization";
				case TreeListStringId.InvalidNodeExceptionText: return " Do you want to correct the value?";
				case TreeListStringId.MenuFooterSum: return "Sum";
				case TreeListStringId.MenuFooterMin: return "Min";
				case TreeListStringId.MenuFooterMax: return "Max";
				case TreeListStringId.MenuFooterCount: return "Count";
				case TreeListStringId.MenuFooterAverage: return "Average";
				case TreeListStringId.MenuFooterNone: return "None";
				case TreeListStringId.MenuColumnSortAscending: return "Sort Ascending";
				case TreeListStringId.MenuColumnSortDescending: return "Sort Descending";
				case TreeListStringId.MenuColumnColumnCustomization: return "Column Chooser";
				case TreeListStringId.MenuColumnBestFit: return "Best Fit";
				case TreeListStringId.MenuColumnBestFitAllColumns: return "Best Fit (all columns)";
			}
			// An id without a case above falls back to the name of its enum member.
			return id.ToString();
		}
	}
}

namespace DevExpress.XtraTreeList.Menu {
	/// <summary>A context menu of the tree list (column header or footer).</summary>
	public class TreeListMenu : DevExpress.Utils.Menu.DXPopupMenu {
		TreeList treeList;
		public TreeListMenu(TreeList treeList) { this.treeList = treeList; }
		public TreeList TreeList { get { return treeList; } }
		/// <summary>
		/// Hands the tree list to the base Show overload together with the point.
		/// </summary>
		public void Show(Point pt) { Show(treeList, pt); }
	}
}

namespace DevExpress.XtraTreeList.Dragging {
	public class DragWindow {
		public static readonly Point InvisiblePoint = new Point(-10000, -10000);
	}
	public class DragMaster {
		public bool Dragging;
		/// <summary>
		/// Only the Dragging flag changes here; EndDrag clears it again.
		/// </summary>
		public void StartDrag(Bitmap image, Point start) { Dragging = true; }
		public void EndDrag() { Dragging = false; }
	}
}

namespace DevExpress.XtraTreeList.Blending {
	public class XtraTreeListBlending {
		bool enabled;
		public bool Enabled { get { return enabled; } set { enabled = value; } }
	}
}

namespace DevExpress.XtraTreeList.Accessibility {
	public class TreeListControlAccessible {
		/// <summary>
		/// Returns null for every id pair.
		/// </summary>
		public AccessibleObject GetAccessibleObjectById(int objectId, int childId) { return null; }
	}
}

namespace DevExpress.XtraTreeList.Columns {
	/// <summary>The list of hidden columns in the customization form; each item is drawn as a header.</summary>
	public class TreeListCustomizationListBox : ListBox {
		TreeListCustomizationForm form;
		DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel;
		/// <summary>
		/// Created lazily on the first read of Items.
		/// </summary>
		ColumnItems items;
		/// <summary>The hidden columns; BeginUpdate/EndUpdate batch the list box's repaint.</summary>
		public new ColumnItems Items { get { if(items == null) items = new ColumnItems(this); return items; } }
		/// <summary>
		/// Wraps the base ListBox item list. Every member casts owner to ListBox because
		/// owner.Items would return this wrapper again rather than the base collection.
		/// </summary>
		public class ColumnItems {
			TreeListCustomizationListBox owner;
			internal ColumnItems(TreeListCustomizationListBox owner) { this.owner = owner; }
			public void BeginUpdate() { owner.BeginUpdate(); }
			public void EndUpdate() { owner.EndUpdate(); }
			public void Clear() { ((ListBox)owner).Items.Clear(); }
			public int Add(TreeListColumn column) { return ((ListBox)owner).Items.Add(column); }
			public int Count { get { return ((ListBox)owner).Items.Count; } }
			public int IndexOf(object item) { return ((ListBox)owner).Items.IndexOf(item); }
			public object this[int index] { get { return ((ListBox)owner).Items[index]; } }
		}
		public TreeListCustomizationListBox(TreeListCustomizationForm form) {
			this.form = form;
			lookAndFeel = new DevExpress.LookAndFeel.UserLookAndFeel(this);
			// OwnerDrawFixed sends every item, each with the same fixed height, through
			// OnDrawItem.
			DrawMode = DrawMode.OwnerDrawFixed;
			// With IntegralHeight off, the box keeps the height it is given instead of shrinking
			// to fit whole items.
			IntegralHeight = false;
		}
		public DevExpress.LookAndFeel.UserLookAndFeel LookAndFeel { get { return lookAndFeel; } }
		protected override void OnDrawItem(DrawItemEventArgs e) {
			// ListBox can raise DrawItem with index -1, for example when the list is empty.
			// Indexing or casting such an item would throw.
			if(e.Index < 0 || e.Index >= Items.Count) return;
			TreeListColumn column = (TreeListColumn)Items[e.Index];
			// The cache wraps the event's Graphics for this one item and is disposed when drawing
			// ends.
			using(DevExpress.Utils.Drawing.GraphicsCache cache = new DevExpress.Utils.Drawing.GraphicsCache(e.Graphics)) {
				ColumnInfo ci = new ColumnInfo(column);
				ci.Cache = cache;
				ci.Bounds = e.Bounds;
				// The header is drawn pressed only for the column the form reports as
				// PressedColumn, compared by reference.
				ci.Pressed = column == form.PressedColumn;
				lookAndFeel.Painter.Header.DrawObject(ci);
			}
		}
		public void InvalidateItem(TreeListColumn column) {
			// A null column, or one not in the list, gives -1 and nothing is invalidated.
			// Otherwise only that item's rectangle repaints.
			int index = column == null ? -1 : Items.IndexOf(column);
			if(index >= 0) Invalidate(GetItemRectangle(index));
		}
		public bool ContainsPoint(Point pt) { return ClientRectangle.Contains(pt); }
		public ColumnInfo GetColumnInfoByPoint(Point pt) {
			// IndexFromPoint gives -1 for a point below the last item or outside the list.
			int index = IndexFromPoint(pt);
			if(index < 0 || index >= Items.Count) return null;
			ColumnInfo ci = new ColumnInfo((TreeListColumn)Items[index]);
			// Only Bounds is filled in; unlike OnDrawItem, no Cache is attached.
			ci.Bounds = GetItemRectangle(index);
			return ci;
		}
	}
}

namespace DevExpress.XtraTreeList.ViewInfo {
	/// <summary>The old styles of the tree list, read by name from its Styles.</summary>
	public class TreeListViewStylesInfo {
		TreeList treeList;
		public TreeListViewStylesInfo(TreeList treeList) { this.treeList = treeList; }
		ViewStyle Get(string name) { return treeList.GetStyleByName(name); }
		/// <summary>
		/// styleId indexes TreeListStylesInfo.DefaultStyleNames, and the name found there is looked
		/// up the same way as the named properties below.
		/// </summary>
		public ViewStyle GetStyle(int styleId) { return Get(TreeListStylesInfo.DefaultStyleNames[styleId]); }
		public ViewStyle TreeLine { get { return Get("TreeLine"); } }
		public ViewStyle Row { get { return Get("Row"); } }
		public ViewStyle Empty { get { return Get("Empty"); } }
		public ViewStyle FocusedRow { get { return Get("FocusedRow"); } }
		public ViewStyle SelectedRow { get { return Get("SelectedRow"); } }
	}
}
