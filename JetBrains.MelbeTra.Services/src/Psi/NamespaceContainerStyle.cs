namespace JetBrains.MelbeTra.Psi {

  /// <summary>
  /// Controls where a namespace container is shown, and whether it is parenthesised.
  /// </summary>
  public enum NamespaceContainerStyle : int {
    NONE = 0,
    AFTER = 1,
    AFTER_IN_PARENTHESIS = 2,
    // The names the add-in uses for the same styles
    ALWAYS = AFTER,
    QUALIFIED = AFTER,
    BRACE_1 = AFTER_IN_PARENTHESIS,
    FULL = AFTER,
    FQ = QUALIFIED
  }
}
