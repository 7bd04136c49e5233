namespace JetBrains.MelbeTra.Psi {

  public enum TypeStyle : int {
    NONE = 0,
    BEFORE = 1,
    AFTER = 2
  }
}
