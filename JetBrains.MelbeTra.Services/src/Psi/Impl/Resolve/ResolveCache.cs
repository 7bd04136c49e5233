/*
 * Exposes the inherited PSI cache as an indexer keyed by reference, reading through GetValue and
 * writing through SetValue.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	internal class ResolveCache : InternalPsiCache
	{
		public new object this[IReference reference]
		{
			get { return GetValue(reference); }
			set { SetValue(reference, value); }
		}
	}
}
