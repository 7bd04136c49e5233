namespace JetBrains.MelbeTra.Psi.Resolve
{
	/// <summary>
	/// Summary description for ISymbolFilter.
	/// </summary>
  public interface ISymbolFilter
	{
    /// <summary>
    /// Returns the entries kept from data; ErrorType is this filter's resolve error kind.
    /// </summary>
    ISymbolInfo[] FilterArray(ISymbolInfo[] data);
	  ResolveErrorType ErrorType{get;}
	}
}
