/*
 * Shared node shape for type declarations. It holds an attribute list node and a modifier list
 * node, each read through a property and replaced whole through its setter.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ITypeDeclarationNode : INamespaceMemberDeclarationNode, IVBDeclarationNode, _IVBDeclarationNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IAttributeListNode AttributeList { get; }
        IModifierListNode ModifierList { get; }
        IAttributeListNode SetAttributeList(IAttributeListNode param);
        IModifierListNode SetModifierList(IModifierListNode param);
    }
}
