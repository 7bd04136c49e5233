using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.CommonControls
{
  /// <summary>
  /// Focus, bounds and window lookups on Windows Forms controls.
  /// </summary>
  public static class ControlUtil
  {
    /// <summary>
    /// The window values of SetWindowLong.
    /// </summary>
    public enum WindowLong
    {
      GWL_WNDPROC = -4
    }

    /// <summary>
    /// Focuses the first control that can take the focus inside the control (the last one when not
    /// forward), or the control itself; true when the focus is then inside the control.
    /// </summary>
    public static bool FocusChildControl(Control control, bool forward)
    {
      if (control == null)
        return false;
      if (control.ContainsFocus)
        return true;
      if (!control.SelectNextControl(null, forward, true, true, false))
        control.Focus();
      return control.ContainsFocus;
    }

    /// <summary>
    /// Focuses the control (or the first control inside it that can take the focus), first
    /// activating its form when asked to.
    /// </summary>
    public static void FocusControl(Control control, bool activateForm)
    {
      if (control == null)
        return;
      Form form = control.FindForm();
      if (activateForm && form != null && Form.ActiveForm != form)
        form.Activate();
      if (control.CanFocus)
        control.Focus();
      else
        FocusChildControl(control, true);
    }

    /// <summary>
    /// The innermost visible control of this process under the point on the screen, or null.
    /// </summary>
    public static Control FromPoint(Point screenPoint)
    {
      return Control.FromHandle(Win32Declarations.WindowFromPoint(new POINTAPI(screenPoint.X, screenPoint.Y)));
    }

    /// <summary>
    /// True when the window is the parent window or lies inside it.
    /// </summary>
    public static bool IsParent(IntPtr hWndParent, IntPtr hWnd)
    {
      for (IntPtr current = hWnd; current != IntPtr.Zero; current = Win32Declarations.GetParent(current))
        if (current == hWndParent)
          return true;
      return false;
    }

    /// <summary>
    /// Moves and sizes the control, unless it already has those bounds.
    /// </summary>
    public static void SetControlBounds(Control control, Point location, Size size)
    {
      if (control.Location != location || control.Size != size)
        control.SetBounds(location.X, location.Y, size.Width, size.Height);
    }

    public static void SetFocus(IntPtr hWnd)
    {
      Win32Declarations.SetFocus(hWnd);
    }
  }
}
