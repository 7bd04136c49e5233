/*
 * Constructor declaration element with parameters, a body and a this or base initializer.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IConstructorDeclaration : IDeclarationWithParameters, IFunctionDeclaration, ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner
	{
		IConstructorInitializer Initializer { get; }
		
		/// <summary>
		/// Accepts the initializers that IElementFactory builds through
		/// CreateThisConstructorInitializer and CreateBaseConstructorInitializer.
		/// </summary>
		IConstructorInitializer SetInitializer(IConstructorInitializer param);
	}
}
