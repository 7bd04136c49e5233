/*
 * Syntax node for a unary negation. It holds the operator sign token and the operand node, and
 * only the operand has a setter.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IUnaryNegationExpressionNode : IExpressionNode, IVariableInitializerNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IExpressionNode ExpressionNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode OpSign { get; }
        IExpressionNode SetExpressionNode(IExpressionNode param);
    }
}
