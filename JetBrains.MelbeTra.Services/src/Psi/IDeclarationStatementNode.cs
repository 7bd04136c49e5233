/*
 * Syntax node of a declaration statement: one replaceable multiple-declaration subtree and the
 * closing semicolon.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IDeclarationStatementNode : IStatementNode, _IStatementNode, ITreeNode
	{
		IMultipleDeclarationNode Declaration { get; }
		ITokenNode Semicolon      { get; }
		
		IMultipleDeclarationNode SetDeclaration(IMultipleDeclarationNode param);
	}
}
