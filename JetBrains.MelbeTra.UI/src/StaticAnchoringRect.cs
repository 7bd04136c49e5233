/*
 * An anchor whose rectangle changes only when SetRectangle is called; UpdateAnchor and Dispose do
 * nothing.
 */
using System.Drawing;

namespace JetBrains.MelbeTra.UI {
    public class StaticAnchoringRect : AnchoringRect {

        /// <summary>
        /// A point becomes a zero-size rectangle at that location.
        /// </summary>
        public StaticAnchoringRect(Point location) : this(new Rectangle(location, Size.Empty)) {}

        public StaticAnchoringRect(Rectangle anchor) {
            SetRectangle(anchor);
        }

        public static StaticAnchoringRect FromCurrentMousePosition(){
            return FromCurrentMousePosition(Size.Empty);
        }

        public static StaticAnchoringRect FromCurrentMousePosition(Size offset){
            Size doubleClickSize = System.Windows.Forms.SystemInformation.DoubleClickSize;
            // The rectangle is centred on the mouse position plus offset and extends one
            // double-click size each way; e.g. a 4x4 double-click size at (100,100) gives location
            // (96,96) with size 8x8.
            return new StaticAnchoringRect(new Rectangle(System.Windows.Forms.Control.MousePosition+offset-doubleClickSize, doubleClickSize+doubleClickSize));
        }

        public void SetRectangle(Rectangle value) {
            Rectangle = value;
        }

        public override void Dispose() {}

        protected override void UpdateAnchor() {}
    }
}
