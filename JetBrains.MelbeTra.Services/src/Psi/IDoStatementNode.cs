/*
 * Syntax node of a do statement, giving the do and while keywords, the parentheses and the
 * semicolon.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IDoStatementNode : IStatementNode, _IStatementNode, ITreeNode
	{
		ITokenNode DoKeyword { get; }
		ITokenNode LPar { get; }
		ITokenNode RPar { get; }
		ITokenNode Semicolon { get; }
		ITokenNode WhileKeyword { get; }
	}
}
