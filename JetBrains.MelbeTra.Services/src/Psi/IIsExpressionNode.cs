/*
 * Syntax node of an is expression: the operator token and the tested type usage, which can be
 * replaced.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IIsExpressionNode : IExpressionNode, _IExpressionNode, ITreeNode
	{
		ITokenNode OperationSign { get; }
		ITypeUsageNode TypeOperand { get; }
		
		ITypeUsageNode SetTypeOperand(ITypeUsageNode param);
	}
}
