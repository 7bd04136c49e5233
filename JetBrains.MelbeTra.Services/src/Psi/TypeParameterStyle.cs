namespace JetBrains.MelbeTra.Psi {

  /// <summary>
  /// Whether a type's name is written with its type parameters: SHOW after the name ("A.B.Foo&lt;T, U&gt;"), FULL
  /// after each generic type of a qualified name ("A.Outer&lt;T&gt;.Inner&lt;U&gt;").
  /// </summary>
  public enum TypeParameterStyle : int {
    NONE = 0,
    SHOW = 1,
    FULL = 2,
    // ... and the fixtures' name of SHOW
    Brackets = SHOW
  }
}
