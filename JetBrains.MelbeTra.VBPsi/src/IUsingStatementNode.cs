/*
 * Syntax node for a Using statement. It holds the variable declaration node, the body block, the
 * end token and line terminators, with setters for the declaration and the block. Its opening
 * token is exposed under the name WithKeyword.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IUsingStatementNode : IStatementNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IBlockNode Block { get; }
        JetBrains.MelbeTra.Psi.ITokenNode EndUsing { get; }
        IUsingVariableDeclarationNode VariableDeclarationNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode WithKeyword { get; }
        JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator { get; }
        IBlockNode SetBlock(IBlockNode param);
        IUsingVariableDeclarationNode SetVariableDeclarationNode(IUsingVariableDeclarationNode param);
    }
}
