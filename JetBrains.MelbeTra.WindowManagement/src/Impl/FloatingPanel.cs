/*
 * A horizontal ToolWindowPanel that can list the floating windows of the tool windows whose
 * buttons it holds.
 */
namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  using System.Collections;
  using System.Windows.Forms;
  using JetBrains.MelbeTra.WindowManagement.Controls;

  internal class FloatingPanel : ToolWindowPanel 
  {
    public FloatingPanel() : base(true)
    {
    }

    /// <summary>
    /// Every child is cast to ToolWindowButton. Windows that are not a ToolWindow, or that have no
    /// floating window, are skipped; if none qualify, the result is an empty array.
    /// </summary>
    public FloatingToolWindow[] FloatingWindows
    {
      get
      {
        ArrayList list = new ArrayList();
        foreach (ToolWindowButton btn in Controls)
        {
          ToolWindow wnd = btn.ToolWindow as ToolWindow;
          if (wnd != null && wnd.FloatingToolWindow != null)
          {
            list.Add(wnd.FloatingToolWindow);
          }
        }
        return (FloatingToolWindow[])list.ToArray(typeof(FloatingToolWindow));
      }
    }
  }
}
