namespace JetBrains.MelbeTra.Psi.Resolve
{
	/// <summary>
	/// Summary description for IResolveResult.
	/// </summary>
	public interface IResolveResult
	{
    IDeclaredElement DeclaredElement{get;}
    /// <summary>
    /// Candidates lists the elements considered; ErrorType tells why resolution may have failed.
    /// </summary>
    IDeclaredElementInfo[] Candidates{get;}
    ResolveErrorType ErrorType{get;}
	}

}
