/*
 * Syntax node of a new expression: the new keyword and the created type usage, which
 * SetCreatedType replaces.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface ICreationExpressionNode : IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode
	{
		IDeclaredTypeUsageNode CreatedType { get; }
		ITokenNode NewKeyword { get; }
		
		IDeclaredTypeUsageNode SetCreatedType(IDeclaredTypeUsageNode param);
	}	
}
