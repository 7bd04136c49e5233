namespace JetBrains.MelbeTra.Psi {

  public enum TypeContainerStyle : int {
    NONE = 0,
    AFTER = 1,
    AFTER_IN_PARENTHESIS = 2,
    /// <summary>
    /// After, the namespace of a type, also of a nested one
    /// </summary>
    NAMESPACE = 3,
    // The names the add-in uses for the same styles
    ALWAYS = AFTER,
    QUALIFIED = AFTER,
    BRACE_1 = AFTER_IN_PARENTHESIS,
    FULL = AFTER,
    FQ = QUALIFIED
  }
}
