namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// Base of the action manager's own actions, groups and separators, which its menus and bars
  /// know how to show.
  /// </summary>
  public abstract class ActionBase : IActionBase
  {
  }
}
