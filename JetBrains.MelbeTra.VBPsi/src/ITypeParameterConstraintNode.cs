/*
 * Syntax node for one constraint: a New keyword token and a declared type usage node, of which
 * only the type usage can be replaced.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ITypeParameterConstraintNode : IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        JetBrains.MelbeTra.Psi.ITokenNode NewKeyword { get; }
        IDeclaredTypeUsageNode TypeUsage { get; }
        IDeclaredTypeUsageNode SetTypeUsage(IDeclaredTypeUsageNode param);
    }
}
