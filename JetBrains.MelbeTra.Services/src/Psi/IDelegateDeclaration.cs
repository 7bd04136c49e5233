/*
 * Element view of a delegate declaration, a type declaration that also has parameters and whose
 * return type is set from a type value rather than a syntax node.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IDelegateDeclaration : _IDelegateDeclaration, IDeclarationWithParameters, ITypeDeclaration, _ITypeDeclaration, ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner
	{
		void SetReturnType(IType type);
	}
}
