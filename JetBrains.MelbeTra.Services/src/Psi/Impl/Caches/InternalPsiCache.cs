/*
 * Base for caches that hold values in a synchronized weak hashtable. A null value is stored as a
 * sentinel, so a cached null differs from a missing key.
 */
using WeakHashtable = JetBrains.MelbeTra.Util.WeakHashtable;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
	internal abstract class InternalPsiCache
	{
		protected object GetValue(object key)
		{
			return cacheTable == null ? null : cacheTable[key];
		}

		protected void SetValue(object key, object value)
		{
			cacheTable[key] = value == null ? NULL : value;
		}

		internal void Invalidate(IElement element, PsiChangedElementType elementType)
		{
			// Incremental changes inside a block keep the cache. Every other change clears it.
			if (element is IBlock && (elementType & PsiChangedElementType.INCREMENTALLY_CHANGED) != 0)
				return;
			cacheTable.Clear();
		}
		private static readonly object NULL = new object();
		private WeakHashtable cacheTable = WeakHashtable.Synchronized(new WeakHashtable());
	}
}
