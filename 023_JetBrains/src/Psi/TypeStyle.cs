namespace JetBrains.MelbeTra.Psi {
  using JetBrains.Util;
  using JetBrains.MelbeTra.Psi.Tree;
  using JetBrains.MelbeTra.Psi.Services;

  public enum TypeStyle : int {
    NONE = 0,
    BEFORE = 1,
    AFTER = 2
  }
}
