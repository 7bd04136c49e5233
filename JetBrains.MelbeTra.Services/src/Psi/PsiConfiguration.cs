namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// Settings a program gives the PSI before it opens a solution. The one engine builds its symbol
  /// cache while the solution is walked, on the thread that opens it, so the cache is there as
  /// soon as the solution is open: it is synchronous whatever is set.
  /// </summary>
  public class PsiConfiguration
  {
    public static readonly PsiConfiguration Instance = new PsiConfiguration();

    private bool mySymbolCacheSynchronous = true;
    private bool myPersistCaches = true;
    private bool mySymbolCacheEnabled = true;

    public bool SymbolCacheSynchronous
    {
      get { return mySymbolCacheSynchronous; }
      set { mySymbolCacheSynchronous = value; }
    }

    /// <summary>
    /// False: the solution's caches are neither read from disk when it opens nor written when it closes.
    /// </summary>
    public bool PersistCaches
    {
      get { return myPersistCaches; }
      set { myPersistCaches = value; }
    }

    public bool SymbolCacheEnabled
    {
      get { return mySymbolCacheEnabled; }
      set { mySymbolCacheEnabled = value; }
    }
  }
}
