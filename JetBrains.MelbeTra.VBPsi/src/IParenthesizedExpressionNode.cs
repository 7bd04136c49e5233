/*
 * Describes the syntax-tree form of a parenthesized expression: LPar and RPar tokens plus an inner
 * expression node that can be replaced.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IParenthesizedExpressionNode : IPrimaryExpressionNode
    {
        IExpressionNode ExpressionNode { get; }
        ITokenNode LPar { get; }
        ITokenNode RPar { get; }

        IExpressionNode SetExpressionNode(IExpressionNode param);
    }
}
