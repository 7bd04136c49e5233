/*
 * Declares the node for a #Const directive: the Const keyword, a name, an equals sign and a value
 * expression.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IConstPreprocessorDirectiveNode : IPreprocessorDirectiveNode
	{
		ITokenNode        ConstKeyword { get;                     }
		ITokenNode        EqSign       { get;                     }
		IExpressionNode   Expression   { get;                     }
		IVBIdentifierNode Name         { get;                     }

		/// <summary>
		/// Only the name and the expression can be replaced; the keyword and the equals sign have
		/// no setters.
		/// </summary>
		IExpressionNode   SetExpression (IExpressionNode   param);
		IVBIdentifierNode SetName       (IVBIdentifierNode param);
	}
}
