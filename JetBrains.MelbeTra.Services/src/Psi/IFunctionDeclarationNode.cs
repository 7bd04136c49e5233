/*
 * Declaration syntax node of a function, with a semicolon token.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IFunctionDeclarationNode : IDeclarationNode, _IDeclarationNode, ITreeNode
	{
		ITokenNode Semicolon { get; }
	}
}
