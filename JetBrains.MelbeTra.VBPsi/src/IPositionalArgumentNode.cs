/*
 * Describes an argument node that carries only an expression, which can be read and replaced.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IPositionalArgumentNode : IArgumentNode
    {
        IExpressionNode Expression { get; }

        IExpressionNode SetExpression(IExpressionNode param);
    }
}
