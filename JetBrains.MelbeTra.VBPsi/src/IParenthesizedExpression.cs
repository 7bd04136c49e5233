/*
 * Describes a primary expression that wraps one inner expression, which can be read and replaced.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IParenthesizedExpression : IPrimaryExpression
    {
        IExpression Expression { get; }

        IExpression SetExpression(IExpression param);
    }
}
