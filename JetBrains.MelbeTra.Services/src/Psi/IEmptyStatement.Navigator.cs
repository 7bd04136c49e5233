/*
 * Declares no lookups of its own, and its private constructor stops anyone from creating an
 * instance.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	public sealed class EmptyStatementNavigator
	{
		private EmptyStatementNavigator()
		{
		}
	}
}
