using System;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls
{
  /// <summary>
  /// Tells when a window of this process (a form) is activated and deactivated, until disposed. A
  /// window that is no form of this process cannot be listened to.
  /// </summary>
  public class WindowListener : IDisposable
  {
    public delegate void ActiveChangedHandler(bool activated);

    private Form myForm;

    public event ActiveChangedHandler ActiveChanged;

    public WindowListener(IWin32Window window)
    {
      myForm = Control.FromHandle(window.Handle) as Form;
      if (myForm == null)
        throw new ArgumentException("The window is no form of this process", "window");
      myForm.Activated += OnActivated;
      myForm.Deactivate += OnDeactivate;
    }

    private void OnActivated(object sender, EventArgs e)
    {
      if (ActiveChanged != null)
        ActiveChanged(true);
    }

    private void OnDeactivate(object sender, EventArgs e)
    {
      if (ActiveChanged != null)
        ActiveChanged(false);
    }

    public void Dispose()
    {
      if (myForm != null)
      {
        myForm.Activated -= OnActivated;
        myForm.Deactivate -= OnDeactivate;
        myForm = null;
      }
    }
  }
}
