/*
 * Declares the semantic view of an event declaration: its type as a reference name, plus its
 * accessor declarations, parameters and type parameters. The three collections are arrays edited
 * by anchor-based insert-before, insert-after and remove methods. The type is a single value
 * replaced through SetType.
 */
using System;

using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IEventDeclaration : ITypeMemberDeclaration, IVBDeclaration, _IVBDeclaration
	{
		IAccessorDeclaration[]       AccessorDeclarations       { get; }
		/// <summary>
		/// On the node interface the same type appears as TypeNode.
		/// </summary>
		IReferenceName               Type                       { get; }
		IParameterDeclaration[]      ParameterDeclarations      { get; }
		ITypeParameterDeclaration[]  TypeParameterDeclarations  { get; }

		IReferenceName SetType (IReferenceName param);

    	/// <summary>
    	/// Each Add method takes and returns its own declaration type, so accessors, parameters and
    	/// type parameters cannot be mixed across these methods.
    	/// </summary>
    	IAccessorDeclaration AddAccessorDeclarationBefore(IAccessorDeclaration param, IAccessorDeclaration anchor);
		IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor);
		ITypeParameterDeclaration AddTypeParameterDeclarationBefore(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor);
		IAccessorDeclaration AddAccessorDeclarationAfter(IAccessorDeclaration param, IAccessorDeclaration anchor);
		IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor);
		ITypeParameterDeclaration AddTypeParameterDeclarationAfter(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor);
		/// <summary>
		/// Each Remove method takes the declaration to drop, not a position.
		/// </summary>
		void RemoveAccessorDeclaration(IAccessorDeclaration param);
		void RemoveParameterDeclaration(IParameterDeclaration param);
		void RemoveTypeParameterDeclaration(ITypeParameterDeclaration param);
	}
}
