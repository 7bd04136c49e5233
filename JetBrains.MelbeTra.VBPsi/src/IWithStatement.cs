/*
 * Element view of a With statement, exposing its target expression for reading and replacement.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IWithStatement : IStatement, IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        IExpression Expression { get; }
        IExpression SetExpression(IExpression param);
    }
}
