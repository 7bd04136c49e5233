/*
 * Cuts the candidate list at the first symbol with a negative Level that follows a symbol with a
 * non-negative Level, keeping only the part before it, so the input order decides the result.
 */
using JetBrains.MelbeTra.Util.MetaData;

using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	internal class PreImportedElementsFilter : ISymbolFilter
	{
		public static readonly PreImportedElementsFilter INSTANCE = new PreImportedElementsFilter();

		private PreImportedElementsFilter()
		{
		}

		#region ISymbolFilter Members

    public ISymbolInfo[] FilterArray(ISymbolInfo[] data)
    {
      bool hasImported = false;
      int cnt = -1;
      // Example: levels 1, 0, -1, 2 give cnt 2 and return the first two; levels -1, 0 are never
      // cut, since no non-negative level came before the negative one.
      for (int i = 0; i < data.Length; i++) {
        ISymbolInfo symbol = data[i];
        if (symbol.Level >= 0)
          hasImported = true;
        else {
          if (hasImported) {
            cnt = i;
            break;
          }
        }
      }
      if (cnt != -1) {
        ISymbolInfo[] results = new ISymbolInfo[cnt];
        for (int i = 0; i < cnt; i++)
          results[i] = data[i];
        return results;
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
