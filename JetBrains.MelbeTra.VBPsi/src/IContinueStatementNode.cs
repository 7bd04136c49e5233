/*
 * Declares a Continue statement node with its keyword and a separate token for the loop kind it
 * continues.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IContinueStatementNode : IStatementNode
	{
		ITokenNode ContinueKeyword { get;}
		ITokenNode ContinueKind { get;}
	}
}
