namespace JetBrains.MelbeTra.Psi.Caches
{
  /// <summary>
  /// The declared elements of a scope of the solution, by qualified and by short name.
  /// </summary>
  public interface IDeclarationsCache
  {
    IDeclaredElementInfo this[string qualifiedName] { get; }
    IDeclaredElementInfo[] GetElementsAtQualifiedName(string qualifiedName);
    string[] GetAllShortNames();
    IDeclaredElementInfo[] GetElementsByShortName(string shortName);
    IDeclaredElementInfo[] GetPossibleInheritors(string shortTypeName);
    /// <summary>
    /// The type of that runtime name (ITypeElement.CLRName); null when the scope has none.
    /// </summary>
    ITypeElement GetTypeElementByCLRName(string clrName);
  }
}
