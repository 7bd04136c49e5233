/*
 * Declares the semantic view of a delegate type, which is at once a type, a type member and a
 * namespace member. Its ordinary parameters and its type parameters are kept as two separate
 * arrays. Each array is edited through anchor-based insert-before, insert-after and remove
 * methods.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IDelegateDeclaration : ITypeDeclaration, ITypeMemberDeclaration, INamespaceMemberDeclaration, IVBDeclaration, _IVBDeclaration
	{
    	IParameterDeclaration[]     ParameterDeclarations       { get; }
		ITypeParameterDeclaration[] TypeParameterDeclarations   { get; }

    	/// <summary>
    	/// The parameter and type-parameter methods are not interchangeable, because each takes and
    	/// returns its own declaration type.
    	/// </summary>
    	IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor);
		ITypeParameterDeclaration AddTypeParameterDeclarationBefore(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor);
		IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor);
		ITypeParameterDeclaration AddTypeParameterDeclarationAfter(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor);
		void RemoveParameterDeclaration(IParameterDeclaration param);
		void RemoveTypeParameterDeclaration(ITypeParameterDeclaration param);
    }
}
