/*
 * Minimal window contract: a Win32 handle plus the window's bounds rectangle.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UI {
    public interface IWindow : IWin32Window {
        Rectangle Bounds { get; }
    }
}
