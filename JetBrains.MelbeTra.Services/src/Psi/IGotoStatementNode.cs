/*
 * Syntax node of a goto statement, exposing its keyword and semicolon.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IGotoStatementNode : IStatementNode, _IStatementNode, ITreeNode
	{
		ITokenNode GotoKeyword { get; }
		ITokenNode Semicolon        { get; }
	}
}
