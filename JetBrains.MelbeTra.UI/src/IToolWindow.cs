/*
 * Contract for a window that can be activated, shown and hidden on request.
 */
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UI {
    public interface IToolWindow : IWindow, IWin32Window {
        void Activate();

        void Show();

        void Hide();
    }
}
