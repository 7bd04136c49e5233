/*
 * Enables and runs an action for one tool, found by the id given at construction: Update reports
 * whether the window manager now holds a tool for that id, and Execute activates that tool.
 */
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.WindowManagement.Impl;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// Class for activating tools by Actions
  /// </summary>
  public class ActivateToolActionHandler : IActionHandler
  {
    private string myToolId;

    public ActivateToolActionHandler(string toolId)
    {
      myToolId = toolId;
    }

    private WindowManagerBase Manager
    {
      get
      {
        return WindowManagerBase.Instance;
      }
    }

    /// <summary>
    /// Get tool item by its id
    /// </summary>
    private ToolItem FindTool()
    {
      return Manager.FindToolItem(myToolId);
    }

    public bool Update (IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // The action is enabled only while the tool item found for the id holds a tool; nextUpdate
      // is not consulted.
      return FindTool().Tool != null;
    }

    public void Execute (IDataContext context, DelegateExecute nextExecute)
    {
      // Execute repeats the same lookup and expects it to find a tool, as Update required before
      // enabling the action.
      ToolBase toolBase = FindTool().Tool;
      Logger.Assert(toolBase != null);
      WindowManager.Instance.ActivateTool(toolBase);
    }
  }
}
