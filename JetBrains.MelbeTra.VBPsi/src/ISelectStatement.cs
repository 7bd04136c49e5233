/*
 * Element view of a Select statement, exposing only its selector expression, which can be read or
 * replaced.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ISelectStatement : IStatement, IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        IExpression Expression { get; }
        IExpression SetExpression(IExpression param);
    }
}
