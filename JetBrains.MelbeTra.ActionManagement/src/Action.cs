namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// An action as the actions XML declares it (an action element) or the manager creates it.
  /// </summary>
  public class Action : ExecutableAction
  {
    public Action(string id, ActionPresentation defaultPresentation) : base(id, defaultPresentation)
    {
    }
  }
}
