namespace JetBrains.MelbeTra.Psi {

  /// <summary>
  /// Tells a tree walk whether to take a node, keep going, or skip everything beneath it.
  /// </summary>
  public enum TreeNodeActionType : int {
    ACCEPT = 0,
    CONTINUE = 1,
    IGNORE_SUBTREE = 2
  }
}
