/*
 * Holds a row's indent drawing data. IndentBrush reads the back brush of Style, so Style must be
 * set before it is used.
 */
using System.Collections;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
namespace DevExpress.XtraTreeList.ViewInfo {
	public class IndentInfo : StyleObjectInfoArgs {
		public Brush TreeLineBrush;
		public ArrayList IndentItems;
		public int LevelWidth;
		public IndentInfo() {
			TreeLineBrush = null;
			IndentItems = new ArrayList();
			LevelWidth = 0;
		}
		public Brush IndentBrush { get { return Style.BackBrush; } }
	}
}
