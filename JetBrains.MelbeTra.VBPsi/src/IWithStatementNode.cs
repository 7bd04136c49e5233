/*
 * Syntax node for a With statement. It holds the With and End With tokens, line terminators, and
 * two replaceable children: the target expression node and the body block. Each child is swapped
 * whole through its own setter.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IWithStatementNode : IStatementNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IBlockNode Block { get; }
        JetBrains.MelbeTra.Psi.ITokenNode EndWith { get; }
        IExpressionNode ExpressionNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode WithKeyword { get; }
        JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator { get; }
        IBlockNode SetBlock(IBlockNode param);
        IExpressionNode SetExpressionNode(IExpressionNode param);
    }
}
