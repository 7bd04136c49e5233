/*
 * Declares the syntax-tree view of a class declaration. It holds the Class keyword and End Class
 * tokens, a base clause, the implements clauses, the type parameter list and per-kind arrays of
 * member declaration nodes. Single-valued children are replaced through Set methods that take and
 * return the same node type. Repeated children are edited with anchor-based insert-before,
 * insert-after and remove methods. Member collections carry a Node suffix, which keeps their names
 * apart from the collections on IClassDeclaration; this interface does not inherit that one.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IClassDeclarationNode : 
		ITypeMemberDeclarationNode, ITypeDeclarationNode, INamespaceMemberDeclarationNode, 
		IVBDeclarationNode, _IVBDeclarationNode, 
		ITypeMemberOwnerDeclarationNode, _ITypeMemberOwnerDeclarationNode
	{
		/// <summary>
		/// Only one base clause is exposed, while implements clauses form an array.
		/// </summary>
		IClassBaseClauseNode            BaseClause                  { get; }
		/// <summary>
		/// The Class keyword and End Class token have getters only, and no Set, Add or Remove
		/// method here changes them.
		/// </summary>
		ITokenNode                      ClassKeyword                { get; }
		IConstructorDeclarationNode[]   ConstructorDeclarationsNode { get; }
		ITokenNode                      EndClass                    { get; }
		IEventDeclarationNode[]         EventDeclarationsNode       { get; }
		/// <summary>
		/// Functions and subs are both IMethodDeclarationNode but are kept in separate arrays with
		/// their own add and remove methods.
		/// </summary>
		IMethodDeclarationNode[]        FunctionDeclarationsNode    { get; }
		/// <summary>
		/// Implements clauses appear only on the node interface and have no counterpart on
		/// IClassDeclaration.
		/// </summary>
		ITypeImplementsClauseNode[]     ImplementsClauses           { get; }
		IOperatorDeclarationNode[]      OperatorDeclarationsNode    { get; }
		IPropertyDeclarationNode[]      PropertyDeclarationsNode    { get; }
		IMethodDeclarationNode[]        SubDeclarationsNode         { get; }
		INamespaceMemberDeclarationNode[] TypeDeclarationsNode      { get; }
		/// <summary>
		/// The type parameters form a single list node that is swapped as a whole through
		/// SetTypeParameterList. There is no per-parameter add or remove here.
		/// </summary>
		ITypeParameterListNode          TypeParameterList           { get; }

		IClassBaseClauseNode            SetBaseClause        (IClassBaseClauseNode param);
		ITypeParameterListNode          SetTypeParameterList (ITypeParameterListNode param);

		/// <summary>
		/// Insert methods are named after their collection with a Node suffix, except for
		/// implements clauses, which use the singular ImplementsClause.
		/// </summary>
		IConstructorDeclarationNode AddConstructorDeclarationsNodeBefore(IConstructorDeclarationNode param, IConstructorDeclarationNode anchor);
		IEventDeclarationNode AddEventDeclarationsNodeBefore(IEventDeclarationNode param, IEventDeclarationNode anchor);
		IMethodDeclarationNode AddFunctionDeclarationsNodeBefore(IMethodDeclarationNode param, IMethodDeclarationNode anchor);
		ITypeImplementsClauseNode AddImplementsClauseBefore(ITypeImplementsClauseNode param, ITypeImplementsClauseNode anchor);
		IOperatorDeclarationNode AddOperatorDeclarationsNodeBefore(IOperatorDeclarationNode param, IOperatorDeclarationNode anchor);
		IPropertyDeclarationNode AddPropertyDeclarationsNodeBefore(IPropertyDeclarationNode param, IPropertyDeclarationNode anchor);
		IMethodDeclarationNode AddSubDeclarationsNodeBefore(IMethodDeclarationNode param, IMethodDeclarationNode anchor);
		INamespaceMemberDeclarationNode AddTypeDeclarationsNodeBefore(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor);
		IConstructorDeclarationNode AddConstructorDeclarationsNodeAfter(IConstructorDeclarationNode param, IConstructorDeclarationNode anchor);
		IEventDeclarationNode AddEventDeclarationsNodeAfter(IEventDeclarationNode param, IEventDeclarationNode anchor);
		IMethodDeclarationNode AddFunctionDeclarationsNodeAfter(IMethodDeclarationNode param, IMethodDeclarationNode anchor);
		ITypeImplementsClauseNode AddImplementsClauseAfter(ITypeImplementsClauseNode param, ITypeImplementsClauseNode anchor);
		IOperatorDeclarationNode AddOperatorDeclarationsNodeAfter(IOperatorDeclarationNode param, IOperatorDeclarationNode anchor);
		IPropertyDeclarationNode AddPropertyDeclarationsNodeAfter(IPropertyDeclarationNode param, IPropertyDeclarationNode anchor);
		IMethodDeclarationNode AddSubDeclarationsNodeAfter(IMethodDeclarationNode param, IMethodDeclarationNode anchor);
		INamespaceMemberDeclarationNode AddTypeDeclarationsNodeAfter(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor);
		/// <summary>
		/// The remove methods cover the same collections as the insert methods. Type parameters are
		/// not among them.
		/// </summary>
		void RemoveConstructorDeclarationsNode(IConstructorDeclarationNode param);
		void RemoveEventDeclarationsNode(IEventDeclarationNode param);
		void RemoveFunctionDeclarationsNode(IMethodDeclarationNode param);
		void RemoveImplementsClause(ITypeImplementsClauseNode param);
		void RemoveOperatorDeclarationsNode(IOperatorDeclarationNode param);
		void RemovePropertyDeclarationsNode(IPropertyDeclarationNode param);
		void RemoveSubDeclarationsNode(IMethodDeclarationNode param);
		void RemoveTypeDeclarationsNode(INamespaceMemberDeclarationNode param);
	}
}
