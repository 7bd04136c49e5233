/*
 * Node form of a user type usage, deriving from ITypeUsageNode, so it also carries that
 * interface's array modifiers list.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IUserTypeUsageNode : ITypeUsageNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IReferenceNameNode TypeNameNode { get; }
        IReferenceNameNode SetTypeNameNode(IReferenceNameNode param);
    }
}
