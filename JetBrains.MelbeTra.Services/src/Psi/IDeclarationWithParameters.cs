/*
 * Element view of any declaration that has a parameter list, with modifiers and meta info through
 * its base interfaces.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IDeclarationWithParameters : IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner
	{
		IParameterDeclaration[] ParameterDeclarations { get; }
		
		/// <summary>
		/// Parameters are inserted against an existing parameter;
		/// IElementFactory.CreateParameterDeclaration builds one to pass in.
		/// </summary>
		IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor);
		IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor);
		void RemoveParameterDeclaration(IParameterDeclaration param);
	}
}
