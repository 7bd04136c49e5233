namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;

  public enum TypeContainerStyle : int {
    NONE = 0,
    AFTER = 1,
    AFTER_IN_PARENTHESIS = 2
  }
}
