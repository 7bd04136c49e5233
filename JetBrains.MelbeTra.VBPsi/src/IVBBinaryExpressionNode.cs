/*
 * Node form of a binary expression. It holds left and right operand nodes with setters, and an
 * operator sign token with no setter.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IVBBinaryExpressionNode : IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IExpressionNode LeftExprNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode OpSign { get; }
        IExpressionNode RightExprNode { get; }
        IExpressionNode SetLeftExprNode(IExpressionNode param);
        IExpressionNode SetRightExprNode(IExpressionNode param);
    }
}
