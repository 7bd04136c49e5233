/*
 * Syntax node declaring one type parameter, whose identifier node is read through Name and
 * replaced through SetName.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ITypeParameterDeclarationNode : IVBDeclarationNode, _IVBDeclarationNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IVBIdentifierNode Name { get; }
        IVBIdentifierNode SetName(IVBIdentifierNode param);
    }
}
