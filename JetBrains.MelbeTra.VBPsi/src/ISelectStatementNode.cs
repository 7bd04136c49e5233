/*
 * Syntax node for a Select statement. It holds the Select, Case and End Select tokens, terminator
 * tokens, the selector expression node and the Case statement nodes. The expression is replaced
 * whole through its setter, and the Case nodes are edited one at a time.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface ISelectStatementNode : IStatementNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        JetBrains.MelbeTra.Psi.ITokenNode CaseKeyword { get; }
        ICaseStatementNode[] CaseStatements { get; }
        JetBrains.MelbeTra.Psi.ITokenNode EndSelect { get; }
        IExpressionNode ExpressionNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode SelectKeyword { get; }
        JetBrains.MelbeTra.Psi.ITokenNode[] StatementTerminators { get; }
        JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator { get; }
        IExpressionNode SetExpressionNode(IExpressionNode param);
        /// <summary>
        /// Both insertion methods place the new Case node next to an existing Case node passed as
        /// the anchor, before it or after it according to the method's name.
        /// </summary>
        ICaseStatementNode AddCaseStatementBefore(ICaseStatementNode param, ICaseStatementNode anchor);
        ICaseStatementNode AddCaseStatementAfter(ICaseStatementNode param, ICaseStatementNode anchor);
        /// <summary>
        /// Removal takes the Case node itself, so callers need a reference to it from
        /// CaseStatements.
        /// </summary>
        void RemoveCaseStatement(ICaseStatementNode param);
    }
}
