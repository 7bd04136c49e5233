using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// Plays the user at the host while a start runs: every modal window that opens (the licence
  /// dialog, a message box) is answered Cancel, and its type is noted. The user's hand at a
  /// window that is shown: typing into it and pressing keys.
  /// </summary>
  internal class HostUser : System.IDisposable
  {
    private readonly Timer myTimer = new Timer();
    private readonly ArrayList myCancelled = new ArrayList();
    private readonly Hashtable myAnswers = new Hashtable();
    private readonly ArrayList myFaults = new ArrayList();
    private readonly ArrayList myAnswering = new ArrayList();

    public delegate void FormAnswer(Form form);

    public HostUser()
    {
      myTimer.Interval = 200;
      myTimer.Tick += delegate
      {
        foreach (Form form in new ArrayList(Application.OpenForms))
          if (form.Modal && myAnswers.Contains(form.GetType()))
          {
            // Answered after the tick: Mono fires no tick while one runs, so a window the answer opens would wait.
            if (!myAnswering.Contains(form))
            {
              myAnswering.Add(form);
              form.BeginInvoke(new MethodInvoker(delegate { Answer(form); }));
            }
          }
          else if (form.Modal)
          {
            myCancelled.Add(form.GetType().Name);
            form.DialogResult = DialogResult.Cancel;
          }
      };
      myTimer.Start();
    }

    private void Answer(Form form)
    {
      try
      {
        if (!form.IsDisposed && form.Modal)
          ((FormAnswer) myAnswers[form.GetType()])(form);
      }
      catch (System.Exception e)
      {
        myFaults.Add(e);
        form.DialogResult = DialogResult.Cancel;
      }
      finally
      {
        myAnswering.Remove(form);
      }
    }

    public ArrayList Cancelled
    {
      get { return myCancelled; }
    }

    /// <summary>
    /// The user answers each modal window of this kind with the given hand (fills it in, presses
    /// OK) instead of cancelling it; it is called at each look while the window stays open.
    /// </summary>
    public void Answer(System.Type formType, FormAnswer answer)
    {
      myAnswers[formType] = answer;
    }

    /// <summary>
    /// What went wrong in the windows while they were answered (the window was then cancelled).
    /// </summary>
    public ArrayList Faults
    {
      get { return myFaults; }
    }

    /// <summary>
    /// The control that the window holds in the field of this name.
    /// </summary>
    public static Control Field(Form form, string name)
    {
      return (Control) form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(form);
    }

    /// <summary>
    /// A member of a window or of anything it holds (its own or its base class's field); given a
    /// type, its static field.
    /// </summary>
    public static object Member(object owner, string name)
    {
      System.Type ownerType = owner as System.Type;
      for (System.Type type = ownerType != null ? ownerType : owner.GetType(); type != null; type = type.BaseType)
      {
        FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        if (field != null)
          return field.GetValue(ownerType != null ? null : owner);
      }
      throw new System.ArgumentException("No field " + name + " in " + owner.GetType());
    }

    public void Dispose()
    {
      myTimer.Dispose();
    }

    /// <summary>
    /// The visible window of this kind, if one is open.
    /// </summary>
    public static Form Find(System.Type formType)
    {
      foreach (Form form in Application.OpenForms)
        if (formType.IsInstanceOfType(form) && form.Visible)
          return form;
      return null;
    }

    /// <summary>
    /// Types the text into the window's text box, as the user does, replacing what it holds.
    /// </summary>
    public static void Type(Form form, string text)
    {
      foreach (Control control in form.Controls)
        if (control is TextBox)
        {
          control.Focus();
          control.Text = text;
        }
      Application.DoEvents();
    }

    /// <summary>
    /// Presses the key on the control that has the window's focus.
    /// </summary>
    public static void Press(Form form, Keys key)
    {
      Control control = form.ActiveControl != null ? form.ActiveControl : form;
      typeof (Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] {new KeyEventArgs(key)});
      Application.DoEvents();
    }

    /// <summary>
    /// Types the characters, one key press each, into the control that has the window's focus
    /// (a list's quick search).
    /// </summary>
    public static void TypeKeys(Form form, string text)
    {
      Control control = form.ActiveControl != null ? form.ActiveControl : form;
      foreach (char c in text)
        typeof (Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] {new KeyPressEventArgs(c)});
      Application.DoEvents();
    }

    /// <summary>
    /// Presses the key on a window that sees its keys first (KeyPreview).
    /// </summary>
    public static void PressOnWindow(Form form, Keys key)
    {
      typeof (Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] {new KeyEventArgs(key)});
      Application.DoEvents();
    }

    /// <summary>
    /// MELBETRA_SCREENSHOT=x.png takes the screen with what is shown (ImageMagick's import).
    /// </summary>
    public static void Screenshot()
    {
      string shot = System.Environment.GetEnvironmentVariable("MELBETRA_SCREENSHOT");
      if (shot == null)
        return;
      for (int i = 0; i < 20; i++)
      {
        Application.DoEvents();
        System.Threading.Thread.Sleep(50);
      }
      System.Diagnostics.Process.Start("import", "-window root " + shot).WaitForExit();
    }
  }
}
