/*
 * Defines the syntax node for a class body between braces, giving read access to the two brace
 * tokens and to every member declaration grouped by kind, and edit access to each group. Each of
 * the ten kinds has its own getter, an insert-before and insert-after pair that positions a new
 * declaration against an existing one of the same kind, and a remove method. The add methods
 * return a node of that kind, and nothing here says whether it is the argument itself, so callers
 * should keep the returned value for further edits.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface IClassBodyNode : ITreeNode
    {
		/// <summary>
		/// Each getter returns only the declarations of its own kind; constants, events and fields
		/// are typed as multiple-declaration nodes, while the other seven kinds use single
		/// declaration nodes.
		/// </summary>
		IMultipleConstantDeclarationNode[] ConstantDeclarations { get; }
		IConstructorDeclarationNode[] Constructors { get; }
		IDestructorDeclarationNode[] Destructors { get; }
		IMultipleEventDeclarationNode[] EventDeclarations { get; }
		IMultipleFieldDeclarationNode[] FieldDeclarations { get; }
		IIndexerDeclarationNode[] Indexers { get; }
		/// <summary>
		/// The brace tokens have getters only; no method here replaces them.
		/// </summary>
		ITokenNode LBrace { get; }
		IMethodDeclarationNode[] Methods { get; }
		IOperatorDeclarationNode[] Operators { get; }
		IPropertyDeclarationNode[] Properties { get; }
		ITokenNode RBrace { get; }
		ITypeDeclarationNode[] TypeDeclarations { get; }
		
		/// <summary>
		/// The anchor has the same type as the inserted node, so a method can be placed only
		/// against another method, never directly against a field or property.
		/// </summary>
		IMultipleConstantDeclarationNode AddConstantDeclarationBefore(IMultipleConstantDeclarationNode param, IMultipleConstantDeclarationNode anchor);
		IConstructorDeclarationNode AddConstructorBefore(IConstructorDeclarationNode param, IConstructorDeclarationNode anchor);
		IDestructorDeclarationNode AddDestructorBefore(IDestructorDeclarationNode param, IDestructorDeclarationNode anchor);
		IMultipleEventDeclarationNode AddEventDeclarationBefore(IMultipleEventDeclarationNode param, IMultipleEventDeclarationNode anchor);
		IMultipleFieldDeclarationNode AddFieldDeclarationBefore(IMultipleFieldDeclarationNode param, IMultipleFieldDeclarationNode anchor);
		IIndexerDeclarationNode AddIndexerBefore(IIndexerDeclarationNode param, IIndexerDeclarationNode anchor);
		IMethodDeclarationNode AddMethodBefore(IMethodDeclarationNode param, IMethodDeclarationNode anchor);
		IOperatorDeclarationNode AddOperatorBefore(IOperatorDeclarationNode param, IOperatorDeclarationNode anchor);
		IPropertyDeclarationNode AddPropertieBefore(IPropertyDeclarationNode param, IPropertyDeclarationNode anchor);
		ITypeDeclarationNode AddTypeDeclarationBefore(ITypeDeclarationNode param, ITypeDeclarationNode anchor);

		/// <summary>
		/// The after variants mirror the before variants, taking the same node and anchor types and
		/// returning a node of the inserted kind.
		/// </summary>
		IMultipleConstantDeclarationNode AddConstantDeclarationAfter(IMultipleConstantDeclarationNode param, IMultipleConstantDeclarationNode anchor);
		IConstructorDeclarationNode AddConstructorAfter(IConstructorDeclarationNode param, IConstructorDeclarationNode anchor);
		IDestructorDeclarationNode AddDestructorAfter(IDestructorDeclarationNode param, IDestructorDeclarationNode anchor);
		IMultipleEventDeclarationNode AddEventDeclarationAfter(IMultipleEventDeclarationNode param, IMultipleEventDeclarationNode anchor);
		IMultipleFieldDeclarationNode AddFieldDeclarationAfter(IMultipleFieldDeclarationNode param, IMultipleFieldDeclarationNode anchor);
		IIndexerDeclarationNode AddIndexerAfter(IIndexerDeclarationNode param, IIndexerDeclarationNode anchor);
		IMethodDeclarationNode AddMethodAfter(IMethodDeclarationNode param, IMethodDeclarationNode anchor);
		IOperatorDeclarationNode AddOperatorAfter(IOperatorDeclarationNode param, IOperatorDeclarationNode anchor);
		IPropertyDeclarationNode AddPropertieAfter(IPropertyDeclarationNode param, IPropertyDeclarationNode anchor);
		ITypeDeclarationNode AddTypeDeclarationAfter(ITypeDeclarationNode param, ITypeDeclarationNode anchor);

		/// <summary>
		/// Removal returns nothing, so keep your own reference to a declaration before removing it
		/// if it is still needed.
		/// </summary>
		void RemoveConstantDeclaration(IMultipleConstantDeclarationNode param);
		void RemoveConstructor(IConstructorDeclarationNode param);
		void RemoveDestructor(IDestructorDeclarationNode param);
		void RemoveEventDeclaration(IMultipleEventDeclarationNode param);
		void RemoveFieldDeclaration(IMultipleFieldDeclarationNode param);
		void RemoveIndexer(IIndexerDeclarationNode param);
		void RemoveMethod(IMethodDeclarationNode param);
		void RemoveOperator(IOperatorDeclarationNode param);
		void RemovePropertie(IPropertyDeclarationNode param);
		void RemoveTypeDeclaration(ITypeDeclarationNode param);
	}
}
