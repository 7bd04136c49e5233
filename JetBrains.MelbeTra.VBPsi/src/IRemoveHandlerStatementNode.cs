/*
 * Describes the syntax-tree form of a RemoveHandler statement. It holds the keyword token, a
 * single Comma token, and event and handler expression nodes. Only the two expression nodes can be
 * set.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IRemoveHandlerStatementNode : IStatementNode
    {
        ITokenNode Comma { get; }
        IExpressionNode EventExpressionNode { get; }
        IExpressionNode HandlerExpressionNode { get; }
        ITokenNode RemoveHandlerKeyword { get; }

        IExpressionNode SetEventExpressionNode(IExpressionNode param);
        IExpressionNode SetHandlerExpressionNode(IExpressionNode param);
    }
}
