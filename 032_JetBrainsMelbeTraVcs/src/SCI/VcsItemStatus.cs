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
    EXTERNALLY_DELETED
  }
}
