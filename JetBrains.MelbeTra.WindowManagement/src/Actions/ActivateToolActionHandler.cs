/*
 * Action handler tied to the one tool window id given at construction. Update enables the action
 * only while the window manager singleton returns a frame for that id. Execute looks the frame up
 * again and activates it.
 */
using JetBrains.MelbeTra.ActionManagement;

namespace JetBrains.MelbeTra.WindowManagement.Actions
{
  public class ActivateToolActionHandler : IActionHandler
  {
    private readonly string myToolWindowId;

    public ActivateToolActionHandler(string toolWindowId)
    {
      myToolWindowId = toolWindowId;
    }

    private WindowManager Manager
    {
      get { return WindowManager.Instance; }
    }

    private IToolWindowFrame FindToolWindow()
    {
      return Manager.GetToolWindowFrame(myToolWindowId);
    }

    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      IToolWindowFrame toolWindow = FindToolWindow();
      return toolWindow != null;
    }

    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      // The frame is looked up again instead of reusing the one Update found, so Execute sees the
      // manager's current state.
      IToolWindowFrame toolWindow = FindToolWindow();
      toolWindow.Activate();
    }
  }
}
