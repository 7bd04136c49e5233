namespace JetBrains.MelbeTra.Psi {

  /// <summary>
  /// Controls how much qualification a displayed name carries.
  /// </summary>
  public enum NameStyle : int {
    NONE = 0,
    SHORT = 1,
    QUALIFIED = 2,
    QUALIFIED_EXCEPT_MEMBERS = 3,
    // The names the add-in uses for the same styles
    FULL = QUALIFIED,
    WITHOUT_QUALIFICATION = SHORT,
    QUALIFIED_EVERYWHERE = QUALIFIED,
    NAMECONTAINER = SHORT,
    SHORT_NAME = SHORT,
    EscapedName = SHORT,
    // ... and the newer code's
    FQN = QUALIFIED,
    NAME = SHORT,
    SIMPLE = SHORT
  }
}
