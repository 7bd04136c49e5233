/*
 * Declares eleven delegates for custom-draw events, each pairing the sender with an args type for
 * the element being drawn, such as a column header, node cell, node indicator, preview, button,
 * images or a footer cell.
 */
using System.Runtime.CompilerServices;
namespace DevExpress.XtraTreeList {
	public delegate void CustomDrawColumnHeaderEventHandler(object sender, CustomDrawColumnHeaderEventArgs e);
	public delegate void CustomDrawNodeIndicatorEventHandler(object sender, CustomDrawNodeIndicatorEventArgs e);
	public delegate void CustomDrawEmptyAreaEventHandler(object sender, CustomDrawEmptyAreaEventArgs e);
	/// <summary>
	/// Unlike its neighbours, the whole-footer handler takes the plain CustomDrawEventArgs rather
	/// than a footer-specific args type.
	/// </summary>
	public delegate void CustomDrawFooterEventHandler(object sender, CustomDrawEventArgs e);
	public delegate void CustomDrawRowFooterEventHandler(object sender, CustomDrawRowFooterEventArgs e);
	public delegate void CustomDrawFooterCellEventHandler (object sender, CustomDrawFooterCellEventArgs e);
	public delegate void CustomDrawRowFooterCellEventHandler(object sender, CustomDrawRowFooterCellEventArgs e);
	public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);
	public delegate void CustomDrawNodePreviewEventHandler(object sender, CustomDrawNodePreviewEventArgs e);
	public delegate void CustomDrawNodeButtonEventHandler(object sender, CustomDrawNodeButtonEventArgs e);
	public delegate void CustomDrawNodeImagesEventHandler(object sender, CustomDrawNodeImagesEventArgs e);
}
