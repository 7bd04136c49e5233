/*
 * Syntax node for a type argument list: parentheses around the Of keyword and comma-separated type
 * usages. Type usages are inserted before or after an anchor type usage, or removed. The Comma
 * tokens are read-only, and no method here edits separators on their own.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ITypeArgumentListNode : IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        JetBrains.MelbeTra.Psi.ITokenNode[] Comma { get; }
        JetBrains.MelbeTra.Psi.ITokenNode LPar { get; }
        JetBrains.MelbeTra.Psi.ITokenNode OfKeyword { get; }
        JetBrains.MelbeTra.Psi.ITokenNode RPar { get; }
        IDeclaredTypeUsageNode[] TypeUsages { get; }
        IDeclaredTypeUsageNode AddTypeUsageBefore(IDeclaredTypeUsageNode param, IDeclaredTypeUsageNode anchor);
        IDeclaredTypeUsageNode AddTypeUsageAfter(IDeclaredTypeUsageNode param, IDeclaredTypeUsageNode anchor);
        void RemoveTypeUsage(IDeclaredTypeUsageNode param);
    }
}
