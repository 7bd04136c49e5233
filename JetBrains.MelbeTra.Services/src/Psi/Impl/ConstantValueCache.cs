/*
 * Records expressions as a set: each expression is stored as its own value, so Contains turns true
 * once Put runs.
 */
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.Psi.Impl
{
	internal class ConstantValueCache : InternalPsiCache
	{
		public bool Contains(IExpression expression)
		{
			return GetValue(expression) != null;
		}

		public void Put(IExpression expression)
		{
			SetValue(expression, expression);
		}
	}
}
