/*
 * Declares the node for #End If, which is exposed as a single EndIf token.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IEndIfPreprocessorDirectiveNode : IPreprocessorDirectiveNode
	{
		ITokenNode EndIf { get;}
	}
}
