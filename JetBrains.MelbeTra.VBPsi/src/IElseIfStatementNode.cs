/*
 * Declares the syntax node for an ElseIf clause: the keyword, a condition expression, the Then
 * keyword, line terminators and the block that follows.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IElseIfStatementNode : IStatementNode
	{
		IBlockNode      Block           { get;                     }
		ITokenNode      ElseIfKeyword   { get;                     }
		IExpressionNode ExpressionNode  { get;                     }
		ITokenNode      ThenKeyword     { get;                     }
		ITokenNode[]    lineTerminator  { get;                     }

		/// <summary>
		/// The block and the condition can be replaced, but the keywords and terminators are
		/// read-only.
		/// </summary>
		IBlockNode      SetBlock          (IBlockNode      param);
		IExpressionNode SetExpressionNode (IExpressionNode param);
	}
}
