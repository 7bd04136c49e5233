namespace JetBrains.MelbeTra.Psi {

  /// <summary>
  /// Tells a tree walk whether to take a node, keep going, or skip everything beneath it.
  /// </summary>
  public enum TreeNodeActionType : int {
    ACCEPT = 0,
    CONTINUE = 1,
    IGNORE_SUBTREE = 2,
    // The names the add-in's groupings use
    IGNORE_THIS = CONTINUE,
    IGNORE_THIS_AND_SUBTREE = IGNORE_SUBTREE
  }
}
