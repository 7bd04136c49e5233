/*
 * Syntax-tree form of a Structure declaration. It holds the Structure and End Structure tokens, a
 * type parameter list node, an array of Implements clause nodes and seven member groups as node
 * arrays. Implements clauses and member groups are edited by inserting before or after an anchor
 * in the same group, or by removing one. The type parameter list is swapped as one node through
 * its setter. Unlike IStructureDeclaration, this layer names its member arrays with a Node suffix
 * and has no per-parameter type parameter edits.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IStructureDeclarationNode : ITypeMemberDeclarationNode, ITypeMemberOwnerDeclarationNode, _ITypeMemberOwnerDeclarationNode, ITypeDeclarationNode, INamespaceMemberDeclarationNode, IVBDeclarationNode, _IVBDeclarationNode, IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        IConstructorDeclarationNode[] ConstructorDeclarationsNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode EndStructure { get; }
        IEventDeclarationNode[] EventDeclarationsNode { get; }
        /// <summary>
        /// FunctionDeclarationsNode and SubDeclarationsNode share the IMethodDeclarationNode type,
        /// so pick the list by property name, not by node type.
        /// </summary>
        IMethodDeclarationNode[] FunctionDeclarationsNode { get; }
        /// <summary>
        /// An array rather than one node, so a structure can carry several Implements clauses, each
        /// with its own add and remove calls.
        /// </summary>
        ITypeImplementsClauseNode[] ImplementsClauses { get; }
        IOperatorDeclarationNode[] OperatorDeclarationsNode { get; }
        IPropertyDeclarationNode[] PropertyDeclarationsNode { get; }
        JetBrains.MelbeTra.Psi.ITokenNode StructureKeyword { get; }
        IMethodDeclarationNode[] SubDeclarationsNode { get; }
        INamespaceMemberDeclarationNode[] TypeDeclarationsNode { get; }
        /// <summary>
        /// A single node: individual type parameters are added or removed through
        /// ITypeParameterListNode, not on the structure.
        /// </summary>
        ITypeParameterListNode TypeParameterList { get; }
        /// <summary>
        /// Replaces the whole type parameter list node in one call.
        /// </summary>
        ITypeParameterListNode SetTypeParameterList(ITypeParameterListNode param);
        IConstructorDeclarationNode AddConstructorDeclarationsNodeBefore(IConstructorDeclarationNode param, IConstructorDeclarationNode anchor);
        IEventDeclarationNode AddEventDeclarationsNodeBefore(IEventDeclarationNode param, IEventDeclarationNode anchor);
        IMethodDeclarationNode AddFunctionDeclarationsNodeBefore(IMethodDeclarationNode param, IMethodDeclarationNode anchor);
        /// <summary>
        /// The Implements methods use the singular name with no Node suffix, unlike the
        /// member-group methods around them. Search for both spellings when tracing callers.
        /// </summary>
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
        /// As with the add methods, removal needs the exact node from the matching array.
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
