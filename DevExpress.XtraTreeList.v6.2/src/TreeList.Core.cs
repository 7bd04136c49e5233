/*
 * Holds the control's state fields and the wiring the other parts rely on. Each event is stored in
 * the component's Events list under a static key object. Each Raise method fetches the handler by
 * that key and calls it only when one is attached. Many Before and Get raisers seed a value into
 * the args, let the handler change it, and copy it back, so with no handler the caller's value
 * stays as it was. Private properties rebuild flag enums from the Options objects, so the flag
 * view and the options view of each setting agree.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Data;
using DevExpress.XtraTreeList.Handler;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Painter;
using DevExpress.XtraTreeList.Printing;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList {
	/// <summary>
	/// The part of the control no folder holds: its fields, the events with the Raise methods no
	/// first-commit file writes, the hooks the other parts call, and the old flag/style surface
	/// kept live on top of the Options*/Appearance objects.
	/// </summary>
	public partial class TreeList {
		#region fields
		const string defKeyFieldName = "ID", defParentFieldName = "ParentID", defImageIndexFieldName = "ImageIndex";
		/// <summary>
		/// Handler lists are found by key object identity, so events whose accessors use the same
		/// key share one list.
		/// </summary>
		static readonly object cellValueChanging, cellValueChanged, columnChanged, getStateImage, getSelectImage, getPreviewText, getPrintPreviewText,
			getPrintCustomSummaryValue, getCustomSummaryValue, customNodeCellEdit, nodeCellStyle, getNodeDisplayValue, beforeExpand, beforeCollapse,
			beforeDragNode, beforeFocusNode, afterExpand, afterCollapse, afterDragNode, afterFocusNode, calcNodeHeight, calcNodeDragImageIndex,
			nodeChanged, focusedNodeChanged, focusedColumnChanged, columnWidthChanged, compareNodeValues, validatingEditor, validateNode,
			invalidValueException, invalidNodeException, selectionChanged, stateChanged, dragCancelNode, showCustomizationForm, hideCustomizationForm,
			columnButtonClick, shownEditor, hiddenEditor, customDrawNodeIndicator, customDrawNodeImages, customDrawColumnHeader, customDrawNodePreview,
			customDrawNodeButton, customDrawNodeCell, customDrawFooter, customDrawRowFooter, customDrawFooterCell, customDrawRowFooterCell,
			customDrawEmptyArea, customDrawNodeIndent, treelistMenuItemClick, showTreeListMenu, leftCoordChanged, topVisibleNodeIndexChanged,
			stateImageClick, selectImageClick, defaultPaintHelperChanged, showingEditor, nodesReloaded, createCustomNode, startSorting, endSorting,
			layoutUpdated, layoutUpgrade, beforeLoadLayout, virtualTreeGetChildNodes, virtualTreeGetCellValue, filterNode;

		TreeListAppearanceCollection appearance;
		/// <summary>
		/// UpdateElementsLookAndFeel makes elementsLookAndFeel take lookAndFeel as its parent.
		/// </summary>
		DevExpress.LookAndFeel.UserLookAndFeel lookAndFeel, elementsLookAndFeel;
		TreeListPainter painter;
		TreeListViewInfo viewInfo;
		TreeListHandler handler;
		TreeListPrinter printer;
		TreeListCustomizationForm customizationForm;
		NavigatableControlHelper navigationHelper;
		DevExpress.XtraTreeList.Scrolling.ScrollInfo scrollInfo;
		ScrollVisibility horzScrollVisibility, vertScrollVisibility;
		TreeListNodes nodes;
		TreeListColumnCollection columns;
		object dataSource;
		string dataMember;
		CurrencyManager currencyManager;
		TreeListData data;
		NodesComparer nodesComparer;
		TreeListNodesIterator nodesIterator;
		TreeListMultiSelection selection;
		ErrorInfo errorInfo;
		CloneInfoCollection cloneInfoList;
		object rootValue;
		int deletingNodeID;
		TreeListColumn pressedColumn, sizedColumn;
		TreeListNode pressedNode, currentSetFocus, focusedNode, topVisibleNode;
		object columnsImageList, selectImageList, stateImageList;
		int lockUpdate, lockScrollUpdate, lockSort, lockListChanged, lockUpdateDataSource, lockUnbound, lockReloadNodes, lockDelete,
			lockRefresh, lockDeserializing, lockExpandCollapse, closingEditor;
		bool lockRaiseCellValueChangedEvent, isFocusedNodeDataModified, refreshFired, canFilterNodes, bestFitVisibleOnly, mouseIn;
		string keyFieldName, parentFieldName, imageIndexFieldName, previewFieldName, incrementalText, layoutVersion;
		BorderStyles borderStyle;
		ShowButtonModeEnum showButtonMode;
		Hashtable autoHeights;
		TreeListOptionsView optionsView;
		TreeListOptionsBehavior optionsBehavior;
		TreeListOptionsPrint optionsPrint;
		TreeListOptionsSelection optionsSelection;
		TreeListOptionsMenu optionsMenu;
		int rowHeight, columnPanelRowHeight, previewLineCount, customizationRowCount, indicatorWidth, rowAsFooterCount, dragExpandDelay,
			horzScrollStep, treeLevelWidth, focusedRowIndex = -1, focusedCellIndex, topVisibleNodeIndex, leftCoord, rowCount = -1, allNodesCount = -1;
		LineStyle treeLineStyle;
		StyleHashTable viewStyles;
		TreeListViewStylesInfo viewStylesInfo;
		DevExpress.XtraTreeList.Blending.XtraTreeListBlending blending;
		ViewStyleHashtable styles;
		Rectangle customizationFormBounds;
		DevExpress.XtraTreeList.StyleFormatConditions.StyleFormatConditionCollection formatConditionsCore;
		FilterConditionCollection filterConditionsCore;
		TreeListVirtualDataHelper virtualDataHelper;
		#endregion

		#region properties
		/// <summary>
		/// Links the element look-and-feel to the control's own, so its settings follow those of
		/// lookAndFeel.
		/// </summary>
		void UpdateElementsLookAndFeel() { elementsLookAndFeel.ParentLookAndFeel = lookAndFeel; }

		/// <summary>
		/// Counts images only for an ImageList; null or any other kind of image source gives 0.
		/// </summary>
		internal static int GetImageCount(object images) { ImageList il = images as ImageList; return il == null ? 0 : il.Images.Count; }
		protected internal TreeListPrinter Printer { get { return printer; } }
		/// <summary>
		/// OnColumnVisibleIndexChanged keeps this list ordered by each column's VisibleIndex.
		/// </summary>
		protected internal VisibleColumnsList VisibleColumns;
		protected internal VisibleColumnsList SortedColumns;
		/// <summary>
		/// This is simply the negation of IsLoading.
		/// </summary>
		protected internal bool IsInitialized { get { return !IsLoading; } }
		/// <summary>
		/// Does nothing while IsLoading. The work sits between BeginUpdate and EndUpdate, and
		/// EndUpdate is in finally so an exception in loading or sorting cannot skip it. The order
		/// matters: data is loaded first (when CanForceLoadNodes), the view info is marked for
		/// restore, visible indices are normalized, sort columns are rebuilt, and nodes are sorted
		/// last so the sort sees both the loaded nodes and the current sort columns.
		/// </summary>
		protected virtual void OnLoadedCore() {
			if(IsLoading) return;
			BeginUpdate();
			try {
				if(CanForceLoadNodes) UpdateDataSource(true);
				viewInfo.RC.NeedsRestore = true;
				NormalizeVisibleColumnIndices();
				RefreshSortColumns();
				DoSort(Nodes, true);
			}
			finally { EndUpdate(); }
		}

		internal void SetPressedColumn(TreeListColumn column) { pressedColumn = column; }
		internal void SetSizedColumn(TreeListColumn column) { sizedColumn = column; }
		internal void SetPressedNode(TreeListNode node) { pressedNode = node; }
		protected internal object DXAccessible { get { return null; } }
		/// <summary>
		/// The text is the column's Format applied to the value returned by InternalGetNodeValue.
		/// </summary>
		protected internal virtual string GetNodeDisplayText(TreeListNode node, TreeListColumn column) {
			return column.Format.GetDisplayText(InternalGetNodeValue(node, column));
		}
		/// <summary>
		/// Without a CalcNodeHeight handler the given height passes through unchanged. With one,
		/// the handler's NodeHeight is returned: 18 in, the handler sets 30, and 30 comes out.
		/// </summary>
		internal int InternalCalcNodeHeight(TreeListNode node, int height) {
			CalcNodeHeightEventHandler h = (CalcNodeHeightEventHandler)Events[calcNodeHeight];
			if(h == null) return height;
			CalcNodeHeightEventArgs e = new CalcNodeHeightEventArgs(node, height);
			h(this, e);
			return e.NodeHeight;
		}
		/// <summary>
		/// Runs only when a FilterNode handler is attached. The event is raised for each node the
		/// iterator visits, then ResetNodesCounters runs; with no handler both steps are skipped.
		/// </summary>
		void PerformFilteringNodes() {
			FilterNodeEventHandler h = (FilterNodeEventHandler)Events[filterNode];
			if(h == null) return;
			nodesIterator.DoOperation(new FilterNodesOperation(this));
			ResetNodesCounters();
		}
		/// <summary>
		/// An iterator operation that raises FilterNode once for each node it is given;
		/// nodesIterator.DoOperation decides which nodes are visited.
		/// </summary>
		class FilterNodesOperation : TreeListOperation {
			TreeList treeList;
			public FilterNodesOperation(TreeList treeList) { this.treeList = treeList; }
			public override void Execute(TreeListNode node) {
				FilterNodeEventArgs e = new FilterNodeEventArgs(node);
				treeList.RaiseFilterNodeEvent(e);
			}
		}
		/// <summary>
		/// The layout is updated before ColumnWidthChanged is raised, so handlers run after the
		/// layout change.
		/// </summary>
		protected internal virtual void InternalColumnWidthChanged(TreeListColumn column) {
			LayoutChanged();
			RaiseColumnWidthChanged(column);
		}
		/// <summary>
		/// Ignored while deserializing. The second argument to RecalcSortColumns is true when Shift
		/// is not held, as read from Control.ModifierKeys at call time, so the result depends on
		/// the keyboard state rather than on the caller. Nodes are re-sorted from the root before
		/// the layout update.
		/// </summary>
		protected internal virtual void InternalColumnSortChanged(TreeListColumn column) {
			if(IsDeserializing) return;
			RecalcSortColumns(column, (Control.ModifierKeys & Keys.Shift) == 0);
			DoSort(Nodes, true);
			LayoutChanged();
		}
		/// <summary>
		/// Background erasing is skipped; the painter's empty-area fill in DoDraw covers the client
		/// rectangle, so the background is not drawn twice.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e) { }
		#endregion

		#region old flag and style surface
		/// <summary>
		/// Computed on every read, with nothing stored. Each true option sets its matching flag and
		/// every other flag stays clear, so with only AutoWidth and ShowColumns on, the result is
		/// AutoWidth | ShowColumns.
		/// </summary>
		ViewOptionsFlags ViewOptionsCore {
			get {
				ViewOptionsFlags f = ViewOptionsFlags.None;
				TreeListOptionsView o = OptionsView;
				if(o.AutoWidth) f |= ViewOptionsFlags.AutoWidth;
				if(o.ShowColumns) f |= ViewOptionsFlags.ShowColumns;
				if(o.ShowButtons) f |= ViewOptionsFlags.ShowButtons;
				if(o.ShowHorzLines) f |= ViewOptionsFlags.ShowHorzLines;
				if(o.ShowVertLines) f |= ViewOptionsFlags.ShowVertLines;
				if(o.ShowIndicator) f |= ViewOptionsFlags.ShowIndicator;
				if(o.ShowFocusedFrame) f |= ViewOptionsFlags.ShowFocusedFrame;
				if(o.ShowRoot) f |= ViewOptionsFlags.ShowRoot;
				if(o.AutoCalcPreviewLineCount) f |= ViewOptionsFlags.AutoCalcPreviewLineCount;
				if(o.ShowSummaryFooter) f |= ViewOptionsFlags.ShowSummaryFooter;
				if(o.ShowRowFooterSummary) f |= ViewOptionsFlags.ShowRowFooterSummary;
				if(o.ShowPreview) f |= ViewOptionsFlags.ShowPreview;
				if(o.ShowIndentAsRowStyle) f |= ViewOptionsFlags.ShowIndentAsRowStyle;
				if(o.EnableAppearanceOddRow) f |= ViewOptionsFlags.EnableAppearanceOddRow;
				if(o.EnableAppearanceEvenRow) f |= ViewOptionsFlags.EnableAppearanceEvenRow;
				if(o.ShowTreeLines) f |= ViewOptionsFlags.ShowTreeLines;
				return f;
			}
		}
		/// <summary>
		/// Source of the behavior flag bits that BehaviorOptionsCore does not take from the options
		/// objects.
		/// </summary>
		BehaviorOptionsFlags oldBehaviorFlags;
		/// <summary>The flags the options objects hold, plus the flags that have no option (kept as they were set).</summary>
		BehaviorOptionsFlags BehaviorOptionsCore {
			get {
				BehaviorOptionsFlags f = OptionsBehavior.ConvertToFlags();
				if(OptionsSelection.MultiSelect) f |= BehaviorOptionsFlags.MultiSelect;
				// MappedBehaviorFlags and MultiSelect are masked out of oldBehaviorFlags, so the
				// options objects always decide those bits. If oldBehaviorFlags has MultiSelect
				// set but OptionsSelection.MultiSelect is false, the result lacks MultiSelect. A
				// bit outside both sets is copied through unchanged.
				return f | (oldBehaviorFlags & ~(MappedBehaviorFlags | BehaviorOptionsFlags.MultiSelect));
			}
		}
		/// <summary>
		/// Taken once from a fresh TreeListOptionsBehavior when the type is initialized, and shared
		/// by every instance.
		/// </summary>
		static readonly BehaviorOptionsFlags MappedBehaviorFlags = new TreeListOptionsBehavior().ConvertToFlagsMask();
		/// <summary>
		/// Only these three selection options are mapped; all other SelectionOptionsFlags bits
		/// always read as clear.
		/// </summary>
		SelectionOptionsFlags SelectionOptionsCore {
			get {
				SelectionOptionsFlags f = SelectionOptionsFlags.None;
				if(OptionsSelection.InvertSelection) f |= SelectionOptionsFlags.InvertSelection;
				if(OptionsSelection.EnableAppearanceFocusedRow) f |= SelectionOptionsFlags.EnableAppearanceFocusedRow;
				if(OptionsSelection.EnableAppearanceFocusedCell) f |= SelectionOptionsFlags.EnableAppearanceFocusedCell;
				return f;
			}
		}
		#endregion

		#region events
		/// <summary>
		/// Each accessor adds the handler to, or removes it from, the Events list under its key;
		/// the matching Raise method fetches the combined delegate by that same key.
		/// </summary>
		public event NodeEventHandler AfterExpand { add { Events.AddHandler(afterExpand, value); } remove { Events.RemoveHandler(afterExpand, value); } }
		public event NodeEventHandler AfterCollapse { add { Events.AddHandler(afterCollapse, value); } remove { Events.RemoveHandler(afterCollapse, value); } }
		public event NodeEventHandler AfterDragNode { add { Events.AddHandler(afterDragNode, value); } remove { Events.RemoveHandler(afterDragNode, value); } }
		public event NodeEventHandler AfterFocusNode { add { Events.AddHandler(afterFocusNode, value); } remove { Events.RemoveHandler(afterFocusNode, value); } }
		public event BeforeExpandEventHandler BeforeExpand { add { Events.AddHandler(beforeExpand, value); } remove { Events.RemoveHandler(beforeExpand, value); } }
		public event BeforeCollapseEventHandler BeforeCollapse { add { Events.AddHandler(beforeCollapse, value); } remove { Events.RemoveHandler(beforeCollapse, value); } }
		public event BeforeDragNodeEventHandler BeforeDragNode { add { Events.AddHandler(beforeDragNode, value); } remove { Events.RemoveHandler(beforeDragNode, value); } }
		public event BeforeFocusNodeEventHandler BeforeFocusNode { add { Events.AddHandler(beforeFocusNode, value); } remove { Events.RemoveHandler(beforeFocusNode, value); } }
		public event FocusedNodeChangedEventHandler FocusedNodeChanged { add { Events.AddHandler(focusedNodeChanged, value); } remove { Events.RemoveHandler(focusedNodeChanged, value); } }
		public event FocusedColumnChangedEventHandler FocusedColumnChanged { add { Events.AddHandler(focusedColumnChanged, value); } remove { Events.RemoveHandler(focusedColumnChanged, value); } }
		public event ColumnChangedEventHandler ColumnChanged { add { Events.AddHandler(columnChanged, value); } remove { Events.RemoveHandler(columnChanged, value); } }
		public event ColumnChangedEventHandler ColumnWidthChanged { add { Events.AddHandler(columnWidthChanged, value); } remove { Events.RemoveHandler(columnWidthChanged, value); } }
		public event CalcNodeHeightEventHandler CalcNodeHeight { add { Events.AddHandler(calcNodeHeight, value); } remove { Events.RemoveHandler(calcNodeHeight, value); } }
		public event CalcNodeDragImageIndexEventHandler CalcNodeDragImageIndex { add { Events.AddHandler(calcNodeDragImageIndex, value); } remove { Events.RemoveHandler(calcNodeDragImageIndex, value); } }
		public event NodeChangedEventHandler NodeChanged { add { Events.AddHandler(nodeChanged, value); } remove { Events.RemoveHandler(nodeChanged, value); } }
		public event CompareNodeValuesEventHandler CompareNodeValues { add { Events.AddHandler(compareNodeValues, value); } remove { Events.RemoveHandler(compareNodeValues, value); } }
		public event ValidateNodeEventHandler ValidateNode { add { Events.AddHandler(validateNode, value); } remove { Events.RemoveHandler(validateNode, value); } }
		public event InvalidNodeExceptionEventHandler InvalidNodeException { add { Events.AddHandler(invalidNodeException, value); } remove { Events.RemoveHandler(invalidNodeException, value); } }
		public event EventHandler SelectionChanged { add { Events.AddHandler(selectionChanged, value); } remove { Events.RemoveHandler(selectionChanged, value); } }
		public event EventHandler StateChanged { add { Events.AddHandler(stateChanged, value); } remove { Events.RemoveHandler(stateChanged, value); } }
		public event EventHandler DragCancelNode { add { Events.AddHandler(dragCancelNode, value); } remove { Events.RemoveHandler(dragCancelNode, value); } }
		public event EventHandler ShowCustomizationForm { add { Events.AddHandler(showCustomizationForm, value); } remove { Events.RemoveHandler(showCustomizationForm, value); } }
		public event EventHandler HideCustomizationForm { add { Events.AddHandler(hideCustomizationForm, value); } remove { Events.RemoveHandler(hideCustomizationForm, value); } }
		public event EventHandler ColumnButtonClick { add { Events.AddHandler(columnButtonClick, value); } remove { Events.RemoveHandler(columnButtonClick, value); } }
		public event EventHandler ShownEditor { add { Events.AddHandler(shownEditor, value); } remove { Events.RemoveHandler(shownEditor, value); } }
		public event EventHandler HiddenEditor { add { Events.AddHandler(hiddenEditor, value); } remove { Events.RemoveHandler(hiddenEditor, value); } }
		public event NodeClickEventHandler StateImageClick { add { Events.AddHandler(stateImageClick, value); } remove { Events.RemoveHandler(stateImageClick, value); } }
		public event NodeClickEventHandler SelectImageClick { add { Events.AddHandler(selectImageClick, value); } remove { Events.RemoveHandler(selectImageClick, value); } }
		public event CreateCustomNodeEventHandler CreateCustomNode { add { Events.AddHandler(createCustomNode, value); } remove { Events.RemoveHandler(createCustomNode, value); } }
		public event GetStateImageEventHandler GetStateImage { add { Events.AddHandler(getStateImage, value); } remove { Events.RemoveHandler(getStateImage, value); } }
		public event GetSelectImageEventHandler GetSelectImage { add { Events.AddHandler(getSelectImage, value); } remove { Events.RemoveHandler(getSelectImage, value); } }
		public event GetPreviewTextEventHandler GetPreviewText { add { Events.AddHandler(getPreviewText, value); } remove { Events.RemoveHandler(getPreviewText, value); } }
		public event GetPreviewTextEventHandler GetPrintPreviewText { add { Events.AddHandler(getPrintPreviewText, value); } remove { Events.RemoveHandler(getPrintPreviewText, value); } }
		public event GetCustomSummaryValueEventHandler GetCustomSummaryValue { add { Events.AddHandler(getCustomSummaryValue, value); } remove { Events.RemoveHandler(getCustomSummaryValue, value); } }
		public event GetCustomSummaryValueEventHandler GetPrintCustomSummaryValue { add { Events.AddHandler(getPrintCustomSummaryValue, value); } remove { Events.RemoveHandler(getPrintCustomSummaryValue, value); } }
		/// <summary>The editor of one cell; GetCustomNodeCellEdit is the older name of the same event.</summary>
		public event GetCustomNodeCellEditEventHandler CustomNodeCellEdit { add { Events.AddHandler(customNodeCellEdit, value); } remove { Events.RemoveHandler(customNodeCellEdit, value); } }
		public event GetCustomNodeCellEditEventHandler GetCustomNodeCellEdit { add { Events.AddHandler(customNodeCellEdit, value); } remove { Events.RemoveHandler(customNodeCellEdit, value); } }
		/// <summary>The appearance of one cell; GetCustomNodeCellStyle is the older name of the same event.</summary>
		public event GetCustomNodeCellStyleEventHandler NodeCellStyle { add { Events.AddHandler(nodeCellStyle, value); } remove { Events.RemoveHandler(nodeCellStyle, value); } }
		public event GetCustomNodeCellStyleEventHandler GetCustomNodeCellStyle { add { Events.AddHandler(nodeCellStyle, value); } remove { Events.RemoveHandler(nodeCellStyle, value); } }
		public event GetNodeDisplayValueEventHandler GetNodeDisplayValue { add { Events.AddHandler(getNodeDisplayValue, value); } remove { Events.RemoveHandler(getNodeDisplayValue, value); } }
		public event CustomDrawNodeIndicatorEventHandler CustomDrawNodeIndicator { add { Events.AddHandler(customDrawNodeIndicator, value); } remove { Events.RemoveHandler(customDrawNodeIndicator, value); } }
		public event CustomDrawNodeImagesEventHandler CustomDrawNodeImages { add { Events.AddHandler(customDrawNodeImages, value); } remove { Events.RemoveHandler(customDrawNodeImages, value); } }
		public event CustomDrawColumnHeaderEventHandler CustomDrawColumnHeader { add { Events.AddHandler(customDrawColumnHeader, value); } remove { Events.RemoveHandler(customDrawColumnHeader, value); } }
		public event CustomDrawNodePreviewEventHandler CustomDrawNodePreview { add { Events.AddHandler(customDrawNodePreview, value); } remove { Events.RemoveHandler(customDrawNodePreview, value); } }
		public event CustomDrawNodeButtonEventHandler CustomDrawNodeButton { add { Events.AddHandler(customDrawNodeButton, value); } remove { Events.RemoveHandler(customDrawNodeButton, value); } }
		public event CustomDrawNodeCellEventHandler CustomDrawNodeCell { add { Events.AddHandler(customDrawNodeCell, value); } remove { Events.RemoveHandler(customDrawNodeCell, value); } }
		public event CustomDrawFooterEventHandler CustomDrawFooter { add { Events.AddHandler(customDrawFooter, value); } remove { Events.RemoveHandler(customDrawFooter, value); } }
		public event CustomDrawRowFooterEventHandler CustomDrawRowFooter { add { Events.AddHandler(customDrawRowFooter, value); } remove { Events.RemoveHandler(customDrawRowFooter, value); } }
		public event CustomDrawFooterCellEventHandler CustomDrawFooterCell { add { Events.AddHandler(customDrawFooterCell, value); } remove { Events.RemoveHandler(customDrawFooterCell, value); } }
		public event CustomDrawRowFooterCellEventHandler CustomDrawRowFooterCell { add { Events.AddHandler(customDrawRowFooterCell, value); } remove { Events.RemoveHandler(customDrawRowFooterCell, value); } }
		public event CustomDrawEmptyAreaEventHandler CustomDrawEmptyArea { add { Events.AddHandler(customDrawEmptyArea, value); } remove { Events.RemoveHandler(customDrawEmptyArea, value); } }
		public event CustomDrawNodeIndentEventHandler CustomDrawNodeIndent { add { Events.AddHandler(customDrawNodeIndent, value); } remove { Events.RemoveHandler(customDrawNodeIndent, value); } }
		public event TreeListMenuItemClickEventHandler TreeListMenuItemClick { add { Events.AddHandler(treelistMenuItemClick, value); } remove { Events.RemoveHandler(treelistMenuItemClick, value); } }
		public event TreeListMenuEventHandler ShowTreeListMenu { add { Events.AddHandler(showTreeListMenu, value); } remove { Events.RemoveHandler(showTreeListMenu, value); } }
		#endregion

		#region Raise methods
		/// <summary>
		/// Each after-event fires only when a handler is attached, and builds new args on every
		/// call.
		/// </summary>
		protected internal virtual void RaiseAfterExpand(TreeListNode node) { NodeEventHandler h = (NodeEventHandler)Events[afterExpand]; if(h != null) h(this, new NodeEventArgs(node)); }
		protected internal virtual void RaiseAfterCollapse(TreeListNode node) { NodeEventHandler h = (NodeEventHandler)Events[afterCollapse]; if(h != null) h(this, new NodeEventArgs(node)); }
		protected internal virtual void RaiseAfterDragNode(TreeListNode node) { NodeEventHandler h = (NodeEventHandler)Events[afterDragNode]; if(h != null) h(this, new NodeEventArgs(node)); }
		protected internal virtual void RaiseAfterFocusNode(TreeListNode node) { NodeEventHandler h = (NodeEventHandler)Events[afterFocusNode]; if(h != null) h(this, new NodeEventArgs(node)); }
		/// <summary>
		/// The caller's allow value seeds CanExpand and the handler's final value is copied back;
		/// with no handler, allow is untouched. For example, allow true with a handler that sets
		/// CanExpand false leaves allow false after the call.
		/// </summary>
		protected internal virtual void RaiseBeforeExpand(TreeListNode node, ref bool allow) {
			BeforeExpandEventHandler h = (BeforeExpandEventHandler)Events[beforeExpand];
			if(h == null) return;
			BeforeExpandEventArgs e = new BeforeExpandEventArgs(node); e.CanExpand = allow; h(this, e); allow = e.CanExpand;
		}
		/// <summary>
		/// Uses the same seed-and-copy-back pattern for CanCollapse.
		/// </summary>
		protected internal virtual void RaiseBeforeCollapse(TreeListNode node, ref bool allow) {
			BeforeCollapseEventHandler h = (BeforeCollapseEventHandler)Events[beforeCollapse];
			if(h == null) return;
			BeforeCollapseEventArgs e = new BeforeCollapseEventArgs(node); e.CanCollapse = allow; h(this, e); allow = e.CanCollapse;
		}
		/// <summary>
		/// Uses the same seed-and-copy-back pattern for CanDrag.
		/// </summary>
		protected internal virtual void RaiseBeforeDragNode(TreeListNode node, ref bool allow) {
			BeforeDragNodeEventHandler h = (BeforeDragNodeEventHandler)Events[beforeDragNode];
			if(h == null) return;
			BeforeDragNodeEventArgs e = new BeforeDragNodeEventArgs(node); e.CanDrag = allow; h(this, e); allow = e.CanDrag;
		}
		/// <summary>
		/// Uses the same seed-and-copy-back pattern for CanFocus, with both the previous and the
		/// new node passed to the handler.
		/// </summary>
		protected internal virtual void RaiseBeforeFocusNode(TreeListNode oldNode, TreeListNode node, ref bool allow) {
			BeforeFocusNodeEventHandler h = (BeforeFocusNodeEventHandler)Events[beforeFocusNode];
			if(h == null) return;
			BeforeFocusNodeEventArgs e = new BeforeFocusNodeEventArgs(oldNode, node); e.CanFocus = allow; h(this, e); allow = e.CanFocus;
		}
		/// <summary>
		/// Nothing is raised while the control is disposing. focusedNodeChangedCounter stays raised
		/// for as long as the handler runs and is lowered in finally even if the handler throws, so
		/// nested raises stack the count.
		/// </summary>
		protected internal virtual void RaiseFocusedNodeChanged(TreeListNode oldNode, TreeListNode node) {
			if(TreeListDisposing) return;
			FocusedNodeChangedEventHandler h = (FocusedNodeChangedEventHandler)Events[focusedNodeChanged];
			if(h == null) return;
			focusedNodeChangedCounter++;
			try { h(this, new FocusedNodeChangedEventArgs(oldNode, node)); }
			finally { focusedNodeChangedCounter--; }
		}
		/// <summary>The older name of the GetCustomNodeCellEdit event's key.</summary>
		static object getCustomNodeCellEdit { get { return customNodeCellEdit; } }
		protected virtual void RaiseNodeChanged(NodeChangedEventArgs e) { NodeChangedEventHandler h = (NodeChangedEventHandler)Events[nodeChanged]; if(h != null) h(this, e); }
		protected virtual void RaiseCalcNodeDragImageIndex(CalcNodeDragImageIndexEventArgs e) { CalcNodeDragImageIndexEventHandler h = (CalcNodeDragImageIndexEventHandler)Events[calcNodeDragImageIndex]; if(h != null) h(this, e); }
		/// <summary>
		/// The incoming imageIndex goes into the args and NodeImageIndex comes back out; with no
		/// handler the index is unchanged.
		/// </summary>
		protected virtual void RaiseGetStateImage(TreeListNode node, ref int imageIndex) {
			GetStateImageEventHandler h = (GetStateImageEventHandler)Events[getStateImage];
			if(h == null) return;
			GetStateImageEventArgs e = new GetStateImageEventArgs(node, imageIndex); h(this, e); imageIndex = e.NodeImageIndex;
		}
		/// <summary>
		/// Same as the state image, plus a focused flag the handler can use to pick a different
		/// image.
		/// </summary>
		protected virtual void RaiseGetSelectImage(TreeListNode node, bool focused, ref int imageIndex) {
			GetSelectImageEventHandler h = (GetSelectImageEventHandler)Events[getSelectImage];
			if(h == null) return;
			GetSelectImageEventArgs e = new GetSelectImageEventArgs(node, imageIndex, focused); h(this, e); imageIndex = e.NodeImageIndex;
		}
		/// <summary>What a GetNodeDisplayValue handler puts in the place of a cell's data.</summary>
		protected virtual void RaiseGetNodeDisplayValue(GetNodeDisplayValueEventArgs e, ref object value) {
			GetNodeDisplayValueEventHandler h = (GetNodeDisplayValueEventHandler)Events[getNodeDisplayValue];
			if(h == null) return;
			// Unlike the other raisers, this one does not copy the incoming value into the args,
			// so e must already carry it; whatever e.Value holds after the handler replaces value.
			h(this, e); value = e.Value;
		}
		protected internal virtual void RaiseColumnWidthChanged(TreeListColumn column) { ColumnChangedEventHandler h = (ColumnChangedEventHandler)Events[columnWidthChanged]; if(h != null) h(this, new ColumnChangedEventArgs(column)); }
		/// <summary>
		/// Returns e.Appearance whether or not a handler is attached, so with no handler the caller
		/// gets the args' initial appearance back.
		/// </summary>
		protected internal virtual AppearanceObject RaiseGetCustomNodeCellStyle(GetCustomNodeCellStyleEventArgs e) {
			GetCustomNodeCellStyleEventHandler h = (GetCustomNodeCellStyleEventHandler)Events[nodeCellStyle];
			if(h != null) h(this, e);
			return e.Appearance;
		}
		/// <summary>
		/// The args carry the parent node of the given collection and a flag that is true only when
		/// nodes is the root Nodes collection. With no handler, value keeps what the caller passed.
		/// </summary>
		protected internal virtual void RaiseGetCustomSummaryValue(TreeListNodes nodes, TreeListColumn column, ref object value) {
			GetCustomSummaryValueEventHandler h = (GetCustomSummaryValueEventHandler)Events[getCustomSummaryValue];
			if(h == null) return;
			GetCustomSummaryValueEventArgs e = new GetCustomSummaryValueEventArgs(nodes.ParentNode, column, nodes == Nodes);
			h(this, e);
			value = e.CustomValue;
		}
		/// <summary>
		/// Same as RaiseGetCustomSummaryValue but under its own key, so printed summaries can
		/// differ from those shown on screen.
		/// </summary>
		protected internal virtual void RaiseGetPrintCustomSummaryValue(TreeListNodes nodes, TreeListColumn column, ref object value) {
			GetCustomSummaryValueEventHandler h = (GetCustomSummaryValueEventHandler)Events[getPrintCustomSummaryValue];
			if(h == null) return;
			GetCustomSummaryValueEventArgs e = new GetCustomSummaryValueEventArgs(nodes.ParentNode, column, nodes == Nodes);
			h(this, e);
			value = e.CustomValue;
		}
		/// <summary>
		/// With no handler the text keeps what the caller passed in.
		/// </summary>
		protected internal virtual void RaiseGetPrintPreviewText(TreeListNode node, ref string text) {
			GetPreviewTextEventHandler h = (GetPreviewTextEventHandler)Events[getPrintPreviewText];
			if(h == null) return;
			GetPreviewTextEventArgs e = new GetPreviewTextEventArgs(node, text); h(this, e); text = e.PreviewText;
		}
		protected internal virtual void RaiseSelectionChanged() { EventHandler h = (EventHandler)Events[selectionChanged]; if(h != null) h(this, EventArgs.Empty); }
		protected internal virtual void RaiseStateChanged() { EventHandler h = (EventHandler)Events[stateChanged]; if(h != null) h(this, EventArgs.Empty); }
		protected internal virtual void RaiseStateImageClick(NodeClickEventArgs e) { NodeClickEventHandler h = (NodeClickEventHandler)Events[stateImageClick]; if(h != null) h(this, e); }
		protected internal virtual void RaiseSelectImageClick(NodeClickEventArgs e) { NodeClickEventHandler h = (NodeClickEventHandler)Events[selectImageClick]; if(h != null) h(this, e); }
		#endregion
	}

	/// <summary>Sorting helper that caches node positions between BeforeSort and AfterSort.</summary>
	public interface INodesComparer {
		void BeforeSort();
		void AfterSort();
	}

}
namespace DevExpress.XtraTreeList {
	public partial class TreeList {
		/// <summary>Column sizing by the handler: the column takes the new width, in auto-width mode from its right neighbours.</summary>
		internal void ResizeSizedColumn(TreeListColumn column, int width) {
			// delta is the requested change in visible width: asking for 120 on a column now 100
			// gives 20. right sums the visible widths of all columns to its right and is passed to
			// ResizeColumn. A hidden column (index below 0) or a zero delta returns without a
			// layout update.
			int index = column.VisibleIndex, delta = width - column.VisibleWidth;
			if(index < 0 || delta == 0) return;
			int right = 0;
			for(int i = index + 1; i < VisibleColumns.Count; i++) right += VisibleColumns[i].VisibleWidth;
			ResizeColumn(index, delta, right);
			LayoutChanged();
		}
		/// <summary>A column shown, hidden or moved through its VisibleIndex.</summary>
		internal void OnColumnVisibleIndexChanged(TreeListColumn column, int oldIndex) {
			// Ignored during loading and deserialization; OnLoadedCore normalizes the indices
			// afterwards.
			if(IsLoading || IsDeserializing) return;
			// The focused column is captured before the list changes, so its new position can be
			// checked afterwards.
			TreeListColumn focused = FocusedColumn;
			VisibleColumns.Remove(column);
			// The column is removed, then reinserted at its new visibleIndex clamped to the list
			// end; a negative index leaves it out. Index 7 with four other visible columns puts it
			// at position 4.
			if(column.visibleIndex >= 0) VisibleColumns.Insert(Math.Min(column.visibleIndex, VisibleColumns.Count), column);
			// Renumbers the columns so each VisibleIndex matches its new position in the list.
			RefreshVisibleColumnsIndexes();
			// ColumnMoved gets the new and old positions plus the column to keep focused. That is
			// the previous focused column if it is still visible, else the first visible column,
			// or null when none is visible.
			ColumnMoved(column.visibleIndex, oldIndex, focused != null && focused.VisibleIndex >= 0 ? focused : (VisibleColumns.Count > 0 ? VisibleColumns[0] : null));
			RefreshCustomizationForm();
			LayoutChanged();
		}
		/// <summary>Keys from the in-place editor that move out of it.</summary>
		internal void InternalEditorKeyDown(KeyEventArgs e) {
			// EditorKeyDown handlers see the key first; only keys they leave unhandled go on to
			// the handler, whose result sets Handled.
			RaiseEditorKeyDown(e);
			if(!e.Handled) e.Handled = Handler.ProcessChildControlKey(e);
		}
	}
}
