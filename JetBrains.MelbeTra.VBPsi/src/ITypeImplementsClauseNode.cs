/*
 * Syntax node for one Implements clause on a type. It holds the Implements keyword, comma tokens
 * and the implemented type usages, which are inserted before or after an anchor type usage or
 * removed.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ITypeImplementsClauseNode : IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        JetBrains.MelbeTra.Psi.ITokenNode[] Comma { get; }
        JetBrains.MelbeTra.Psi.ITokenNode ImplementsKeyword { get; }
        IDeclaredTypeUsageNode[] ImplementsTypes { get; }
        IDeclaredTypeUsageNode AddImplementsTypeBefore(IDeclaredTypeUsageNode param, IDeclaredTypeUsageNode anchor);
        IDeclaredTypeUsageNode AddImplementsTypeAfter(IDeclaredTypeUsageNode param, IDeclaredTypeUsageNode anchor);
        void RemoveImplementsType(IDeclaredTypeUsageNode param);
    }
}
