/*
 * Collapses a candidate list to its first entry when all entries share the same symbol type and
 * qualified name, and otherwise returns it unchanged; its error type is IGNORABLE.
 */
using JetBrains.MelbeTra.Util.MetaData;

using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	internal class SameElementsFilter : ISymbolFilter
	{
		public static readonly SameElementsFilter INSTANCE = new SameElementsFilter();

		private SameElementsFilter()
		{
		}

		#region ISymbolFilter Members

    public ISymbolInfo[] FilterArray(ISymbolInfo[] data)
    {
      if (data.Length <= 1)
        return data;

      DeclaredElementType type = data[0].GetSymbolType();
      string name = data[0].DeclaredElementInfo.QualifiedName;
      // Without a qualified name on the first entry there is nothing to compare, so the list is
      // kept whole.
      if (name == null)
        return data;
      foreach (ISymbolInfo info in data) {
        if (info.GetSymbolType() != type)
          return data;
        // String inequality compares by value, so equal names from different string instances
        // count as the same.
        if (info.DeclaredElementInfo.QualifiedName != name)
          return data;
      }

      return new ISymbolInfo[] {data[0]};
    }

    public ResolveErrorType ErrorType
		{
			get
			{
				return ResolveErrorType.IGNORABLE;
			}
		}
		#endregion
	}
}
