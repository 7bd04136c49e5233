namespace JetBrains.MelbeTra.Psi.Resolve
{
	/// <summary>
	/// Summary description for ISymbol.
	/// </summary>
	public enum QualifierKind {NONE, THIS, BASE, OBJECT, TYPE, NAMESPACE}
  /// <summary>
  /// Any places no restriction; the others admit only static or only instance members.
  /// </summary>
  public enum Staticness { Any, OnlyStatic, OnlyInstance }
}
