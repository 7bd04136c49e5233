/*
 * Syntax node of a for loop's iterator part: comma-separated expressions with insert-before,
 * insert-after and remove.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IForIteratorNode : ITreeNode
	{
		ITokenNode[] Comma { get; }
		IExpressionNode[] Expressions { get; }
		
		IExpressionNode AddExpressionBefore(IExpressionNode param, IExpressionNode anchor);
		IExpressionNode AddExpressionAfter(IExpressionNode param, IExpressionNode anchor);
		
		void RemoveExpression(IExpressionNode param);
	}
}
