/*
 * Node form of a user-declared type usage: a reference name node, replaceable whole, under the
 * IDeclaredTypeUsageNode base.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IUserDeclaredTypeUsageNode : IDeclaredTypeUsageNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IReferenceNameNode TypeNameNode { get; }
        IReferenceNameNode SetTypeNameNode(IReferenceNameNode param);
    }
}
