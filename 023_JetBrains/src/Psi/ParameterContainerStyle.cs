namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;

  /// <summary>
  /// Controls where a parameter's container is shown, and whether it is parenthesised.
  /// </summary>
  public enum ParameterContainerStyle : int {
    NONE = 0,
    AFTER = 1,
    AFTER_IN_PARENTHESIS = 2
  }
}
