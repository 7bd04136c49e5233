/*
 * Declares a standalone End statement node that exposes only its End keyword token.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IEndStatementNode : IStatementNode
	{
		ITokenNode EndKeyword { get;}
	}
}
