/*
 * Declares the semantic view of an Enum type, which is at once a type, a type member, a namespace
 * member and a member owner. Its members are held in an array that is edited through anchor-based
 * insert-before, insert-after and remove methods.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IEnumDeclaration : 
		ITypeMemberDeclaration, ITypeDeclaration, INamespaceMemberDeclaration, 
		IVBDeclaration, _IVBDeclaration, 
		ITypeMemberOwnerDeclaration, _ITypeMemberOwnerDeclaration
	{
    	IEnumMemberDeclaration[] EnumMemberDeclarations { get; }

    	IEnumMemberDeclaration AddEnumMemberDeclarationBefore(IEnumMemberDeclaration param, IEnumMemberDeclaration anchor);
		IEnumMemberDeclaration AddEnumMemberDeclarationAfter(IEnumMemberDeclaration param, IEnumMemberDeclaration anchor);
		void RemoveEnumMemberDeclaration(IEnumMemberDeclaration param);
	}
}
