namespace JetBrains.MelbeTra.Vcs.SCI
{
  /// <summary>
  /// UNKNOWN is the first member and therefore the default value.
  /// </summary>
  public enum VcsItemStatus
  {
    UNKNOWN,
    UP_TO_DATE,
    MODIFIED,
    CONFLICT,
    ADDED,
    DELETED,
    EXTERNALLY_DELETED,
    // The names the solution explorer uses for an item with no change
    NORMAL = UP_TO_DATE,
    Unchanged = UP_TO_DATE
  }
}
