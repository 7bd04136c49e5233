namespace JetBrains.MelbeTra.Psi {

  public enum UnaryOperatorType : int {
    INVALID = 0,
    PLUS = 1,
    MINUS = 2,
    EXCL = 3,
    TILDE = 4,
    PLUSPLUS = 5,
    MINUSMINUS = 6,
    // The names the newer code gives the logical negation "!"
    NOT = EXCL,
    LOGICAL_NEGATION = EXCL
  }
}
