namespace JetBrains.MelbeTra.Psi {

  public enum TypeContainerStyle : int {
    NONE = 0,
    AFTER = 1,
    AFTER_IN_PARENTHESIS = 2
  }
}
