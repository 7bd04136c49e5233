namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// An item put on an action bar by code rather than for an action.
  /// </summary>
  public interface ICustomStripItem
  {
  }

  /// <summary>
  /// A separator line put on an action bar.
  /// </summary>
  public interface ICustomStripSeparator : ICustomStripItem
  {
  }
}
