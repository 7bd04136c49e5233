/*
 * Defines bit-flag option sets for behavior, printing, view and menus, plus state and small value
 * enums. In the [Flags] enums each option owns one bit, so options combine with OR and are tested
 * with AND. BehaviorOptionsFlags is based on long because its bits reach 48, past what an int
 * holds. The plain enums number their members from zero in declared order, except where a member
 * reuses another's value.
 */
using System;
namespace DevExpress.XtraTreeList {
	/// <summary>
	/// Bits 0 to 18 come from int shifts widened to long. Default ORs eleven of them to give 464357
	/// (0x715E5), so MultiSelect, DragNodes, UseTabKey and every flag from bit 19 up start off.
	/// </summary>
	[Flags]
	public enum BehaviorOptionsFlags : long {
		None = 0,
		Editable = 1 << 0,
		MultiSelect = 1 << 1,
		MoveOnEdit = 1 << 2,
		PopulateServiceColumns = 1 << 3,
		DragNodes = 1 << 4,
		ExpandNodeOnDrag = 1 << 5,
		ShowToolTips = 1 << 6,
		ResizeNodes = 1 << 7,
		AutoSelectAllInEditor = 1 << 8,
		MouseUpEditorActivation = 1 << 9,
		AutoNodeHeight = 1 << 10,
		CanCloneNodesOnDrop = 1 << 11,
		AutoChangeParent = 1 << 12,
		UseTabKey = 1 << 13,
		EnterMovesNextColumn = 1 << 14,
		AutoMoveRowFocus = 1 << 15,
		CloseEditorOnLostFocus = 1 << 16,
		KeepSelectedOnClick = 1 << 17,
		SmartMouseHover = 1 << 18,
		// Names the callers' designer code uses besides the ones above.
		AllowIncrementalSearch = 1L << 19, AutoPopulateColumns = 1L << 20, DragRows = 1L << 21, AllowDragDrop = 1L << 22,
		AllowMoveColumnToDifferentBands = 1L << 23, AllowMoveColumnToOutsideChooser = 1L << 24, AllowRecursiveNodeChecking = 1L << 25,
		AllowSingleNodeDragging = 1L << 26, AllowTabSelection = 1L << 27, AutoSelectLastColumnEnabled = 1L << 28, CanExpandOnDblClick = 1L << 29,
		/// <summary>
		/// The 1L operand matters from here on: with an int operand, 1 &lt;&lt; 31 would be
		/// negative, and 1 &lt;&lt; 32 would wrap back to bit 0, because C# masks int shift counts
		/// to five bits.
		/// </summary>
		CancelUpdateCurrent = 1L << 30, CheckboxClickResponsive = 1L << 31, ColumnsCanBlinkChanging = 1L << 32, DisableRowAutoHeight = 1L << 33,
		ExpandNodesOnSelection = 1L << 34, FocusAndDragColumnsFitsClient = 1L << 35, KeepSelection = 1L << 36, KeepVerticesWhenCollapsing = 1L << 37,
		LookInNestedItems = 1L << 38, Markable = 1L << 39, NoExpandOnCtrlClick = 1L << 40, PaintVertLinesToIcon = 1L << 41,
		PreserveTreeSelectionOnFilterChange = 1L << 42, RecursiveCheck = 1L << 43, RecursiveCheckNodes = 1L << 44, RecursiveCollapse = 1L << 45,
		RecursiveExpand = 1L << 46, SelectOnStartingEdit = 1L << 47, StopAtColumn = 1L << 48,
		Default = Editable | MoveOnEdit | ExpandNodeOnDrag | ShowToolTips | ResizeNodes | AutoSelectAllInEditor | AutoNodeHeight | AutoChangeParent | CloseEditorOnLostFocus | KeepSelectedOnClick | SmartMouseHover
	}
	[Flags]
	public enum PrintOptionsFlags {
		None = 0,
		PrintAllNodes = 1 << 0,
		PrintPageHeader = 1 << 1,
		PrintReportFooter = 1 << 2,
		PrintTree = 1 << 3,
		PrintTreeButtons = 1 << 4,
		PrintFilledTreeIndent = 1 << 5,
		PrintImages = 1 << 6,
		PrintPreview = 1 << 7,
		PrintRowFooterSummary = 1 << 8,
		PrintHorzLines = 1 << 9,
		PrintVertLines = 1 << 10,
		AutoWidth = 1 << 11,
		AutoRowHeight = 1 << 12,
		UsePrintStyles = 1 << 13
	}
	/// <summary>
	/// Unlike the behavior and menu flags, this set has no Default member, so an unset value is
	/// None with every option off.
	/// </summary>
	[Flags]
	public enum ViewOptionsFlags {
		None = 0,
		AutoCalcPreviewLineCount = 1 << 0,
		AutoWidth = 1 << 1,
		ShowButtons = 1 << 2,
		ShowColumns = 1 << 3,
		ShowSummaryFooter = 1 << 4,
		ShowRowFooterSummary = 1 << 5,
		ShowHorzLines = 1 << 6,
		ShowIndicator = 1 << 7,
		ShowPreview = 1 << 8,
		ShowRoot = 1 << 9,
		ShowVertLines = 1 << 10,
		ShowIndentAsRowStyle = 1 << 11,
		ShowFocusedFrame = 1 << 12,
		EnableAppearanceOddRow = 1 << 13,
		EnableAppearanceEvenRow = 1 << 14,
		ShowTreeLines = 1 << 15,
		NoFocusedFrameStyle = 1 << 16,
	}
	[Flags]
	public enum MenuOptionsFlags {
		None = 0,
		EnableColumnMenu = 1 << 0,
		EnableFooterMenu = 1 << 1,
		/// <summary>
		/// Default is both bits together, value 3.
		/// </summary>
		Default = EnableColumnMenu | EnableFooterMenu
	}
	public enum ScrollVisibility {
		Never,
		Always,
		Auto
	}
	/// <summary>
	/// This is a plain enum, not flags, so OR-ing members gives misleading results: ColumnDragging
	/// (1) | ColumnSizing (2) is 3, which is ColumnButtonPressed.
	/// </summary>
	public enum TreeListState {
		Regular,
		ColumnDragging,
		ColumnSizing,
		ColumnPressed,
		ColumnButtonPressed,
		Editing,
		OuterDragging,
		NodePressed,
		NodeDragging,
		NodeSizing
	}
	internal enum PrintSideEdges { All, WithoutRight, WithoutLeft, TopBottom }
	internal enum RowIndentItem { None, Root, FirstRoot, LastRoot, Parent, Single, NextChild, LastChild }
	internal enum ServiceColumnEnum { KeyFieldName, ParentFieldName, ImageIndexFieldName }
	public enum ViewBorderStyle { None, Single, Border3D, Flat, ThinFlat }
	public enum SummaryItemType { None, Sum, Min, Max, Count, Average, Custom }
	/// <summary>
	/// Default shares ShowForFocusedCell's value 2, so comparisons cannot tell the two apart.
	/// </summary>
	public enum ShowButtonModeEnum { ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor, Default = ShowForFocusedCell }
	public enum NodeChangeTypeEnum { Expanded, HasChildren, ImageIndex, SelectImageIndex, StateImageIndex, Tag, Add, Remove,
		User1, User2, User3 }
	public delegate void TreeListMenuEventHandler(object sender, TreeListMenuEventArgs e);
	public delegate void TreeListMenuItemClickEventHandler(object sender, TreeListMenuItemClickEventArgs e);
	public delegate void NodeChangedEventHandler(object sender, NodeChangedEventArgs e);
}
