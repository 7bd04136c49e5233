/*
 * Syntax node of a labeled statement, exposing the colon after the label.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface ILabelStatementNode : IStatementNode, _IStatementNode, ITreeNode
	{
		ITokenNode Colon { get; }
	}
}
