namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// Tree-level parts of the ternary. Question comes before ThenResult and Colon comes before
	/// ElseResult.
	/// </summary>
	public interface IConditionalTernaryExpressionNode : IExpressionNode, _IExpressionNode, ITreeNode
	{
		ITokenNode Colon    { get; }
		ITokenNode Question { get; }
		/// <summary>
		/// The three operands as nodes; null where the text lacks one.
		/// </summary>
		IExpressionNode ConditionOperandNode { get; }
		IExpressionNode ThenResultNode { get; }
		IExpressionNode ElseResultNode { get; }
	}
}
