/*
 * Describes a namespace declaration whose nested namespaces and types share one ordered array
 * typed as INamespaceMemberDeclaration. The array is edited by inserting before or after an
 * anchor, or by removing a member.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface INamespaceDeclaration : INamespaceMemberDeclaration
    {
        INamespaceMemberDeclaration[] NamespacesAndTypes { get; }

        INamespaceMemberDeclaration AddNamespacesAndTypeBefore(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor);
        INamespaceMemberDeclaration AddNamespacesAndTypeAfter(INamespaceMemberDeclaration param, INamespaceMemberDeclaration anchor);
        void RemoveNamespacesAndType(INamespaceMemberDeclaration param);
    }
}
