/*
 * Declares the node for #End ExternalSource, which holds the End keyword and the ExternalSource
 * word as separate tokens.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IEndExternalSourcePreprocessorDirectiveNode : IPreprocessorDirectiveNode
	{
		ITokenNode EndKeyword           { get;}
		ITokenNode ExternalSourceWord   { get;}
	}
}
