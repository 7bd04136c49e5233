/*
 * Element-level indexer view that gets its parameter editing from IDeclarationWithParameters and
 * adds a return-type setter.
 */
namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// Indexer declaration. SetReturnType takes an IType.
	/// </summary>
	public interface IIndexerDeclaration : _IIndexerDeclaration, IDeclarationWithParameters, ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner
	{
		/// <summary>
		/// Like IDelegateDeclaration.SetReturnType, this returns nothing.
		/// </summary>
		void SetReturnType(IType type);
	}
}
