/*
 * Postfix operator of an expression, increment or decrement; zero, the default value, is INVALID.
 */
namespace JetBrains.MelbeTra.Psi {

  public enum PostfixOperatorType : int {
    INVALID = 0,
    PLUSPLUS = 1,
    MINUSMINUS = 2
  }
}
