/*
 * Syntax node of a continue statement, exposing its keyword and semicolon tokens.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IContinueStatementNode : IStatementNode, _IStatementNode, ITreeNode
	{
		ITokenNode ContinueKeyword { get; }
		ITokenNode Semicolon        { get; }
	}
}
