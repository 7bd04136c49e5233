/*
 * Element view of a Try statement as two groups, Catch clauses and Finally clauses. Each group is
 * edited by inserting before or after an anchor of the same group, or by removing one. Finally is
 * typed as an array, so the interface itself sets no limit of one.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ITryStatement : IStatement, IVBElement, JetBrains.MelbeTra.Psi.IElement
    {
        ICatchStatement[] CatchStatements { get; }
        IFinallyStatement[] FinallyStatements { get; }
        ICatchStatement AddCatchStatementBefore(ICatchStatement param, ICatchStatement anchor);
        IFinallyStatement AddFinallyStatementBefore(IFinallyStatement param, IFinallyStatement anchor);
        ICatchStatement AddCatchStatementAfter(ICatchStatement param, ICatchStatement anchor);
        IFinallyStatement AddFinallyStatementAfter(IFinallyStatement param, IFinallyStatement anchor);
        void RemoveCatchStatement(ICatchStatement param);
        void RemoveFinallyStatement(IFinallyStatement param);
    }
}
