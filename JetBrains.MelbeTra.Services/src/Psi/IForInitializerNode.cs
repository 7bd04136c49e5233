/*
 * Syntax node of a for loop's initializer, exposing both a local variable declaration and an
 * expression list, since C# allows either there.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IForInitializerNode : ITreeNode
	{
		ITokenNode[] Comma { get; }
		IMultipleLocalVariableDeclarationNode Declaration { get; }
		IExpressionNode[] Expressions { get; }
		
		IMultipleLocalVariableDeclarationNode SetDeclaration(IMultipleLocalVariableDeclarationNode param);
		
		/// <summary>
		/// Expressions are inserted against an existing expression, while the declaration is
		/// replaced whole through SetDeclaration.
		/// </summary>
		IExpressionNode AddExpressionBefore(IExpressionNode param, IExpressionNode anchor);
		IExpressionNode AddExpressionAfter(IExpressionNode param, IExpressionNode anchor);
		
		void RemoveExpression(IExpressionNode param);
	}
}
