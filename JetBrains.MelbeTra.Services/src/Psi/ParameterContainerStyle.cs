namespace JetBrains.MelbeTra.Psi {

  /// <summary>
  /// Controls where a parameter's container is shown, and whether it is parenthesised.
  /// </summary>
  public enum ParameterContainerStyle : int {
    NONE = 0,
    AFTER = 1,
    AFTER_IN_PARENTHESIS = 2,
    // The names the add-in uses for the same styles
    STANDALONE_PARENTHESES = AFTER_IN_PARENTHESIS,
    Brackets = AFTER_IN_PARENTHESIS,
    FULL = AFTER
  }
}
