/*
 * Edits an interface declaration's base-interface list and some of its members, namely its methods
 * and properties.
 */
namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// Interface declaration. Base interfaces are added relative to an anchor interface or removed.
	/// </summary>
	public interface IInterfaceDeclaration : CSharp.IClassLikeDeclaration, _IInterfaceDeclaration, IMemberOwnerDeclaration, _IMemberOwnerDeclaration, ITypeDeclaration, _ITypeDeclaration, ITypeMemberDeclaration, _ITypeMemberDeclaration, IModifiersOwnerDeclaration, _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration, _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement, IModifiersOwner
	{
	    void RemovePropertyDeclaration(IPropertyDeclaration param);
	    void RemoveMethodDeclaration(IMethodDeclaration param);
	    /// <summary>
	    /// Methods can be inserted only before an anchor method, since this interface has no After
	    /// form for them.
	    /// </summary>
	    IMethodDeclaration AddMethodDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor);
		/// <summary>
		/// These super-interface methods have the same signatures as those on IClassDeclaration.
		/// </summary>
		void AddSuperInterfaceBefore(IInterface @interface, IInterface anchor);
		void AddSuperInterfaceAfter(IInterface @interface, IInterface anchor);
		
		void RemoveSuperInterface(IInterface @interface);
	}
}
