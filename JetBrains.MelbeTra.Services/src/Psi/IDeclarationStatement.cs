/*
 * Element view of a local declaration statement, keeping local constant and local variable
 * declarations in two separate lists, each with insert-before, insert-after and remove.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IDeclarationStatement : IStatement, _IStatement, IElement
	{
		ILocalConstantDeclaration[] ConstantDeclarations { get; }
		ILocalVariableDeclaration[] VariableDeclarations { get; }
		
		/// <summary>
		/// Anchors are typed to the same list as the inserted declaration, so through these methods
		/// a variable cannot be placed against a constant, nor a constant against a variable.
		/// </summary>
		ILocalConstantDeclaration AddConstantDeclarationBefore(ILocalConstantDeclaration param, ILocalConstantDeclaration anchor);
		ILocalVariableDeclaration AddVariableDeclarationBefore(ILocalVariableDeclaration param, ILocalVariableDeclaration anchor);
		ILocalConstantDeclaration AddConstantDeclarationAfter(ILocalConstantDeclaration param, ILocalConstantDeclaration anchor);
		ILocalVariableDeclaration AddVariableDeclarationAfter(ILocalVariableDeclaration param, ILocalVariableDeclaration anchor);
		
		void RemoveConstantDeclaration(ILocalConstantDeclaration param);
		void RemoveVariableDeclaration(ILocalVariableDeclaration param);
	}
}
