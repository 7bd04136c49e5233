/*
 * Syntax node for a Throw statement. It holds the Throw keyword token and the thrown expression
 * node, which SetNextExpressionNode replaces.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IThrowStatementNode : IStatementNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IExpressionNode NextExpressionNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode ThrowKeyword { get; }
        IExpressionNode SetNextExpressionNode(IExpressionNode param);
    }
}
