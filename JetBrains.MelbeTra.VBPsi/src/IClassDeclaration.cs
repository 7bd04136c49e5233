/*
 * Declares the semantic view of a Visual Basic class declaration. It exposes typed arrays of the
 * class's constructors, events, functions, operators, properties, subs, nested types and type
 * parameters, and gives each array insert-before, insert-after and remove operations. Functions
 * and subs share the IMethodDeclaration element type but live in separate collections, so the
 * collection a caller uses decides which kind a method is. The interface also extends the type,
 * type-member, namespace-member, VB declaration and member-owner interfaces, so one object serves
 * all of those roles.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IClassDeclaration : 
		ITypeMemberDeclaration, ITypeDeclaration, INamespaceMemberDeclaration, 
		IVBDeclaration, _IVBDeclaration, 
		ITypeMemberOwnerDeclaration, _ITypeMemberOwnerDeclaration
	{
		IConstructorDeclaration[]       ConstructorDeclarations         { get; }
		IEventDeclaration[]             EventDeclarations               { get; }
		IMethodDeclaration[]            FunctionDeclarations            { get; }
		IOperatorDeclaration[]          OperatorDeclarations            { get; }
		IPropertyDeclaration[]          PropertyDeclarations            { get; }
		IMethodDeclaration[]            SubDeclarations                 { get; }
		/// <summary>
		/// Nested types are typed as namespace members rather than as a narrower type-declaration
		/// interface.
		/// </summary>
		INamespaceMemberDeclaration[]   TypeDeclarations                { get; }
		ITypeParameterDeclaration[]     TypeParameterDeclarations       { get; }

    	/// <summary>
    	/// Each Add method takes the declaration to insert and an anchor of the same type, and
    	/// returns a declaration of that type. The Before and After forms differ only in which side
    	/// of the anchor the new declaration goes.
    	/// </summary>
    	IConstructorDeclaration AddConstructorDeclarationBefore(IConstructorDeclaration param, IConstructorDeclaration anchor);
		IEventDeclaration AddEventDeclarationBefore(IEventDeclaration param, IEventDeclaration anchor);
		IMethodDeclaration AddFunctionDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor);
		IOperatorDeclaration AddOperatorDeclarationBefore(IOperatorDeclaration param, IOperatorDeclaration anchor);
		IPropertyDeclaration AddPropertyDeclarationBefore(IPropertyDeclaration param, IPropertyDeclaration anchor);
		IMethodDeclaration AddSubDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor);
		INamespaceMemberDeclaration AddTypeDeclarationBefore(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor);
		/// <summary>
		/// Type parameters can be added and removed one at a time here, while IClassDeclarationNode
		/// only replaces the whole type parameter list.
		/// </summary>
		ITypeParameterDeclaration AddTypeParameterDeclarationBefore(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor);
    	IConstructorDeclaration AddConstructorDeclarationAfter(IConstructorDeclaration param, IConstructorDeclaration anchor);
		IEventDeclaration AddEventDeclarationAfter(IEventDeclaration param, IEventDeclaration anchor);
		IMethodDeclaration AddFunctionDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor);
		IOperatorDeclaration AddOperatorDeclarationAfter(IOperatorDeclaration param, IOperatorDeclaration anchor);
		IPropertyDeclaration AddPropertyDeclarationAfter(IPropertyDeclaration param, IPropertyDeclaration anchor);
		IMethodDeclaration AddSubDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor);
		INamespaceMemberDeclaration AddTypeDeclarationAfter(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor);
		ITypeParameterDeclaration AddTypeParameterDeclarationAfter(ITypeParameterDeclaration param, ITypeParameterDeclaration anchor);
		/// <summary>
		/// Removal takes the declaration itself, not an index. Subs and functions each have their
		/// own remove method even though they share a type.
		/// </summary>
		void RemoveConstructorDeclaration(IConstructorDeclaration param);
		void RemoveEventDeclaration(IEventDeclaration param);
		void RemoveFunctionDeclaration(IMethodDeclaration param);
		void RemoveOperatorDeclaration(IOperatorDeclaration param);
		void RemovePropertyDeclaration(IPropertyDeclaration param);
		void RemoveSubDeclaration(IMethodDeclaration param);
		void RemoveTypeDeclaration(INamespaceMemberDeclaration param);
		void RemoveTypeParameterDeclaration(ITypeParameterDeclaration param);
	}
}
