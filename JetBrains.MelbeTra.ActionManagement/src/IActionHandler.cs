namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// Handlers are chained. Each one can call the next delegate to hand work to the handler after
  /// it.
  /// </summary>
  public interface IActionHandler
  {
    /// <summary>
    /// Update the action (enabled, visible, large icon etc.)
    /// </summary>
    bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate);
    /// <summary>
    /// Executes the action. 
    /// </summary>
    void Execute(IDataContext context, DelegateExecute nextExecute);
  }
}
