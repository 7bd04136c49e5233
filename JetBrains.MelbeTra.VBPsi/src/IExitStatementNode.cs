/*
 * Declares an Exit statement node holding its keyword and a separate token for the block kind it
 * exits.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IExitStatementNode : IStatementNode
	{
		ITokenNode ExitKeyword { get;}
		ITokenNode ExitKind { get;}
	}
}
