/*
 * Declares the syntax node for an Error statement: the Error keyword and the expression after it,
 * which is the only part that can be replaced.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IErrorStatementNode : IStatementNode
	{
		ITokenNode    ErrorKeyword    { get;                     }
		IExpressionNode NextExpressionNode { get;                     }

		IExpressionNode   SetNextExpressionNode (IExpressionNode   param);
	}
}
