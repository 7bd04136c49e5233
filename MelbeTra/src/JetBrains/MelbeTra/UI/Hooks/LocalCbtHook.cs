using System;
using System.Collections;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UI.Hooks
{
  /// <summary>
  /// Tells of the windows of this thread being created, destroyed, activated and focused. The
  /// forms and the focused control are compared each time the thread's message loop goes idle, so
  /// a window that comes and goes between two idle times is not told of.
  /// </summary>
  public class LocalCbtHook
  {
    private ArrayList myForms = new ArrayList();
    // form -> its handle, kept so a destroyed form is still told of by its handle
    private Hashtable myHandles = new Hashtable();
    private Form myActiveForm;
    private Control myFocusedControl;
    private bool myInstalled;

    public delegate void CbtEventHandler(object sender, CbtEventArgs e);

    public event CbtEventHandler WindowCreated;
    public event CbtEventHandler WindowDestroyed;
    public event CbtEventHandler WindowActivated;
    public event CbtEventHandler WindowGotFocus;

    public void Install()
    {
      if (myInstalled)
        return;
      myInstalled = true;
      myForms = new ArrayList(Application.OpenForms);
      foreach (Form form in myForms)
        Remember(form);
      Application.Idle += new EventHandler(OnIdle);
    }

    public void Uninstall()
    {
      if (!myInstalled)
        return;
      myInstalled = false;
      Application.Idle -= new EventHandler(OnIdle);
    }

    private void OnIdle(object sender, EventArgs e)
    {
      ArrayList forms = new ArrayList(Application.OpenForms);
      foreach (Form form in forms)
        if (!myForms.Contains(form))
        {
          Remember(form);
          Raise(WindowCreated, form);
        }
      foreach (Form form in myForms)
        if (!forms.Contains(form))
        {
          Raise(WindowDestroyed, form);
          myHandles.Remove(form);
        }
      myForms = forms;

      Form activeForm = Form.ActiveForm;
      if (activeForm != myActiveForm)
      {
        myActiveForm = activeForm;
        if (activeForm != null)
          Raise(WindowActivated, activeForm);
      }

      Control focused = activeForm == null ? null : activeForm.ActiveControl;
      if (focused != myFocusedControl)
      {
        myFocusedControl = focused;
        if (focused != null)
          Raise(WindowGotFocus, focused);
      }
    }

    private void Remember(Form form)
    {
      if (form.IsHandleCreated)
        myHandles[form] = form.Handle;
    }

    /// <summary>
    /// A window whose handle is gone (destroyed) is told of by the handle it had.
    /// </summary>
    private void Raise(CbtEventHandler handler, Control control)
    {
      if (handler == null)
        return;
      object handle = control.IsHandleCreated ? control.Handle : myHandles[control];
      handler(this, new CbtEventArgs(handle == null ? IntPtr.Zero : (IntPtr) handle));
    }
  }
}
