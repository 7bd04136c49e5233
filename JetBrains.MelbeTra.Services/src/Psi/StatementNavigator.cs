/*
 * Declares a navigator class that cannot be instantiated and has no methods.
 */
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for IStatement</summary>
	public sealed class StatementNavigator
	{
		private StatementNavigator() {}
	}
}
