/*
 * Base node for type usages, carrying an array modifiers list node that can be read and replaced.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ITypeUsageNode : IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IArrayModifiersListNode ArrayModifiersList { get; }
        IArrayModifiersListNode SetArrayModifiersList(IArrayModifiersListNode param);
    }
}
