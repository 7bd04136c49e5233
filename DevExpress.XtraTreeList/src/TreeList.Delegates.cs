/*
 * Declares the handler delegate taking a sender and FocusedNodeChangedEventArgs.
 */
namespace DevExpress.XtraTreeList {
	#region Delegates
	public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);
	#endregion
}
