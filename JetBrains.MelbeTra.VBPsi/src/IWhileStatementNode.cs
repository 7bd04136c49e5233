/*
 * Syntax node for a While loop. It holds the While and End While tokens and the condition node,
 * which is the only child with a setter declared here.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IWhileStatementNode : ILoopStatementNode, IStatementNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        JetBrains.MelbeTra.Psi.ITokenNode EndWhile { get; }
        IExpressionNode ExpressionNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode WhileKeyword { get; }
        IExpressionNode SetExpressionNode(IExpressionNode param);
    }
}
