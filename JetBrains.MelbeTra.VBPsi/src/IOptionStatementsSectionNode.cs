/*
 * Describes a section node that groups Option statements with line terminator tokens. The
 * statements form an array edited by inserting before or after an anchor statement, or by removing
 * one.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IOptionStatementsSectionNode : IVBTreeNode
    {
        IOptionStatementNode[] OptionStatements { get; }
        ITokenNode[] lineTerminator { get; }

        IOptionStatementNode AddOptionStatementBefore(IOptionStatementNode param, IOptionStatementNode anchor);
        IOptionStatementNode AddOptionStatementAfter(IOptionStatementNode param, IOptionStatementNode anchor);
        void RemoveOptionStatement(IOptionStatementNode param);
    }
}
