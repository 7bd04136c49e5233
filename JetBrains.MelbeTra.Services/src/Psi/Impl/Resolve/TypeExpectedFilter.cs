/*
 * Provides two shared filters that narrow a candidate list holding both namespaces and other
 * symbols down to the non-namespace ones, keeping their order. Each returns the input array itself
 * when it has at most one entry, when every entry is a namespace, or when none is.
 * TypeIsBetterThanNamespaceFilter also leaves the input alone when its first candidate is a
 * namespace.
 */
using JetBrains.MelbeTra.Util.MetaData;

using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
  internal class TypeExpectedFilter : ISymbolFilter
  {
    public static readonly TypeExpectedFilter INSTANCE = new TypeExpectedFilter();

    #region ISymbolFilter Members

    /// <summary>
    /// namespaceCount actually counts non-namespace symbols; namespaces are dropped only when the
    /// input mixes both kinds.
    /// </summary>
    public ISymbolInfo[] FilterArray(ISymbolInfo[] data)
    {
      if (data.Length <= 1)
        return data;

      int namespaceCount = 0;
      for(int i=0; i<data.Length; i++)
        if (data[i].GetSymbolType() != DeclaredElementType.NAMESPACE)
          namespaceCount++;

      // For kinds [NAMESPACE, CLASS, NAMESPACE] the count is 1, so a one-entry array holding the
      // class is built.
      if (namespaceCount == 0 || namespaceCount == data.Length)
        return data;

      ISymbolInfo[] result = new ISymbolInfo[namespaceCount];
      // j advances only when an entry is copied, so it ends equal to the count and fills result
      // exactly.
      for (int i = 0, j = 0; i < data.Length; i++)
        if (data[i].GetSymbolType() != DeclaredElementType.NAMESPACE) {
          result[j] = data[i];
          j++;
        }

      return result;
    }

    public ResolveErrorType ErrorType
    {
      get
      {
        return ResolveErrorType.NOT_RESOLVED;
      }
    }

    #endregion
  }

	internal class TypeIsBetterThanNamespaceFilter : ISymbolFilter
	{
    public static readonly TypeIsBetterThanNamespaceFilter INSTANCE = new TypeIsBetterThanNamespaceFilter();

    #region ISymbolFilter Members

    /// <summary>
    /// Same as TypeExpectedFilter, except that when the first candidate is a namespace the input is
    /// returned unchanged.
    /// </summary>
    public ISymbolInfo[] FilterArray(ISymbolInfo[] data)
    {
      // With kinds [NAMESPACE, CLASS] this returns both entries, while TypeExpectedFilter would
      // keep only the class.
      if (data.Length <= 1 || data[0].GetSymbolType() == DeclaredElementType.NAMESPACE)
        return data;

      int namespaceCount = 0;
      for(int i=0; i<data.Length; i++)
        if (data[i].GetSymbolType() != DeclaredElementType.NAMESPACE)
          namespaceCount++;

      if (namespaceCount == 0 || namespaceCount == data.Length)
        return data;

      ISymbolInfo[] result = new ISymbolInfo[namespaceCount];
      for (int i = 0, j = 0; i < data.Length; i++)
        if (data[i].GetSymbolType() != DeclaredElementType.NAMESPACE) {
          result[j] = data[i];
          j++;
        }

      return result;
    }

    public ResolveErrorType ErrorType
    {
      get
      {
        return ResolveErrorType.NOT_RESOLVED;
      }
    }

    #endregion
  }
}
