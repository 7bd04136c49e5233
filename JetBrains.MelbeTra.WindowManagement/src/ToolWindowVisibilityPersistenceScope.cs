namespace JetBrains.MelbeTra.WindowManagement
{
  /// <summary>
  /// How widely a tool window's visibility is remembered: not at all, per solution, or globally.
  /// </summary>
  public enum ToolWindowVisibilityPersistenceScope
  {
    /// <summary>
    /// Visibility of the tool window won't be persisted
    /// </summary>
    NONE,
    /// <summary>
    /// Visibility of the tool window is persisted on per-solution basis
    /// </summary>
    SOLUTION,
    /// <summary>
    /// Visibility of the tool window is persisted globablly
    /// </summary>
    GLOBAL,
  }
}
