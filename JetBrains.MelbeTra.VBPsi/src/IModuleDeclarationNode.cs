/*
 * Describes the syntax-tree form of a module declaration: the Module keyword token, the End Module
 * token and seven typed arrays of member nodes. It mirrors IModuleDeclaration array for array.
 * Each property and method name carries DeclarationsNode, and each element is typed as the
 * matching node interface. Each array is edited through an Add…NodeBefore and Add…NodeAfter pair
 * and a Remove… method. The add methods take the new node and an anchor node of the same type, and
 * return the node typed for that array.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IModuleDeclarationNode : ITypeMemberOwnerDeclarationNode, INamespaceMemberDeclarationNode
    {
        IConstructorDeclarationNode[] ConstructorDeclarationsNode { get; }
        /// <summary>
        /// This interface declares no setter for either keyword token, so they can be read here but
        /// not replaced.
        /// </summary>
        ITokenNode EndModule { get; }
        IEventDeclarationNode[] EventDeclarationsNode { get; }
        /// <summary>
        /// Functions and subs both hold IMethodDeclarationNode elements in separate arrays, so the
        /// add or remove method you call picks the array, not the node type.
        /// </summary>
        IMethodDeclarationNode[] FunctionDeclarationsNode { get; }
        ITokenNode ModuleKeyword { get; }
        IOperatorDeclarationNode[] OperatorDeclarationsNode { get; }
        IPropertyDeclarationNode[] PropertyDeclarationsNode { get; }
        IMethodDeclarationNode[] SubDeclarationsNode { get; }
        INamespaceMemberDeclarationNode[] TypeDeclarationsNode { get; }

        IConstructorDeclarationNode AddConstructorDeclarationsNodeBefore(IConstructorDeclarationNode param, IConstructorDeclarationNode anchor);
        IEventDeclarationNode AddEventDeclarationsNodeBefore(IEventDeclarationNode param, IEventDeclarationNode anchor);
        IMethodDeclarationNode AddFunctionDeclarationsNodeBefore(IMethodDeclarationNode param, IMethodDeclarationNode anchor);
        IOperatorDeclarationNode AddOperatorDeclarationsNodeBefore(IOperatorDeclarationNode param, IOperatorDeclarationNode anchor);
        IPropertyDeclarationNode AddPropertyDeclarationsNodeBefore(IPropertyDeclarationNode param, IPropertyDeclarationNode anchor);
        IMethodDeclarationNode AddSubDeclarationsNodeBefore(IMethodDeclarationNode param, IMethodDeclarationNode anchor);
        /// <summary>
        /// Nested types use INamespaceMemberDeclarationNode, the interface this module node itself
        /// extends, so a module node is accepted in this array.
        /// </summary>
        INamespaceMemberDeclarationNode AddTypeDeclarationsNodeBefore(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor);
        IConstructorDeclarationNode AddConstructorDeclarationsNodeAfter(IConstructorDeclarationNode param, IConstructorDeclarationNode anchor);
        IEventDeclarationNode AddEventDeclarationsNodeAfter(IEventDeclarationNode param, IEventDeclarationNode anchor);
        IMethodDeclarationNode AddFunctionDeclarationsNodeAfter(IMethodDeclarationNode param, IMethodDeclarationNode anchor);
        IOperatorDeclarationNode AddOperatorDeclarationsNodeAfter(IOperatorDeclarationNode param, IOperatorDeclarationNode anchor);
        IPropertyDeclarationNode AddPropertyDeclarationsNodeAfter(IPropertyDeclarationNode param, IPropertyDeclarationNode anchor);
        IMethodDeclarationNode AddSubDeclarationsNodeAfter(IMethodDeclarationNode param, IMethodDeclarationNode anchor);
        INamespaceMemberDeclarationNode AddTypeDeclarationsNodeAfter(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor);

        void RemoveConstructorDeclarationsNode(IConstructorDeclarationNode param);
        void RemoveEventDeclarationsNode(IEventDeclarationNode param);
        void RemoveFunctionDeclarationsNode(IMethodDeclarationNode param);
        void RemoveOperatorDeclarationsNode(IOperatorDeclarationNode param);
        void RemovePropertyDeclarationsNode(IPropertyDeclarationNode param);
        void RemoveSubDeclarationsNode(IMethodDeclarationNode param);
        void RemoveTypeDeclarationsNode(INamespaceMemberDeclarationNode param);
    }
}
