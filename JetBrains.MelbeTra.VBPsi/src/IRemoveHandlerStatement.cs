/*
 * Describes a RemoveHandler statement holding an event expression and a handler expression. Each
 * can be read and replaced on its own.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IRemoveHandlerStatement : IStatement
    {
        IExpression EventExpression { get; }
        IExpression HandlerExpression { get; }

        IExpression SetEventExpression(IExpression param);
        IExpression SetHandlerExpression(IExpression param);
    }
}
