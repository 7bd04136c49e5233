/*
 * Assigns each occurrence node a directory parent, reusing one DirectoryNode per directory path so
 * that all occurrences in the same directory share a group. Objects that are not occurrence nodes
 * get no parent.
 */
using System;
using System.Collections;
using System.IO;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using NodeType=JetBrains.MelbeTra.IDE.Search.FindResults.NodeType;

using MelbeTra.FindResults.Views.Nodes;


namespace MelbeTra.FindResults.Views.Transformations
{
    /// <summary>
    /// Grouping provider for DirectoryNode.
    /// </summary>
    public class DirectoryGroupingProvider : JetBrains.MelbeTra.UI.IGroupingProvider
    {
        /// <summary>
        /// List of DirectoryNode for duplicates removal.
        /// </summary>
        private Hashtable myDirectoriesHash = new Hashtable();

        #region Public methods

        public object[] GetParents(object node)
        {
            JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode occurenceNode = node as JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode;
            if( occurenceNode != null )
            {
                string path = "";
                string presentablePath = "";
                try
                {
                    // The full directory comes from the file location, while the display form cuts
                    // the presentable location at its last separator, e.g. "Proj\Sub\A.cs" becomes
                    // "Proj\Sub".
                    path = Path.GetDirectoryName(occurenceNode.Location);
                    string tmp = occurenceNode.PresentableLocation;
                    // With no separator, LastIndexOf returns -1 and Substring throws; the catch
                    // then sends the node to the fallback group with an empty presentable path.
                    presentablePath = tmp.Substring( 0, tmp.LastIndexOf( Path.DirectorySeparatorChar ) );
                }
                catch (Exception)
                {
                    path = ElementOccurenceNode.DEFAULT_FILE_NAME;
                }
                // Keyed by full path; the first node seen for a path supplies the group's
                // presentable path.
                DirectoryNode directoryNode = (DirectoryNode)myDirectoriesHash[path];
                if( directoryNode == null )
                {
                    directoryNode = new DirectoryNode( path, presentablePath );
                    myDirectoriesHash[ path ] = directoryNode;
                }
                return new object[]{ directoryNode };
            }
            return null;
        }

        #endregion
    }
}
