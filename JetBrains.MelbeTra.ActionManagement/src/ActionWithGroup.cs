namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// An action that runs (its handlers' chain) and holds a group shown beside it: a split button on
  /// a bar, a submenu in a menu.
  /// </summary>
  public class ActionWithGroup : ActionGroup, IActionWithGroup
  {
    public ActionWithGroup(string id, ActionPresentation defaultPresentation) : base(id, defaultPresentation, true)
    {
    }

    protected override bool IsAvailableWithoutHandlers
    {
      get { return false; }
    }

    public void Execute(IDataContext context)
    {
      ExecuteHandlers(context);
    }
  }
}
