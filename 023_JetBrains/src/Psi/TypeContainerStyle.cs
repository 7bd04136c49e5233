namespace JetBrains.MelbeTra.Psi {

  public enum TypeContainerStyle : int {
    NONE = 0,
    AFTER = 1,
    AFTER_IN_PARENTHESIS = 2,
    // The names the add-in uses for the same styles
    ALWAYS = AFTER,
    QUALIFIED = AFTER,
    BRACE_1 = AFTER_IN_PARENTHESIS
  }
}
