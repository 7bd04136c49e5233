/*
 * Element view of an enum declaration, listing its member declarations with insert-before,
 * insert-after and remove.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IEnumDeclaration : IMemberOwnerDeclaration, _IMemberOwnerDeclaration, ITypeDeclaration, _ITypeDeclaration, ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner
	{
		IEnumMemberDeclaration[] EnumMemberDeclarations { get; }
		
		/// <summary>
		/// The anchor is itself an enum member declaration; IEnumBodyNode offers the same three
		/// operations on syntax nodes.
		/// </summary>
		IEnumMemberDeclaration AddEnumMemberDeclarationBefore(IEnumMemberDeclaration param, IEnumMemberDeclaration anchor);
		IEnumMemberDeclaration AddEnumMemberDeclarationAfter(IEnumMemberDeclaration param, IEnumMemberDeclaration anchor);
		
		void RemoveEnumMemberDeclaration(IEnumMemberDeclaration param);
	}
}
