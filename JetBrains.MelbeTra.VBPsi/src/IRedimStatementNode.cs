/*
 * Describes a ReDim statement node with ReDim and Preserve keyword tokens, comma tokens and an
 * array of clauses. The clauses are edited by inserting before or after an anchor clause, or by
 * removing one.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IRedimStatementNode : IStatementNode
    {
        ITokenNode[] Comma { get; }
        ITokenNode PreserveKeyword { get; }
        IRedimClauseNode[] RedimClauses { get; }
        ITokenNode RedimKeyword { get; }

        IRedimClauseNode AddRedimClauseBefore(IRedimClauseNode param, IRedimClauseNode anchor);
        IRedimClauseNode AddRedimClauseAfter(IRedimClauseNode param, IRedimClauseNode anchor);
        void RemoveRedimClause(IRedimClauseNode param);
    }
}
