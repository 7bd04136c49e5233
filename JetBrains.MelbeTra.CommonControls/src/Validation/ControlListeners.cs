/*
 * Turns a control's own change events into one ControlStateChanged event that passes the listener
 * itself. BasicListener subscribes to text and enabled changes, CheckedListener finds a public
 * CheckedChanged event on the control's runtime type through reflection, and CompositeListener
 * forwards the events of several listeners as its own. Each nested Provider pairs an availability
 * test with a factory, so callers check IsAvailable before CreateListener.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
  /// <summary>
  /// Tells when a control's text or enabled state changes; every control has them.
  /// </summary>
  public class BasicListener : IControlListener
  {
    private readonly Control myControl;

    public event ControlStateChangedHandler ControlStateChanged;

    /// <summary>
    /// Both events go to one handler, so a text change and an enabled change look the same to
    /// subscribers.
    /// </summary>
    public BasicListener(Control control)
    {
      myControl = control;
      control.TextChanged += OnChanged;
      control.EnabledChanged += OnChanged;
    }

    public Control Control
    {
      get { return myControl; }
    }

    private void OnChanged(object sender, EventArgs e)
    {
      if (ControlStateChanged != null)
        ControlStateChanged(this);
    }

    public class Provider : IControlListenerProvider
    {
      public IControlListener CreateListener(Control control)
      {
        return new BasicListener(control);
      }

      public bool IsAvailable(Control control)
      {
        // Text and enabled events exist on every Control, so this provider accepts any control.
        return true;
      }
    }
  }

  /// <summary>
  /// Tells when a control with a Checked property (a check box, a radio button) is checked or
  /// unchecked.
  /// </summary>
  public class CheckedListener : IControlListener
  {
    private readonly Control myControl;

    public event ControlStateChangedHandler ControlStateChanged;

    public CheckedListener(Control control)
    {
      myControl = control;
      // The event is looked up at run time, so this constructor relies on Provider.IsAvailable
      // having confirmed that it exists.
      GetCheckedChanged(control).AddEventHandler(control, new EventHandler(OnCheckedChanged));
    }

    public Control Control
    {
      get { return myControl; }
    }

    private void OnCheckedChanged(object sender, EventArgs e)
    {
      if (ControlStateChanged != null)
        ControlStateChanged(this);
    }

    private static EventInfo GetCheckedChanged(Control control)
    {
      return control.GetType().GetEvent("CheckedChanged", BindingFlags.Instance | BindingFlags.Public);
    }

    public class Provider : IControlListenerProvider
    {
      public IControlListener CreateListener(Control control)
      {
        return new CheckedListener(control);
      }

      public bool IsAvailable(Control control)
      {
        // A control qualifies only with both a Checked property and a CheckedChanged event.
        return CheckedValidator.GetPropertyInfo(control) != null && GetCheckedChanged(control) != null;
      }
    }
  }

  /// <summary>
  /// The listeners of one control as one: a change any of them sees is the control's change.
  /// </summary>
  public class CompositeListener : IControlListener
  {
    private readonly Control myControl;

    public event ControlStateChangedHandler ControlStateChanged;

    public CompositeListener(Control control, IControlListener[] listeners)
    {
      myControl = control;
      // With an empty array the composite never raises its event.
      foreach (IControlListener listener in listeners)
        listener.ControlStateChanged += OnControlStateChanged;
    }

    public Control Control
    {
      get { return myControl; }
    }

    /// <summary>
    /// The inner listener is dropped, so subscribers always receive the composite as the source.
    /// </summary>
    private void OnControlStateChanged(IControlListener listener)
    {
      if (ControlStateChanged != null)
        ControlStateChanged(this);
    }
  }
}
