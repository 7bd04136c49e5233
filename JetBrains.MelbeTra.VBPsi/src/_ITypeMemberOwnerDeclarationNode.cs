/*
 * Adds to type declaration nodes an array of line terminator tokens.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface _ITypeMemberOwnerDeclarationNode : ITypeDeclarationNode, INamespaceMemberDeclarationNode, IVBDeclarationNode, _IVBDeclarationNode, IVBTreeNode, ITreeNode, IElement
    {
        ITokenNode[] lineTerminator { get; }
	}
}
