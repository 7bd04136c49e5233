/*
 * Declares the syntax node for the base!name form: a base primary expression, the exclamation-sign
 * token and an identifier argument.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IDictionaryAccessExpressionNode : IPrimaryExpressionNode
	{
		/// <summary>
		/// The argument is an identifier node rather than an expression, so only a name can follow
		/// the exclamation sign.
		/// </summary>
		IVBIdentifierNode   Argument           { get;                    }
		IPrimaryExpressionNode BaseExpressionNode { get;                    }
		ITokenNode ExclSign           { get;                    }

		IVBIdentifierNode   SetArgument           (IVBIdentifierNode   param);
		IPrimaryExpressionNode SetBaseExpressionNode (IPrimaryExpressionNode param);
	}
}
