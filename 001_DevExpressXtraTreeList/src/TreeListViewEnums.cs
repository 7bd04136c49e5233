using System;
namespace DevExpress.XtraTreeList {
	/// <summary>
	/// Each flag is a separate bit, so behaviours can be combined freely.
	/// </summary>
	[Flags]
	public enum BehaviorOptionsFlags {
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
		SmartMouseHover = 1 << 18
	}
	/// <summary>
	/// Printing options, combined bit by bit.
	/// </summary>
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
		/// <summary>
		/// AutoWidth here is a print flag and is separate from ViewOptionsFlags.AutoWidth.
		/// </summary>
		AutoWidth = 1 << 11,
		AutoRowHeight = 1 << 12,
		UsePrintStyles = 1 << 13
	}
	/// <summary>
	/// Display options, combined bit by bit.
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
	}
	/// <summary>
	/// Enables context menus for the column headers and the footer.
	/// </summary>
	[Flags]
	public enum MenuOptionsFlags {
		None = 0,
		EnableColumnMenu = 1 << 0,
		EnableFooterMenu = 1 << 1
	}
	public enum ScrollVisibility {
		Never,
		Always,
		Auto
	}
	/// <summary>
	/// The current mouse or editing interaction; only one is active at a time.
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
	public enum ShowButtonModeEnum { ShowAlways, ShowForFocusedRow, ShowForFocusedCell, ShowOnlyInEditor }
	/// <summary>
	/// User1 to User3 are free for callers' own change kinds.
	/// </summary>
	public enum NodeChangeTypeEnum { Expanded, HasChildren, ImageIndex, SelectImageIndex, StateImageIndex, Tag, Add, Remove,
		User1, User2, User3 }
	/// <summary>
	/// Handler signatures for menu display, menu item clicks and node changes.
	/// </summary>
	public delegate void TreeListMenuEventHandler(object sender, TreeListMenuEventArgs e);
	public delegate void TreeListMenuItemClickEventHandler(object sender, TreeListMenuItemClickEventArgs e);
	public delegate void NodeChangedEventHandler(object sender, NodeChangedEventArgs e);
}
