namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// Anything a group holds: an action, a group or a separator.
  /// </summary>
  public interface IActionBase
  {
  }

  /// <summary>
  /// An action that runs: its handlers run in a chain when it is executed.
  /// </summary>
  public interface IExecutableAction : IUpdatableAction
  {
  }

  /// <summary>
  /// An action that runs and also holds a group, shown as a split button.
  /// </summary>
  public interface IActionWithGroup : IActionGroup, IExecutableAction
  {
  }

  /// <summary>
  /// A line between the actions of a group.
  /// </summary>
  public interface ISeparator : IActionBase
  {
  }
}
