/*
 * Declares the syntax node for Erase: the keyword, the operand expression nodes and the separating
 * comma tokens.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IEraseStatementNode : IStatementNode
	{
		ITokenNode[]   Comma            { get;                    }
		ITokenNode     EraseKeyword     { get;                    }
		IExpressionNode[] ExpressionsNode  { get;                    }

		/// <summary>
		/// Only the expressions have add and remove methods, and the Comma array has none.
		/// </summary>
		IExpressionNode AddExpressionsNodeBefore(IExpressionNode param, IExpressionNode anchor);
		IExpressionNode AddExpressionsNodeAfter (IExpressionNode param, IExpressionNode anchor);
		void RemoveExpressionsNode(IExpressionNode param);
	}
}
