/*
 * Presents two symbol tables as one, with the first table taking precedence. GetAllSymbolInfos
 * concatenates both answers, while the other queries consult each table directly rather than going
 * through that merged array.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	internal class MergedTable : SymbolTableBase
	{
		private ISymbolTable myTable1, myTable2;

		public MergedTable(ISymbolTable table1, ISymbolTable table2)
		{
			myTable1 = table1;
			myTable2 = table2;
		}

		public override ISymbolInfo[] GetAllSymbolInfos(string name)
		{
			ISymbolInfo[] infos1 = myTable1.GetAllSymbolInfos(name);
			ISymbolInfo[] infos2 = myTable2.GetAllSymbolInfos(name);

			if (infos1.Length == 0)
				return infos2;

			if (infos2.Length == 0)
				return infos1;

			// Both sides are non-empty here: keeps the first table's order, then appends
			// second-table infos not already present by Equals; e.g. [A,B] and [B,C] give [A,B,C].
			ArrayList result = new ArrayList();
			result.AddRange(infos1);
			foreach (ISymbolInfo info in infos2)
			{
				if (!result.Contains(info))
					result.Add(info);
			}

			return (ISymbolInfo[])result.ToArray(typeof(ISymbolInfo));
		}

		public override ISymbolInfo GetSymbolInfo(string name)
		{
			ISymbolInfo info = myTable1.GetSymbolInfo(name);

			if (info == null)
				return myTable2.GetSymbolInfo(name);

			return info;
		}

		public override bool HasAmbiguity(string name)
		{
			ISymbolInfo[] infos1 = myTable1.GetAllSymbolInfos(name);
			if (infos1.Length > 1)
				return true;

			ISymbolInfo[] infos2 = myTable2.GetAllSymbolInfos(name);
			if (infos2.Length > 1)
				return true;

			// Reached only when each table holds at most one info, so a sum of 2 means one apiece:
			// [A] with [B] is ambiguous, while [A] with [A], or [A] with [], is not.
			return infos1.Length + infos2.Length == 2 && ! infos1[0].Equals(infos2[0]);
		}

		public override bool IsEmpty(string name)
		{
			return myTable1.IsEmpty(name) && myTable2.IsEmpty(name);
		}

		public override string[] Names(string prefix)
		{
			return null;
		}
	}
}
