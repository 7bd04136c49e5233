using JetBrains.MelbeTra.Util;
using Psi.Impl.Resolve;
using Psi.Impl.Caches;
using Psi.Resolve;

namespace Psi.Impl.Resolve
{
	internal class ResolveCache : InternalPsiCache
	{
		/// <summary>
		/// Hides the base indexer with one typed by reference, storing the resolved element or
		/// null.
		/// </summary>
		public new object this[IReference reference]
		{
			get { return GetValue(reference); }
			set { SetValue(reference, value); }
		}
	}
}
