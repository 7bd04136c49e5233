/*
 * Element view of a unary negation, exposing its single operand, which can be read and replaced
 * through SetExpression.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IUnaryNegationExpression : IExpression, IVariableInitializer, IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        IExpression Expression { get; }
        IExpression SetExpression(IExpression param);
    }
}
