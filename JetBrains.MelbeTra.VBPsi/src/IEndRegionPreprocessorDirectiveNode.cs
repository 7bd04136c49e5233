/*
 * Declares the node for #End Region, with End and Region as two separate read-only tokens.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IEndRegionPreprocessorDirectiveNode : IPreprocessorDirectiveNode
	{
		ITokenNode EndKeyword { get;}
		ITokenNode RegionWord { get;}
	}
}
