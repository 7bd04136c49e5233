/*
 * Syntax node for one declared variable. It holds an identifier and an array modifiers list, both
 * replaceable, and it is also a type member declaration node.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IVariableDeclarationNode : ITypeMemberDeclarationNode, IVBDeclarationNode, _IVBDeclarationNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IArrayModifiersListNode ArrayModifiersList { get; }
        IVBIdentifierNode Name { get; }
        IArrayModifiersListNode SetArrayModifiersList(IArrayModifiersListNode param);
        IVBIdentifierNode SetName(IVBIdentifierNode param);
    }
}
