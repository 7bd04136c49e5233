/*
 * Answers queries for one fixed name by narrowing the base table's symbols through an ordered list
 * of filters. GetAllSymbolInfos computes the narrowed array on its first call and caches it,
 * together with the candidates and error type of the filter that emptied it. GetResolveResult then
 * reports those candidates instead of a plain not-found result.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	internal class MultiFilteredNameSymbolTable : SymbolTableBase
	{
		private ISymbolTable     myBaseTable;
		private string           myName;
		private ISymbolFilter[]  myFilters;

		// Cache
		ResolveErrorType myErrorType;
		ISymbolInfo[] myInfos = null;
		ISymbolInfo[] myCandidates = null;

		public MultiFilteredNameSymbolTable(ISymbolTable baseTable,
			string name, ISymbolFilter[] filters)
		{
			myBaseTable = baseTable;
			myName = name;
			myFilters = filters;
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
			Logger.Assert(name == myName);

			if (myInfos == null)
			{
				myInfos = myBaseTable.GetAllSymbolInfos(name);

				// Filters run only while more than one info remains, so a single match is kept
				// unfiltered and an empty array stops the loop. E.g. with 3 infos, filter 0 leaves
				// 2 and filter 1 leaves 0: those 2 become the candidates, and filter 1's error
				// type is combined with MULTIPLE_CANDIDATES.
				for (int i = 0 ; myInfos.Length > 1 && i < myFilters.Length; i++)
				{
					ISymbolInfo[] oldInfos = myInfos;
					myInfos = myFilters[i].FilterArray(oldInfos);

					if (myInfos.Length == 0)
					{
						myCandidates = oldInfos;
						myErrorType = myFilters[i].ErrorType | ResolveErrorType.MULTIPLE_CANDIDATES;
					}
				}
			}

			return myInfos;
		}

		public override string[] Names(string prefix)
		{
			Logger.Assert(false, "Method MultiFilteredNameSymbolTable makes no sense.");
			return new string[0];
		}

		public override IResolveResult GetResolveResult(string name)
		{
			if (IsEmpty(name) && myCandidates != null && myCandidates.Length > 0)
			{
				IDeclaredElementInfo[] infos = new IDeclaredElementInfo[myCandidates.Length];
				for (int i =0; i < myCandidates.Length; i++)
					infos[i] = myCandidates[i].DeclaredElementInfo;

				return new ResolveResult(null, myErrorType, infos);
			}

			return base.GetResolveResult(name);
		}
	}
}
