using System.Windows.Forms;

namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// A handler that a control adds to an action: it serves the action while the focus is inside the control, and
  /// hands the action on to the next handler otherwise.
  /// </summary>
  public abstract class ControlActionHandler : IActionHandler
  {
    private readonly Control myControl;

    protected ControlActionHandler(Control control)
    {
      myControl = control;
    }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      if (!myControl.ContainsFocus)
        return nextUpdate();
      return true;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      if (myControl.ContainsFocus)
        DoExecute(context);
      else
        nextExecute();
    }

    protected abstract void DoExecute(IDataContext context);
  }
}
