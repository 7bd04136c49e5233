/*
 * Delegate signature taking a previous action array and one action.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
  public delegate void ActionsHandler(IActionBase[] oldActions, IActionBase action);
}
