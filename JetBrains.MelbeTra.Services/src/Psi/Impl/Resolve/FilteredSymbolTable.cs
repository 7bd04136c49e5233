/*
 * Wraps another symbol table and shows only the symbols that one filter lets through. Every query
 * funnels into GetAllSymbolInfos, which filters the base table's answer for a name once and keeps
 * it in a per-name cache, so the single-symbol, ambiguity, emptiness and name-listing answers all
 * come from one filtered array. GetResolveResult adds one case: when filtering removed every
 * symbol that the base table reported as several candidates, the result carries both errors.
 */
using System.Collections;

using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	internal class FilteredSymbolTable : SymbolTableBase
	{
		private ISymbolTable myBaseTable;
		private ISymbolFilter myFilter;

		/// <summary>
		/// Filtered arrays by name, filled on first query and never cleared, so later changes in
		/// the base table are not seen for names already asked.
		/// </summary>
		private Hashtable myCache = new Hashtable();

		public FilteredSymbolTable(ISymbolTable baseTable, ISymbolFilter filter)
		{
			myBaseTable = baseTable;
			myFilter = filter;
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

		public override ISymbolInfo[] GetAllSymbolInfos(string name)
		{
			ISymbolInfo[] result = (ISymbolInfo[])myCache[name];

			if (result == null)
			{
				result = myFilter.FilterArray(myBaseTable.GetAllSymbolInfos(name));
				myCache.Add(name, result);
			}

			return result;
		}

		public override string[] Names(string prefix)
		{
			ArrayList names = new ArrayList();

			foreach (string name in myBaseTable.Names(prefix))
			{
				if (GetAllSymbolInfos(name).Length != 0)
					names.Add(name);
			}
			return (string[])names.ToArray(typeof(string));
		}

		public override IResolveResult GetResolveResult(string name)
		{
			if (IsEmpty(name))
			{
				IResolveResult baseResult = myBaseTable.GetResolveResult(name);
				if (baseResult.ErrorType == ResolveErrorType.MULTIPLE_CANDIDATES)
					return new ResolveResult(null, myFilter.ErrorType | ResolveErrorType.MULTIPLE_CANDIDATES, baseResult.Candidates);
			}

			return base.GetResolveResult(name);
		}
	}
}
