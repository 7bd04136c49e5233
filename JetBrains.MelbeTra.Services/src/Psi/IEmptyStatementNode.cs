/*
 * Syntax node of an empty statement, exposing its semicolon token.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IEmptyStatementNode : IStatementNode, _IStatementNode, ITreeNode
	{
		ITokenNode Semicolon { get; }
	}	
}
