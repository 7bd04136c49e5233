/*
 * Read-only pairing of a window with a rectangle; Empty, like a default instance, has a null
 * window and an empty rectangle.
 */
using System.Drawing;

namespace JetBrains.MelbeTra.UI {
    public struct WindowArea {
        public static WindowArea Empty = new WindowArea(null, Rectangle.Empty);
        private IWindow myWindow;
        private Rectangle myRectangle;

        public WindowArea(IWindow window, Rectangle rectangle) {
            myWindow = window;
            myRectangle = rectangle;
        }

        public IWindow Window {
            get {
                return myWindow;
            }
        }

        public Rectangle Rectangle {
            get {
                return myRectangle;
            }
        }
    }
}
