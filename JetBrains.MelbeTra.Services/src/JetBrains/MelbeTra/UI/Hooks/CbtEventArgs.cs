using System;
using IntPtr = System.IntPtr;

namespace JetBrains.MelbeTra.UI.Hooks{
  /// <summary>
  /// Arguments of the low-level Cbt hook procedure.
  /// </summary>
  public class CbtEventArgs:EventArgs {
    /// <summary>
    /// Window handle that the hook passed for this event.
    /// </summary>
    public IntPtr Handle;
    public CbtEventArgs(IntPtr hWnd) {
      Handle = hWnd;
    }
  }
}
