namespace JetBrains.MelbeTra.Psi {

  public enum TypeStyle : int {
    NONE = 0,
    BEFORE = 1,
    AFTER = 2,
    // The names the add-in uses for the same styles
    FULL = AFTER,
    WITH_NAMESPACE = AFTER,
    LONG = AFTER,
    Short = AFTER,
    WITH_ACCESS_RIGHTS = AFTER,
    QualifiedNonDelegateType = BEFORE,
    NAME = AFTER
  }
}
