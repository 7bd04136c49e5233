namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// An action that runs: Execute runs its handlers' chain (see UpdatableAction).
  /// </summary>
  public abstract class ExecutableAction : UpdatableAction, IExecutableAction
  {
    protected ExecutableAction(string id, ActionPresentation defaultPresentation) : base(id, defaultPresentation)
    {
    }

    public void Execute(IDataContext context)
    {
      ExecuteHandlers(context);
    }
  }
}
