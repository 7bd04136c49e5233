/*
 * Declares the node for a #ElseIf directive: the ElseIf keyword, a condition expression and the
 * Then keyword. Only the expression can be replaced.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IElseIfPreprocessorDirectiveNode : IPreprocessorDirectiveNode
	{
		ITokenNode  ElseIfKeyword { get;                     }
		IExpressionNode  Expression   { get;                     }
		ITokenNode  ThenKeyword   { get;                     }

		IExpressionNode  SetExpression (IExpressionNode  param);
	}
}
