/*
 * Receives a window handle and whether that window now has focus.
 */
using System;

namespace JetBrains.MelbeTra.CommonControls
{
  public interface IFocusListener
  {
    void OnFocusChanged(IntPtr hWnd, bool HasFocus);
  }
}
