/*
 * Describes the tree-node form of a VB file: global attribute lists, one imports section,
 * namespace and type declaration nodes, and line terminator tokens.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface _IVBFileNode : IVBTreeNode, ITreeNode, IElement
    {
        IAttributeListNode[] GlobalAttributes { get; }
        IImportDirectivesSectionNode ImportsSection { get; }
        INamespaceMemberDeclarationNode[] NamespacesAndTypesNode { get; }
        ITokenNode[] lineTerminator { get; }
        /// <summary>
        /// The imports section is swapped as a whole through this setter, while attributes and
        /// declarations are edited one item at a time.
        /// </summary>
        IImportDirectivesSectionNode SetImportsSection(IImportDirectivesSectionNode param);
        /// <summary>
        /// Insertion takes an anchor of the same node kind, and line terminators have no add or
        /// remove.
        /// </summary>
        IAttributeListNode AddGlobalAttributeBefore(IAttributeListNode param, IAttributeListNode anchor);
        INamespaceMemberDeclarationNode AddNamespacesAndTypesNodeBefore(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor);
        IAttributeListNode AddGlobalAttributeAfter(IAttributeListNode param, IAttributeListNode anchor);
        INamespaceMemberDeclarationNode AddNamespacesAndTypesNodeAfter(INamespaceMemberDeclarationNode param, INamespaceMemberDeclarationNode anchor);
        void RemoveGlobalAttribute(IAttributeListNode param);
        void RemoveNamespacesAndTypesNode(INamespaceMemberDeclarationNode param);
	}
}
