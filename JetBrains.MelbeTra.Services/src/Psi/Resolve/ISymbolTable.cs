/*
 * Name-keyed symbol lookup that gives resolve results, one or all entries, ambiguity and emptiness
 * per name, filtered tables and names matching a prefix.
 */
namespace JetBrains.MelbeTra.Psi.Resolve
{
	public interface ISymbolTable
	{
    IResolveResult GetResolveResult(string name);
    
    ISymbolInfo GetSymbolInfo(string name);
    ISymbolInfo[] GetAllSymbolInfos(string name);

    bool HasAmbiguity(string name);

    bool IsEmpty(string name);

    ISymbolTable Filter(ISymbolFilter filter);

    string[] Names(string prefix); //returns all symbols starting with prefix
    
    ISymbolTable Filter(string name, ISymbolFilter[] filters);
	}
}
