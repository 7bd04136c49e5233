/*
 * Static helpers for WinForms windows. They set a window's parent-window slot, place a form from a
 * screen point, and show message boxes that put keyboard focus back afterwards. They also show
 * modal dialogs registered with the Invocator's modality state, and show a window without
 * activating it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.UI.Interop;

namespace JetBrains.MelbeTra.UI
{
	public sealed class WindowUtil
	{
    private WindowUtil()
    {
    }
    
    public static void SetParentWindow(IWin32Window window, IWin32Window parentWindow)
    {
      Win32Declarations.SetWindowLong(window.Handle, Win32Constants.GWL_HWNDPARENT, parentWindow.Handle);
    }


    public static void SetFormScreenPosition(Form form, Point point)
    {
      Logger.LogMessage(string.Format("WINDOW::SETFORMSCREENPOSITION ({0}, {1})", point.X, point.Y));
      Rectangle screen = SystemInformation.WorkingArea;
      // SetDesktopLocation takes coordinates relative to the working area, so its origin is
      // subtracted. For example, with the working area starting at (0, 40), point (100, 100)
      // becomes (100, 60).
      form.SetDesktopLocation(point.X - screen.X, point.Y - screen.Y);
    }

    public static DialogResult ShowMessageBox(string text, string caption)
    {
      // The focused handle is saved before the box takes focus and restored after it closes, so
      // focus returns to the control that had it.
      IntPtr hwnd = Win32Declarations.GetFocus();
      DialogResult result = MessageBox.Show(text, caption);
      Win32Declarations.SetFocus(hwnd);
      return result;
    }

    public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons)
    {
      IntPtr hwnd = Win32Declarations.GetFocus();
      DialogResult result = MessageBox.Show(text, caption, buttons);
      Win32Declarations.SetFocus(hwnd);
      return result;
    }

    public static DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      IntPtr hwnd = Win32Declarations.GetFocus();
      DialogResult result = MessageBox.Show(text, caption, buttons, icon);
      Win32Declarations.SetFocus(hwnd);
      return result;
    }

    /// <summary>
    /// Shows the form modally over owner; while it is open, actions queued on the Invocator for
    /// the windows below it wait.
    /// </summary>
    public static DialogResult ShowDialog(Form form)
    {
      return ShowDialog(form, null);
    }

    public static DialogResult ShowDialog(Form form, IWin32Window owner)
    {
      // The finally block takes the form back out of the modality state even when ShowDialog
      // throws, so it never stays registered after the call.
      Invocator.AddToModalityState(form);
      try
      {
        return owner == null ? form.ShowDialog() : form.ShowDialog(owner);
      }
      finally
      {
        Invocator.RemoveFromModalityState(form);
      }
    }

    /// <summary>
    /// Shows control without making it focused 
    /// </summary>
    /// <param name="control"></param>
    public static void ShowNoActivate(Control control)
    {
      Win32Declarations.ShowWindow(control.Handle, Win32Constants.SW_SHOWNOACTIVATE);
    }	
	}
}
