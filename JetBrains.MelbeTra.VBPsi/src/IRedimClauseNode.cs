/*
 * Describes one ReDim clause node, holding an expression that can be read and replaced.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IRedimClauseNode : IVBTreeNode
    {
        IExpressionNode Expression { get; }

        IExpressionNode SetExpression(IExpressionNode param);
    }
}
