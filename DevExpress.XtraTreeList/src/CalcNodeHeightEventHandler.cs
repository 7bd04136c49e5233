/*
 * Declares the handler delegate taking a sender and CalcNodeHeightEventArgs.
 */
namespace DevExpress.XtraTreeList {
	public delegate void CalcNodeHeightEventHandler(object sender, CalcNodeHeightEventArgs e);
}
