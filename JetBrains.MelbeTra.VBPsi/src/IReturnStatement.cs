/*
 * Element view of a Return statement, with its returned expression readable and replaceable.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IReturnStatement : IStatement, IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        IExpression Expression { get; }
        IExpression SetExpression(IExpression param);
    }
}
