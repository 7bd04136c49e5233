namespace JetBrains.MelbeTra.Psi {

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
