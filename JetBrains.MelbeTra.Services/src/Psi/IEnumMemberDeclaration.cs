/*
 * Element view of one enum member declaration, with a link to the declaration written before it.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IEnumMemberDeclaration : _IEnumMemberDeclaration, ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner
	{
		IEnumMemberDeclaration PreviousDeclaration { get; }
	}
}
