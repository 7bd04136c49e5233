/*
 * Holds a column, an editor view info and a repository item together and exposes them through
 * read-only properties. The parameterless constructor leaves all three null, and the other
 * constructor stores its arguments without checking them.
 */
using System.Drawing.Printing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Localization;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList.ViewInfo {
	public class AutoHeightInfo {
		TreeListColumn col;
		DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo vi;
		RepositoryItem item;
		public AutoHeightInfo(TreeListColumn col, DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo vi, RepositoryItem item) {
			this.col = col;
			this.vi = vi;
			this.item = item;
		}
		public AutoHeightInfo() : this(null, null, null) {
		}
		public TreeListColumn Column { get { return col; } }
		public DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo ViewInfo { get { return vi; } }
		public RepositoryItem Item { get { return item; } }
	}
}
