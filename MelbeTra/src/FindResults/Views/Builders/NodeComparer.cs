/*
 * Orders find-results nodes for sorting. Directory nodes compare by Path and file nodes by File.
 * Occurrence nodes use their own Compare. Smart element nodes compare by Type, then Text, then
 * fully qualified name. Across kinds, directories come before all other nodes and files come after
 * them.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi.Navigation;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.IDE.Search.FindResults;
using JetBrains.MelbeTra.UI;
using MelbeTra.FindResults.Views.Nodes;

namespace MelbeTra.FindResults.Views.Builders {
    public class NodeComparer: IComparer {
        public NodeComparer() {
        }

        public int Compare(object x, object y) {
            // Equal nodes return 0 before any type checks, and x must be non-null for this call.
            if (x.Equals(y))
                return 0;

            DirectoryNode dirNodeX = x as DirectoryNode;
            DirectoryNode dirNodeY = y as DirectoryNode;

            FileNode fileNodeX = x as FileNode;
            FileNode fileNodeY = y as FileNode;

            if (dirNodeX != null && dirNodeY != null) {
                return dirNodeX.Path.CompareTo(dirNodeY.Path);
            } else if (fileNodeX != null && fileNodeY != null) {
                return fileNodeX.File.CompareTo(fileNodeY.File);
            } else if (fileNodeX != null || dirNodeY != null) {
                return 1;
            } else if (fileNodeY != null || dirNodeX != null) {
                return -1;
            } else if (fileNodeX != null || dirNodeX != null) {
                if (fileNodeY == null && dirNodeY == null)
                    return 1;
            } else if (fileNodeY != null || dirNodeY != null) {
                if (fileNodeX == null && dirNodeX == null)
                    return -1;
            }

            IOccurenceNode occurenceNodeX = x as IOccurenceNode;
            IOccurenceNode occurenceNodeY = y as IOccurenceNode;

            if (occurenceNodeX != null && occurenceNodeY != null) {
                return occurenceNodeX.Compare(occurenceNodeY);
            } 

            SmartElementNode elementNodeX = x as SmartElementNode;
            SmartElementNode elementNodeY = y as SmartElementNode;

            if (elementNodeX != null && elementNodeY != null) {
                // The sign of the enum difference orders by Type. For example, 2 minus 5 gives -3,
                // so x comes first.
                if (elementNodeX.Type != elementNodeY.Type)
                    return (int) elementNodeX.Type - (int) elementNodeY.Type;

                // Nodes with the same Type and Text fall through to the declared elements' fully
                // qualified names.
                if (elementNodeX.Text != elementNodeY.Text)
                    return elementNodeX.Text.CompareTo(elementNodeY.Text);

                if (elementNodeX.Element.Equals(elementNodeY.Element))
                    return 0;
                else
                    return QualifiedNameNavigator.GetFullyQualifiedName(
                        elementNodeX.Element.DeclaredElement
                        ).CompareTo(
                            QualifiedNameNavigator.GetFullyQualifiedName(
                            elementNodeY.Element.DeclaredElement
                            ));
            }

            // For two nodes of different remaining kinds, an occurrence node sorts before the
            // other node.
            if (occurenceNodeX != null)
                return -1;
            else
                return 1;
        }
    }
}
