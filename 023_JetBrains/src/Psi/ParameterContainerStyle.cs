namespace JetBrains.MelbeTra.Psi {

  /// <summary>
  /// Controls where a parameter's container is shown, and whether it is parenthesised.
  /// </summary>
  public enum ParameterContainerStyle : int {
    NONE = 0,
    AFTER = 1,
    AFTER_IN_PARENTHESIS = 2
  }
}
