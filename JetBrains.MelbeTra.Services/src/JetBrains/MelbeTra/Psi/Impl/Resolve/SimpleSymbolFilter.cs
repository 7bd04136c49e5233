/*
 * Base for symbol filters that only need to decide on one ISymbolInfo; it adapts declared elements
 * and whole arrays to that single test, keeping array order.
 */
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using System.Collections;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	public abstract class SimpleSymbolFilter : ISymbolFilter
	{
		public bool Accepts(IDeclaredElement element)
		{
			// The info is handed back with Release right after the test, so an override should not
			// keep it.
			ReusableSymbolInfo symbolInfo = ReusableSymbolInfo.GetInstance(element);
			bool result = Accepts(symbolInfo);
			ReusableSymbolInfo.Release(symbolInfo);
			return result;
		}
	
		public abstract bool Accepts(ISymbolInfo info);
		public abstract ResolveErrorType ErrorType { get ;}
		public ISymbolInfo[] FilterArray(ISymbolInfo[] data)
		{
			ArrayList result = new ArrayList(data.Length);
			foreach (ISymbolInfo info in data)
			{
				if (Accepts(info))
				{
					result.Add(info);
				}
			}
			return (ISymbolInfo[]) result.ToArray(typeof (ISymbolInfo));
		}
	}
}
