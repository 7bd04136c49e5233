/*
 * Describes the syntax-tree form of an On Error statement. It exposes the On, Error, GoTo, Resume
 * and Next keyword tokens as read-only, and only the goto expression node can be set.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IOnErrorStatementNode : IStatementNode
    {
        ITokenNode ErrorKeyword { get; }
        IExpressionNode GotoExpressionNode { get; }
        ITokenNode GotoKeyword { get; }
        ITokenNode NextKeyword { get; }
        ITokenNode OnKeyword { get; }
        ITokenNode ResumeKeyword { get; }

        IExpressionNode SetGotoExpressionNode(IExpressionNode param);
    }
}
