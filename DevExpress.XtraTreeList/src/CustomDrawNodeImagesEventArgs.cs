/*
 * Custom-draw data for a node's select and state images, holding their indexes, target rectangles
 * and draw locations; the index setters check values against the tree list's image lists.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList {
	public class CustomDrawNodeImagesEventArgs : CustomDrawEventArgs {
		TreeListNode node;
		int selectImageIndex;
		int stateImageIndex;

		Rectangle selectRect, stateRect;
		Point selectImageLocation, stateImageLocation;
		public CustomDrawNodeImagesEventArgs(GraphicsCache cache, Rectangle r, ViewStyle st, TreeListNode node, int selectImageIndex, int stateImageIndex, Rectangle selectRect, Rectangle stateRect, Point selectImageLocation, Point stateImageLocation) : base(cache, r, st) {
			this.node = node;
			this.selectImageIndex = selectImageIndex;
			this.stateImageIndex = stateImageIndex;
			this.selectRect = selectRect;
			this.stateRect = stateRect;
			this.selectImageLocation = selectImageLocation;
			this.stateImageLocation = stateImageLocation;
		}

		/// <summary>
		/// Reached through the node, so the index setters need a non-null node.
		/// </summary>
		TreeList TreeList { get {return Node.TreeList;} }

		public TreeListNode Node { get { return node;} }
		public Rectangle SelectRect {get {return selectRect;}}
		public Rectangle StateRect {get {return stateRect;}}
		public Point SelectImageLocation {get {return selectImageLocation;}}
		public Point StateImageLocation {get {return stateImageLocation;}}
		public int SelectImageIndex { get { return selectImageIndex;} 
			set { 
				// Without a select image list the assignment is ignored and the old index stays.
				if(TreeList.SelectImageList == null) return;
				// Out-of-range values become -1: with an image count of 5, values 0 through 4 are
				// kept, while 5 or -3 are stored as -1.
				if(value < 0 || value >  TreeList.GetImageCount(TreeList.SelectImageList) - 1) value = -1;
				selectImageIndex = value;
				}
		}
		public int StateImageIndex { get { return stateImageIndex;} 
			set {
				// Same rules as SelectImageIndex, checked against the state image list.
				if(TreeList.StateImageList == null) return;
				if(value < 0 || value >  TreeList.GetImageCount(TreeList.StateImageList) - 1) value = -1;
				stateImageIndex = value;
			}
		}
	}
}
