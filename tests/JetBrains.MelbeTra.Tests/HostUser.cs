using System.Collections;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// Plays the user at the host while a start runs: every modal window that opens (the licence
  /// dialog, a message box) is answered Cancel, and its type is noted.
  /// </summary>
  internal class HostUser : System.IDisposable
  {
    private readonly Timer myTimer = new Timer();
    private readonly ArrayList myCancelled = new ArrayList();

    public HostUser()
    {
      myTimer.Interval = 200;
      myTimer.Tick += delegate
      {
        foreach (Form form in new ArrayList(Application.OpenForms))
          if (form.Modal)
          {
            myCancelled.Add(form.GetType().Name);
            form.DialogResult = DialogResult.Cancel;
          }
      };
      myTimer.Start();
    }

    public ArrayList Cancelled
    {
      get { return myCancelled; }
    }

    public void Dispose()
    {
      myTimer.Dispose();
    }
  }
}
