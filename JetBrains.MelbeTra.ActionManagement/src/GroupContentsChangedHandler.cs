/*
 * Delegate for IActionGroup.ContentsChanged, with the group, prior contents, added actions and
 * removed actions.
 */
namespace JetBrains.MelbeTra.ActionManagement
{
  public delegate void GroupContentsChangedHandler(IActionGroup group, IActionBase[] oldContents, IActionBase[] addedActions, IActionBase[] removedActions);
}
