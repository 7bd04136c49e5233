/*
 * Lists the kinds of area a hit test can report. None comes first, so it is the enum's zero and
 * default value.
 */
using DevExpress.Utils;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
namespace DevExpress.XtraTreeList {
	public enum HitInfoType { None, Empty, ColumnButton, BehindColumn, Column, ColumnEdge, RowIndicator, RowIndicatorEdge, 
		RowIndent, Row, RowPreview, RowFooter, Cell, Button, StateImage, SelectImage, SummaryFooter, CustomizationForm,
		CellObjectTip, ObjectTip, NothingSpecial }
}
