/*
 * Declares the semantic view of an Erase statement. Its operand expressions are held in an array
 * that is edited by anchor-based insert and remove methods.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IEraseStatement : IStatement
    {
        IExpression[] Expressions { get; }

        IExpression AddExpressionBefore(IExpression param, IExpression anchor);
        IExpression AddExpressionAfter(IExpression param, IExpression anchor);
        void RemoveExpression(IExpression param);
    }
}
