/*
 * Qualifier of a reference, supplying a symbol table, its kind and whether it resolved.
 */
namespace JetBrains.MelbeTra.Psi.Resolve
{
  public interface IQualifier
	{
    ISymbolTable GetSymbolTable();
    QualifierKind GetKind();
    bool      Resolved{get;}
	}
}
