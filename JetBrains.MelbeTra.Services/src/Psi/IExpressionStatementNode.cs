/*
 * Syntax node of an expression statement, exposing its trailing semicolon token.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IExpressionStatementNode : IStatementNode, _IStatementNode, ITreeNode
	{
		ITokenNode Semicolon    { get; }
	}
}
