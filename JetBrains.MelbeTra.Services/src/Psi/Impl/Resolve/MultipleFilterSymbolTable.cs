/*
 * Wraps a symbol table and passes each name's symbols through several filters in turn, each filter
 * working on the previous one's output. GetAllSymbolInfos caches the filtered array per name, and
 * all other queries, including Names, are answered from it.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	internal class MultipleFilterSymbolTable : SymbolTableBase
	{
		ArrayList myFilters;
		ISymbolTable mySymbolTable;

		//Cache
		Hashtable myCache = new Hashtable();

		public MultipleFilterSymbolTable(ISymbolTable baseTable,
			params ISymbolFilter[] filters)
		{
			mySymbolTable = baseTable;
			myFilters = new ArrayList(filters);
		}

		public override ISymbolInfo[] GetAllSymbolInfos(string name)
		{
			ISymbolInfo[] result = (ISymbolInfo[])myCache[name];

			if (result == null)
			{
				result = mySymbolTable.GetAllSymbolInfos(name);
				// Every filter runs, even on an empty or single-element array; with no filters the
				// base array is cached as is.
				foreach (ISymbolFilter filter in myFilters)
					result = filter.FilterArray(result);
				myCache.Add(name, result);
			}

			return result;
		}

		public override ISymbolInfo GetSymbolInfo(string name)
		{
			ISymbolInfo[] infos = GetAllSymbolInfos(name);
			if (infos.Length == 0)
				return null;

			return infos[0];
		}

		public override bool HasAmbiguity(string name)
		{
			return GetAllSymbolInfos(name).Length > 1;
		}

		public override bool IsEmpty(string name)
		{
			return GetAllSymbolInfos(name).Length == 0;
		}

		public override string[] Names(string prefix)
		{
			ArrayList names = new ArrayList();

			foreach (string name in mySymbolTable.Names(prefix))
			{
				if (GetAllSymbolInfos(name).Length != 0)
					names.Add(name);
			}
			return (string[])names.ToArray(typeof(string));
		}
	}
}
