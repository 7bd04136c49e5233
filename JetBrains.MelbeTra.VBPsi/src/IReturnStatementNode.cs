/*
 * Syntax node for a Return statement. It holds the Return keyword token and the returned
 * expression node, and only the expression has a setter.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IReturnStatementNode : IStatementNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IExpressionNode ExpressionNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode ReturnKeyword { get; }
        IExpressionNode SetExpressionNode(IExpressionNode param);
    }
}
