namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;

  /// <summary>
  /// INVALID is the zero default, so an unset value never reads as an operator.
  /// </summary>
  public enum PostfixOperatorType : int {
    INVALID = 0,
    PLUSPLUS = 1,
    MINUSMINUS = 2
  }
}
