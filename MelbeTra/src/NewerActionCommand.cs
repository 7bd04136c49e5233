using JetBrains.MelbeTra.Actions;
using NewerActionManager = JetBrains.MelbeTra.ActionManagement.ActionManager;
using IExecutableAction = JetBrains.MelbeTra.ActionManagement.IExecutableAction;

namespace MelbeTra
{
  /// <summary>
  /// The host command of an action of the newer action system (JetBrains.MelbeTra.ActionManagement):
  /// it is available when the action's handlers say so, and runs them when executed, both in the
  /// newer manager's current context (whose typed constants read this add-in's, see VSActionManager).
  /// </summary>
  internal class NewerActionCommand : Action
  {
    private IExecutableAction myAction;

    public NewerActionCommand(IExecutableAction action)
    {
      myAction = action;
      if (action.Presentation.Text != null)
        ButtonText = action.Presentation.Text;
    }

    public override bool IsAvailable(IDataContext context)
    {
      return NewerActionManager.Instance.UpdateAction(myAction);
    }

    public override void Execute(IDataContext context)
    {
      NewerActionManager.Instance.ExecuteAction(myAction);
    }

    public override string Description
    {
      get { return myAction.Presentation.Description; }
    }
  }
}
