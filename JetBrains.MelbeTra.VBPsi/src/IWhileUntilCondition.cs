/*
 * Element view of a While or Until condition, exposing its replaceable expression.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IWhileUntilCondition : IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        IExpression Expression { get; }
        IExpression SetExpression(IExpression param);
    }
}
