/*
 * Describes the syntax-tree form of a RaiseEvent statement: a read-only keyword token and a
 * primary expression node that can be replaced.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IRaiseEventStatementNode : IStatementNode
    {
        IPrimaryExpressionNode ExpressionNode { get; }
        ITokenNode RaiseEventKeyword { get; }

        IPrimaryExpressionNode SetExpressionNode(IPrimaryExpressionNode param);
    }
}
