/*
 * Holds a directory's full path and its display form as a tree grouping node, with a
 * nested-occurrence count that is stored here but set from outside.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using NodeType=JetBrains.MelbeTra.IDE.Search.FindResults.NodeType;

namespace MelbeTra.FindResults.Views.Nodes
{
    /// <summary>
    /// Summary description for DirectoryNode.
    /// </summary>
    public class DirectoryNode : IGroupingNode
    {
        private string myPath;

        private string myPresentablePath;

        private int myNestedOccurences;

        public string Path
        {
            get { return myPath; }
        }

        public string PresentablePath
        {
            get { return myPresentablePath; }
        }

        public DirectoryNode( string path, string presentablePath )
        {
            this.myPath = path;
            this.myPresentablePath = presentablePath;
        }

        #region IGroupingNode Members

        /// <summary>
        /// Plain storage; nothing in this class updates the count.
        /// </summary>
        public int NestedOccurences
        {
            get 
            {
                return myNestedOccurences;
            }
            set
            {
                myNestedOccurences = value;
            }
        }

        /// <summary>
        /// Constant true marks every instance as a grouping level in the tree.
        /// </summary>
        public bool IsGrouping
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
