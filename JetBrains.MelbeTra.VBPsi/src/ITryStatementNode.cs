/*
 * Syntax node for a Try statement. It holds the Try and End Try tokens, line terminators, the
 * protected block, and arrays of Catch and Finally clause nodes. The block is replaced whole
 * through SetBlock. Catch and Finally nodes are inserted relative to an anchor of the same kind,
 * or removed. The element-level ITryStatement exposes the two clause arrays but not the block.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ITryStatementNode : IStatementNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IBlockNode Block { get; }
        ICatchStatementNode[] CatchStatementsNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode EndTry { get; }
        IFinallyStatementNode[] FinallyStatementsNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode TryKeyword { get; }
        JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator { get; }
        IBlockNode SetBlock(IBlockNode param);
        /// <summary>
        /// The anchor must come from the same array as the inserted node: a Catch anchor for Catch
        /// nodes and a Finally anchor for Finally nodes.
        /// </summary>
        ICatchStatementNode AddCatchStatementsNodeBefore(ICatchStatementNode param, ICatchStatementNode anchor);
        IFinallyStatementNode AddFinallyStatementsNodeBefore(IFinallyStatementNode param, IFinallyStatementNode anchor);
        ICatchStatementNode AddCatchStatementsNodeAfter(ICatchStatementNode param, ICatchStatementNode anchor);
        IFinallyStatementNode AddFinallyStatementsNodeAfter(IFinallyStatementNode param, IFinallyStatementNode anchor);
        void RemoveCatchStatementsNode(ICatchStatementNode param);
        void RemoveFinallyStatementsNode(IFinallyStatementNode param);
    }
}
