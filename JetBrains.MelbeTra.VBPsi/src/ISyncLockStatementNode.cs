/*
 * Syntax node for a SyncLock statement. It holds the SyncLock and End SyncLock tokens, line
 * terminators, and two replaceable children: the lock expression node and the body block. Each
 * child is swapped whole through its own setter.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ISyncLockStatementNode : IStatementNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IBlockNode Block { get; }
        JetBrains.MelbeTra.Psi.ITokenNode EndSyncLock { get; }
        IExpressionNode ExpressionNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode SyncLockKeyword { get; }
        JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator { get; }
        IBlockNode SetBlock(IBlockNode param);
        IExpressionNode SetExpressionNode(IExpressionNode param);
    }
}
