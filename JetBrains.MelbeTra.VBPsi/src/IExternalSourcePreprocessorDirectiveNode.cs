/*
 * Declares the node for a #ExternalSource directive: the ExternalSource word, the parentheses, a
 * comma, and the source and line tokens. All of these are read-only, with no setters.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IExternalSourcePreprocessorDirectiveNode : IPreprocessorDirectiveNode
	{
		ITokenNode Comma              { get;                    }
		ITokenNode ExternalSourceWord { get;                    }
		ITokenNode LPar               { get;                    }
		ITokenNode Line               { get;                    }
		ITokenNode RPar               { get;                    }
		ITokenNode Source             { get;                    }
	}
}
