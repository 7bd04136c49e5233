/*
 * Assigns each occurrence node a file parent, creating one FileNode per distinct location and
 * reusing it afterwards, so every occurrence with the same location lands in one group; other
 * objects get no parent.
 */
using System.Collections;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using NodeType=JetBrains.MelbeTra.IDE.Search.FindResults.NodeType;

using MelbeTra.FindResults.Views.Nodes;


namespace MelbeTra.FindResults.Views.Transformations
{
    /// <summary>
    /// Grouping provider for FileNode.
    /// </summary>
    public class FileGroupingProvider : JetBrains.MelbeTra.UI.IGroupingProvider
    {
        /// <summary>
        /// List of FileNode for duplicates removal.
        /// </summary>
        private Hashtable myFilesHash = new Hashtable();

        #region Public methods

        public object[] GetParents(object node)
        {
            JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode occurenceNode = node as JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode;
            if( occurenceNode != null )
            {
                // Keyed by Location; element nodes without a file all share the "<solution>"
                // fallback location and so a single group. The first node seen supplies the
                // presentable path.
                FileNode fileNode = (FileNode)myFilesHash[occurenceNode.Location];
                if( fileNode == null )
                {
                    fileNode = new FileNode( occurenceNode.Location, occurenceNode.PresentableLocation );
                    myFilesHash[ occurenceNode.Location] = fileNode;
                }
                return new object[]{ fileNode };
            }
            return null;
        }
        #endregion
    }
}
