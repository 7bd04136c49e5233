/*
 * Declares the semantic view of a class declaration, combining many declaration roles with edits
 * to its list of base types.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IClassDeclaration : CSharp.IClassLikeDeclaration, _IClassDeclaration, IMemberOwnerDeclaration, _IMemberOwnerDeclaration, ITypeDeclaration, _ITypeDeclaration, ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner
	{
		/// <summary>
		/// Takes a class element rather than a syntax node, so the base class is given as a
		/// declared element.
		/// </summary>
		void SetSuperClass(IClass @class);

		/// <summary>
		/// Super interfaces are placed against an existing interface anchor, in the same before,
		/// after and remove pattern.
		/// </summary>
		void AddSuperInterfaceBefore(IInterface @interface, IInterface anchor);
		void AddSuperInterfaceAfter(IInterface @interface, IInterface anchor);
		void RemoveSuperInterface	(IInterface @interface);
	}
}
