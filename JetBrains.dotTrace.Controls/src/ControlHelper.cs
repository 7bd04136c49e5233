using System.Windows.Forms;

namespace JetBrains.dotTrace.Controls
{
  public class ControlHelper
  {
    private ControlHelper()
    {
    }

    /// <summary>
    /// Takes the labels (link labels too) of a control and of its children out of the tab order.
    /// </summary>
    public static void SetFalseTabStopToAllLabels(Control control)
    {
      foreach (Control child in control.Controls)
      {
        if (child is Label)
          child.TabStop = false;
        SetFalseTabStopToAllLabels(child);
      }
    }

    /// <summary>
    /// Disposes an object that is a control or another IDisposable.
    /// </summary>
    public static void Dispose(object o)
    {
      System.IDisposable disposable = o as System.IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
  }
}
