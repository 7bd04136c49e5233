namespace JetBrains.MelbeTra.Psi {

  /// <summary>
  /// Controls how a member's container is shown after its name, optionally with its kind and in
  /// parentheses.
  /// </summary>
  public enum MemberContainerStyle : int {
    NONE = 0,
    AFTER = 1,
    AFTER_WITH_KIND = 2,
    AFTER_IN_PARENTHESIS = 3,
    AFTER_IN_PARENTHESIS_WITH_KIND = 4,
    // The names the add-in uses for the same styles
    QUALIFIED = AFTER,
    NAMECONTAINER = AFTER,
    IS_CONTAINING_MEMBER_OVERLOADED = AFTER,
    FULL = AFTER_IN_PARENTHESIS_WITH_KIND,
    FQ = QUALIFIED
  }
}
