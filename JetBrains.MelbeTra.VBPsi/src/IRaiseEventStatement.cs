/*
 * Describes a RaiseEvent statement holding a primary expression that can be read and replaced.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IRaiseEventStatement : IStatement
    {
        IPrimaryExpression Expression { get; }

        IPrimaryExpression SetExpression(IPrimaryExpression param);
    }
}
