/*
 * Syntax node of a formal parameter list: parameter declarations and their comma tokens, with
 * parameters inserted before or after an existing one or removed.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IFormalParameterListNode : ITreeNode
	{
		ITokenNode[] Comma { get; }
		IParameterDeclarationNode[] ParameterDeclarations { get; }
		
		IParameterDeclarationNode AddParameterDeclarationBefore(IParameterDeclarationNode param, IParameterDeclarationNode anchor);
		IParameterDeclarationNode AddParameterDeclarationAfter(IParameterDeclarationNode param, IParameterDeclarationNode anchor);
		
		void RemoveParameterDeclaration(IParameterDeclarationNode param);
	}
}
