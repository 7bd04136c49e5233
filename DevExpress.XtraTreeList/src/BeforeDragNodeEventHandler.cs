/*
 * Declares the delegate that handlers receiving a BeforeDragNodeEventArgs must match.
 */
using DevExpress.XtraTreeList.Nodes;
namespace DevExpress.XtraTreeList {
	#region Delegates
	public delegate void BeforeDragNodeEventHandler(object sender, BeforeDragNodeEventArgs e);
	#endregion
}
