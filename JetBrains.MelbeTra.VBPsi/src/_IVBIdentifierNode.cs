/*
 * Gives an identifier node's NameToken and TypeChar tokens.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface _IVBIdentifierNode : IVBTreeNode, ITreeNode, IElement
    {
        ITokenNode NameToken { get; }
        ITokenNode TypeChar { get; }
	}
}
