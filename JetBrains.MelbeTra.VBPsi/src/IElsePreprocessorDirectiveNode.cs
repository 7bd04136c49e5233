/*
 * Declares the node for a #Else directive, which carries only its Else keyword token.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IElsePreprocessorDirectiveNode : IPreprocessorDirectiveNode
	{
		ITokenNode ElseKeyword   { get;                     }
	}
}
