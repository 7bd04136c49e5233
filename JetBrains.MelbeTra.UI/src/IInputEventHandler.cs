/*
 * Contract for an object that receives forwarded key and mouse input; each method has the
 * signature of a standard WinForms key or mouse event handler, so it can be attached directly.
 */
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UI {
    public interface IInputEventHandler {
        void KeyUp(object sender, KeyEventArgs args);
        void KeyDown(object sender, KeyEventArgs args);
        void MouseClicked(object sender, MouseEventArgs args);
        void MouseMoved(object sender, MouseEventArgs args);
        void MouseWheeled(object sender, MouseEventArgs args);
    }
}
