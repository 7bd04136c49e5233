/*
 * Describes an argument node that pairs a name identifier with an expression. The colon and equals
 * sign tokens are kept as separate read-only children.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface INamedArgumentNode : IArgumentNode
    {
        ITokenNode ColonSign { get; }
        ITokenNode EqSign { get; }
        IExpressionNode Expression { get; }
        IVBIdentifierNode Name { get; }

        IExpressionNode SetExpression(IExpressionNode param);
        IVBIdentifierNode SetName(IVBIdentifierNode param);
    }
}
