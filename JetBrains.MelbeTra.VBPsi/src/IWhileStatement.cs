/*
 * Element view of a While loop, adding a readable and replaceable condition expression to
 * ILoopStatement.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IWhileStatement : ILoopStatement, IStatement, IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        IExpression Expression { get; }
        IExpression SetExpression(IExpression param);
    }
}
