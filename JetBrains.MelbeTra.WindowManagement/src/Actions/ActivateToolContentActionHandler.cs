/*
 * Handles the activate-recent-tool action. It is enabled only while the window manager's
 * GetRecentContent returns something, and Execute asks the manager to activate whatever that call
 * returns at that moment.
 */
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.MelbeTra.WindowManagement.Actions
{
  [ActionHandler("WindowManager.ActivateRecentTool")]
  public class ActivateToolContentActionHandler : IActionHandler
  {
    private WindowManager Manager
    {
      get { return WindowManager.Instance; }
    }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      IToolWindowContent content = Manager.GetRecentContent();
      return content != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      Manager.ActivateContent(Manager.GetRecentContent());
    }
  }
}
