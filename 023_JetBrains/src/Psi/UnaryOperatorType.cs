namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;

  public enum UnaryOperatorType : int {
    INVALID = 0,
    PLUS = 1,
    MINUS = 2,
    EXCL = 3,
    TILDE = 4,
    PLUSPLUS = 5,
    MINUSMINUS = 6
  }
}
