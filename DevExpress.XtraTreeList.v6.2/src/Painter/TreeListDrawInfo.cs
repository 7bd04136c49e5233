/*
 * Drawing arguments that pass a graphics cache and bounds to the GraphicsInfoArgs base and keep
 * the tree list view info given at construction for painters to read.
 */
using DevExpress.XtraTreeList.ViewInfo;
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.Utils;
namespace DevExpress.XtraTreeList.Painter {
	public class TreeListDrawInfo : GraphicsInfoArgs {
		TreeListViewInfo viewInfo;
		public TreeListDrawInfo(GraphicsCache graphicsCache, TreeListViewInfo viewInfo, Rectangle bounds)
			: base(graphicsCache, bounds) {
			this.viewInfo = viewInfo;
		}
		public virtual TreeListViewInfo ViewInfo { get { return viewInfo; } }
	}
}
