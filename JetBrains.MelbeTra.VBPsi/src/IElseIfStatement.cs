/*
 * Declares the semantic view of an ElseIf clause as a statement with a settable condition
 * expression.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IElseIfStatement : IStatement
    {
        IExpression Expression { get; }

        IExpression SetExpression(IExpression param);
    }
}
