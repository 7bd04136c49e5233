/*
 * Node form of a While or Until condition. It holds a keyword token, exposed generically as
 * Keyword, and the replaceable expression node.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IWhileUntilConditionNode : IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IExpressionNode ExpressionNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode Keyword { get; }
        IExpressionNode SetExpressionNode(IExpressionNode param);
    }
}
