/*
 * Holds two counters, files and usages, for the root of the results tree; both are plain settable
 * values with no logic of their own.
 */
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using NodeType=JetBrains.MelbeTra.IDE.Search.FindResults.NodeType;

namespace MelbeTra.FindResults.Views.Nodes
{
    /// <summary>
    /// Summary description for RootNode.
    /// </summary>
    public class RootNode
    {
        private int myFiles;

        private int myUsages;

        public int Files
        {
            get { return myFiles; }
            set { myFiles = value; }
        }

        public int Usages
        {
            get { return myUsages; }
            set { myUsages = value; }
        }

        public RootNode( )
        {
        }
    }
}
