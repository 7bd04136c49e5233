/*
 * Keeps only the candidates at the highest Level and reports MULTIPLE_CANDIDATES as its error
 * type.
 */
using System.Collections;

using JetBrains.MelbeTra.Util.MetaData;

using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	internal class ImportedElementsFilter : ISymbolFilter
	{
		public static readonly ImportedElementsFilter INSTANCE = new ImportedElementsFilter();

		private ImportedElementsFilter()
		{
		}

		#region ISymbolFilter Members

    public ISymbolInfo[] FilterArray(ISymbolInfo[] data)
    {
      // Example: levels 0, 2, 2, 1 give maxLevel 2 and keep the two level-2 symbols. Any non-empty
      // input sets hasImported unless every Level is int.MinValue, and empty input is returned as
      // it is.
      int maxLevel = int.MinValue;
      bool hasImported = false;
      foreach (ISymbolInfo symbol in data)
        if (symbol.Level > maxLevel) {
          hasImported = true;
          maxLevel = symbol.Level;
        }

      if (hasImported) {
        ArrayList results = new ArrayList();
        foreach (ISymbolInfo symbol in data)
          if (symbol.Level == maxLevel)
            results.Add(symbol);
        return (ISymbolInfo[]) results.ToArray(typeof(ISymbolInfo));
      }
      return data;
    }

    public ResolveErrorType ErrorType
		{
			get
			{
				return ResolveErrorType.MULTIPLE_CANDIDATES;
			}
		}

    #endregion
	}
}
