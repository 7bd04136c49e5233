/*
 * Declares thirteen handler delegates for node, cell, image, summary and preview events, each
 * taking the sender and a matching args type. All of them return void, so the Get and Compare
 * handlers must pass their results back through the args object rather than through a return
 * value.
 */
namespace DevExpress.XtraTreeList {
	#region Delegates
	public delegate void NodeEventHandler(object sender, NodeEventArgs e);
	public delegate void NodeClickEventHandler(object sender, NodeClickEventArgs e);
	public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
	public delegate void CompareNodeValuesEventHandler(object sender, CompareNodeValuesEventArgs e);
	public delegate void GetCustomNodeCellEditEventHandler(object sender, GetCustomNodeCellEditEventArgs e);
	public delegate void GetNodeCellDefaultAlignmentEventHandler(object sender, GetNodeCellDefaultAlignmentEventArgs e);
	public delegate void CreateCustomNodeEventHandler(object sender, CreateCustomNodeEventArgs e);
	public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);
	public delegate void GetStateImageEventHandler(object sender, GetStateImageEventArgs e);
	public delegate void GetSelectImageEventHandler(object sender, GetSelectImageEventArgs e);
	public delegate void GetNodeDisplayValueEventHandler(object sender, GetNodeDisplayValueEventArgs e);
	public delegate void GetCustomSummaryValueEventHandler(object sender, GetCustomSummaryValueEventArgs e);
	public delegate void GetPreviewTextEventHandler(object sender, GetPreviewTextEventArgs e);
	#endregion
}
