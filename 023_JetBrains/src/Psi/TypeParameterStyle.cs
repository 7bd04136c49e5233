namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// Whether DeclaredElementPresenter shows a generic type's parameters after its name, as List&lt;T&gt;.
  /// </summary>
  public enum TypeParameterStyle : int {
    NONE = 0,
    Brackets = 1
  }
}
