/*
 * Syntax node for a Stop statement, exposing only its Stop keyword token, with nothing
 * replaceable.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IStopStatementNode : IStatementNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        JetBrains.MelbeTra.Psi.ITokenNode StopKeyword { get; }
    }
}
