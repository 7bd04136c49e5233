/*
 * Event arguments that carry a settable Rectangle, so handlers can replace the value that the
 * raiser reads back after raising.
 */
using System;
using System.Drawing;

namespace JetBrains.MelbeTra.UI {
    public class RectEventArgs : EventArgs {
        private Rectangle myRectangle;

        public RectEventArgs(Rectangle rectangle) {
            myRectangle = rectangle;
        }

        public Rectangle Rectangle {
            get { return myRectangle; }
            set { myRectangle = value; }
        }
    }
}
