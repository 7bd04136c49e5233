/*
 * Contract for a tip window holding rich text that reports whether it is active and can be
 * dismissed.
 */
using System.Windows.Forms;

using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.UI {
    public interface ITipWindow : IWindow, IWin32Window {
        RichText TipText { get; set; }
        bool IsActive{ get;}
        void Dismiss();
    }
}
