/*
 * Describes the syntax-tree form of a namespace declaration. It holds the Namespace and End
 * Namespace tokens, a qualification node that can be replaced, line terminator tokens and one
 * array of member nodes.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface INamespaceDeclarationNode : INamespaceMemberDeclarationNode
    {
        ITokenNode EndNamespace { get; }
        ITokenNode NamespaceKeyword { get; }
        IOwnerQualificationNode NamespaceQualification { get; }
        /// <summary>
        /// This array accepts any INamespaceMemberDeclarationNode, including another namespace
        /// node, because this interface extends that one.
        /// </summary>
        INamespaceMemberDeclarationNode[] NamespacesAndTypesNode { get; }
        ITokenNode[] lineTerminator { get; }

        IOwnerQualificationNode SetNamespaceQualification(IOwnerQualificationNode param);
        INamespaceMemberDeclarationNode AddNamespacesAndTypesNodeBefore(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor);
        INamespaceMemberDeclarationNode AddNamespacesAndTypesNodeAfter(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor);
        void RemoveNamespacesAndTypesNode(INamespaceMemberDeclarationNode param);
    }
}
