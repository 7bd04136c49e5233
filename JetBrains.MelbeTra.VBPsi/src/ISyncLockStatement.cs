/*
 * Element view of a SyncLock statement, exposing its lock expression for reading and replacement.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ISyncLockStatement : IStatement, IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        IExpression Expression { get; }
        IExpression SetExpression(IExpression param);
    }
}
