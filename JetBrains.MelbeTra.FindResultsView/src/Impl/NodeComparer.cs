/*
 * Orders the children of a grouping node for display. Result items come before all grouping nodes,
 * and grouping nodes of different kinds follow the fixed order directory, file, namespace, type,
 * type member. Two nodes of the same kind are compared by their own key: the directory, the file,
 * the qualified namespace name, the CLR type name, or the member's containing type and position.
 * The tree structure sorts each grouping node's children with this comparer before returning them.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;


namespace JetBrains.MelbeTra.FindResultsView.Impl
{
internal class NodeComparer: IComparer
{

    #region IComparer Members

    public int Compare(object x, object y)
    {
        bool isXDirectory = x is DirectoryNode;
        bool isXFile = x is FileNode;
        bool isXNamespace = x is NamespaceNode;
        bool isXType = x is TypeNode;
        bool isXTypeMember = x is TypeMemberNode;
        bool isXItem = x is ItemNode;

        bool isYDirectory = y is DirectoryNode;
        bool isYFile = y is FileNode;
        bool isYNamespace = y is NamespaceNode;
        bool isYType = y is TypeNode;
        bool isYTypeMember = y is TypeMemberNode;
        bool isYItem = y is ItemNode;

        Logger.Assert(isXDirectory || isXFile || isXNamespace || isXType || isXTypeMember || isXItem, "isXDirectory || isXFile || isXNamespace || isXType || isXTypeMember || isXItem");
		Logger.Assert(isYDirectory || isYFile || isYNamespace || isYType || isYTypeMember || isYItem, "isYDirectory || isYFile || isYNamespace || isYType || isYTypeMember || isYItem");

        // An item compared with any grouping node is settled here. Every later branch therefore
        // sees either two items or two grouping nodes.
        if (isXItem && !isYItem)
            return -1;
        if (isYItem && !isXItem)
            return 1;

        if (isXItem && isYItem)
        {
            ItemNode itemNodeX = ((ItemNode)x);
            ItemNode itemNodeY = ((ItemNode)y);
            string groupNameX = itemNodeX.Item.GroupName;
            string groupNameY = itemNodeY.Item.GroupName;
            // Items with the same group name use their own CompareTo; otherwise the group names
            // decide. This clusters items by group and orders them within each group.
            if (groupNameX == groupNameY)
                return itemNodeX.Item.CompareTo(itemNodeY.Item);
            return groupNameX.CompareTo(groupNameY);
        }

        if(isXDirectory && isYDirectory)
        {
            DirectoryNode directoryNodeX = x as DirectoryNode;
            DirectoryNode directoryNodeY = y as DirectoryNode;

            return directoryNodeX.Directory.CompareTo(directoryNodeY.Directory);
        }

        if (isXFile && isYFile)
        {
            FileNode fileNodeX = x as FileNode;
            FileNode fileNodeY = y as FileNode;

            return fileNodeX.File.CompareTo(fileNodeY.File);
        }
        

        if(isXNamespace && isYNamespace)
        {
            NamespaceNode namespaceNodeX = x as NamespaceNode;
            NamespaceNode namespaceNodeY = y as NamespaceNode;

            // A null namespace, which is shown as the root namespace, sorts before every named
            // namespace.
            if (namespaceNodeX.Namespace == null && namespaceNodeY.Namespace == null)
                return 0;
            if (namespaceNodeX.Namespace == null)
                return -1;
            if (namespaceNodeY.Namespace == null)
                return 1;

            return namespaceNodeX.Namespace.QualifiedName.CompareTo(namespaceNodeY.Namespace.QualifiedName);
        }

        if(isXType && isYType)
        {
            TypeNode DotNETVolNodeX = x as TypeNode;
            TypeNode DotNETVolNodeY = y as TypeNode;
            
            return DotNETVolNodeX.ClrName.CompareTo(DotNETVolNodeY.ClrName);

        }

        if(isXTypeMember && isYTypeMember)
        {
            TypeMemberNode DotNETElementNodeX = x as TypeMemberNode;
            TypeMemberNode DotNETElementNodeY = y as TypeMemberNode;

            ITypeMember elementX = DotNETElementNodeX.TypeMember;
            ITypeMember elementY = DotNETElementNodeY.TypeMember;

            // If either member is null or no longer valid, the two compare as equal.
            if (elementX != null && elementY != null && elementX.IsValid() && elementY.IsValid())
            {
                ITypeElement containingTypeX = elementX.GetContainingType();
                ITypeElement containingTypeY = elementY.GetContainingType();

                // Members of different containing types sort by the types' CLR names. Members of
                // the same type, or where either containing type is missing, go on to be compared
                // by declaration.
                if (containingTypeX != containingTypeY && containingTypeX != null && containingTypeY != null)
                {
                    return containingTypeX.CLRName.CompareTo(containingTypeY.CLRName);
                }
                IDeclaration[] dXs = elementX.GetDeclarations();
                IDeclaration[] dYs = elementY.GetDeclarations();
        
                // If either member has no declaration, short names decide. Otherwise the start
                // offsets of their first declarations decide, so members keep source order:
                // declarations starting at offsets 80 and 120 put the one at 80 first.
                if (dXs.Length == 0 || dYs.Length == 0)
                {
                    return elementX.ShortName.CompareTo(elementY.ShortName);
                }
                return dXs[0].ToTreeNode().GetTreeTextRange().StartOffset.CompareTo(dYs[0].ToTreeNode().GetTreeTextRange().StartOffset);
            }
            else
                return 0;
        }
        
        // From here on, the two nodes are grouping nodes of different kinds. Each branch returns
        // -1 when y comes later in the order directory, file, namespace, type, type member, and 1
        // when y comes earlier.
        if (isXDirectory)
            return -1;

        if(isXFile)
        {
            if (!isYDirectory)
                return -1;
            return 1;
        }

        if(isXNamespace)
        {
            if (!isYFile && !isYDirectory)
                return -1;
            return 1;
        }

        if(isXType)
        {
            if (!isYFile && !isYDirectory && !isYNamespace)
                return -1;
            return 1;
        }

        if(isXTypeMember)
        {
            if (!isYFile && !isYDirectory && !isYNamespace && !isYType)
                return -1;
            return 1;
        }

        // Reached only when x is none of the six node kinds tested above.
        Logger.Assert(false, "false");
        throw new InvalidOperationException();
    }

    #endregion
}
}
