namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// The if and else keywords, and the parentheses around the condition.
	/// </summary>
	public interface IIfStatementNode : IStatementNode, _IStatementNode, ITreeNode
	{
		ITokenNode ElseKeyword { get; }
		ITokenNode IfKeyword { get; }
		ITokenNode LPar           { get; }
		ITokenNode RPar           { get; }
		/// <summary>
		/// The statement run when the condition holds, as a node.
		/// </summary>
		IStatementNode ThenNode { get; }
	}	
}
