/*
 * Declares the syntax node for an Else clause: the Else keyword, its line terminators and a block
 * that SetBlock can replace.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IElseStatementNode : IStatementNode
	{
		IBlockNode       Block          { get;                     }
		ITokenNode       ElseKeyword    { get;                     }
		ITokenNode[]     lineTerminator { get;                     }

		IBlockNode       SetBlock (IBlockNode param);
	}
}
