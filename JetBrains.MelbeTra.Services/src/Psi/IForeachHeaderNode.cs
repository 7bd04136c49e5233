/*
 * Header of a foreach loop: the iteration variable declaration, the in keyword and the collection
 * expression, the first and last replaceable.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IForeachHeaderNode : ITreeNode
	{
		IExpressionNode Collection { get; }
		ITokenNode InKeyword { get; }
		IForeachVariableDeclarationNode IteratorDeclaration { get; }
		
		IExpressionNode SetCollection(IExpressionNode param);
		IForeachVariableDeclarationNode SetIteratorDeclaration(IForeachVariableDeclarationNode param);
	}
}
