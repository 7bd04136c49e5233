/*
 * Holds a file's location and its display path as a tree grouping node; FileGroupingProvider
 * creates one per distinct location, and the nested-occurrence count is stored here but set from
 * outside.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using NodeType=JetBrains.MelbeTra.IDE.Search.FindResults.NodeType;

namespace MelbeTra.FindResults.Views.Nodes
{
    /// <summary>
    /// Summary description for FileNode.
    /// </summary>
    public class FileNode : IGroupingNode
    {
        private string myFile;

        private string myPresentablePath;

        private int myNestedOccurences;

        public string File
        {
            get { return myFile; }
        }

        public string PresentablePath
        {
            get { return myPresentablePath; }
        }

        public FileNode( string file, string presentablePath )
        {
            this.myFile = file;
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
        /// Constant true marks the node as a grouping level.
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
