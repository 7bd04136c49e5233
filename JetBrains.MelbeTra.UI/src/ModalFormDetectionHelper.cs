/*
 * Checks, once, in the constructor, whether any enumerated window is a WinForms Form shown
 * modally. The answer never updates afterwards, so a fresh check needs a new instance.
 */
using System;

using JetBrains.UI.Interop;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UI
{
  public class ModalFormDetectionHelper
  {
    private bool myModalFormPresents = false;

    public ModalFormDetectionHelper()
    {
      Win32Declarations.EnumWindows(new Win32Declarations.EnumThreadWindowsCallback(EnumWindow), 0);
    }

    private bool EnumWindow(IntPtr hWnd, IntPtr lParam)
    {
      
      Form form = Control.FromHandle(hWnd) as Form;
      if (form != null && form.Modal)
      {
        myModalFormPresents = true;
        // Returning false stops the enumeration at the first modal form found.
        return false;
      }

      return true;
    }

    public bool ModalFormPresents
    {
      get { return myModalFormPresents; }
    }
  }
}
