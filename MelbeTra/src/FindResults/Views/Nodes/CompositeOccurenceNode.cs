/*
 * Groups several textual occurrences into one result row that acts as a single occurrence. Each
 * added node is keyed by its document offset in a sorted list, so the entry at index 0 is the
 * earliest occurrence in the document. Navigation, line text, location and coordinates all come
 * from that entry. The node type is the bitwise union of the added nodes' types. A comparison with
 * another node asks every child and merges their answers.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using NodeType=JetBrains.MelbeTra.IDE.Search.FindResults.NodeType;

namespace MelbeTra.FindResults.Views.Nodes
{
    /// <summary>
    /// Summary description for CompositeOccurenceNode.
    /// </summary>
    internal class CompositeOccurenceNode : INavigable, JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode, IDisposable
    {
        /// <summary>
        /// Accumulated flags: starts at Default and gains each added occurrence's type; Remove
        /// leaves it unchanged.
        /// </summary>
        NodeType myNodeType;

        /// <summary>
        /// Keys are int document offsets and values are OccurenceNode instances; SortedList.Add
        /// throws ArgumentException when two occurrences map to the same offset.
        /// </summary>
        private SortedList myOccurences;

        public CompositeOccurenceNode(OccurenceNode node)
        {
            myOccurences = new SortedList();
            myNodeType = NodeType.Default;
            Add(node);
        }

        public NodeType NodeType
        {
            get
            {
                return myNodeType;
            }
        }

        public void Add( OccurenceNode occurence )
        {
            // Null nodes and nodes whose project item is no longer valid are skipped silently, so
            // the composite can be empty if the constructor's node is one of these.
            if( occurence != null && occurence.ProjectItem.IsValid)
            {
                IDocument document = Shell.Instance.DocumentManager.GetDocument(occurence.ProjectItem);
                // The key turns line/column coordinates into an absolute offset; e.g. occurrences
                // at offsets 250 and 90 are stored as 90, 250, so GetByIndex(0) yields the one at
                // 90.
                myOccurences.Add(document.GetOffsetByCoords(occurence.Coords), occurence);
                myNodeType |= occurence.Type;
            }
        }

        public void Remove(OccurenceNode occurence)
        {
            // Lookup by value is a linear scan; removing a node that was never added does nothing.
            int index = myOccurences.IndexOfValue(occurence);
            if( index >= 0 )
                myOccurences.RemoveAt(index);
        }

        public ICollection Occurences
        {
            get { return myOccurences.Values; }
        }

        #region INavigable Members

        public IProjectItem ProjectItem
        {
            get
            {
                // After the assertion, an empty list yields null instead of an exception.
                Logger.Assert( myOccurences.Count > 0 );
                if( myOccurences.Count == 0)
                    return null;
                
                OccurenceNode node = myOccurences.GetByIndex(0) as OccurenceNode;
                if( node != null)
                    return node.ProjectItem;
                
                return null;
            }
        }

        public TextRange NavigationRange
        {
            get
            {
                Logger.Assert( myOccurences.Count > 0 );
                if( myOccurences.Count == 0)
                    return TextRange.InvalidRange;
                
                OccurenceNode node = myOccurences.GetByIndex(0) as OccurenceNode;
                if( node != null)
                    return node.NavigationRange;
                
                return TextRange.InvalidRange;
            }
        }

        #endregion

        #region IOccurenceNode Members

        public string LineText
        {
            get
            {
                // These accessors have no empty check, unlike ProjectItem and NavigationRange;
                // GetByIndex(0) on an empty list throws ArgumentOutOfRangeException.
                return ((JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode) myOccurences.GetByIndex(0)).LineText;
            }
        }

        public string Location
        {
            get
            {
                return ((JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode) myOccurences.GetByIndex(0)).Location;
            }
        }

        public string PresentableLocation
        {
            get
            {
                return ((JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode) myOccurences.GetByIndex(0)).PresentableLocation;
            }
        }

        public NodeType Type
        {
            get
            {
                return myNodeType;
            }
        }

        public DocumentCoords Coords
        {
            get
            {
                return ((JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode) myOccurences.GetByIndex(0)).Coords;
            }
        }

        /// <summary>
        /// Result: 0 if any child compares equal or the children fall on both sides of node, -1 if
        /// no child compares greater, otherwise 1. E.g. child results -2 and -5 give -1, -2 and 3
        /// give 0, and an empty composite gives -1.
        /// </summary>
        public int Compare(JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode node)
        {
            bool isLess  = false;
            bool isGreat = false;

            foreach( JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode childNode in myOccurences.Values )
            {
                int compareResult = childNode.Compare( node );

                if( compareResult == 0 )
                    return 0;

                if( compareResult < 0 )
                    isLess = true;
                if( compareResult > 0 )
                    isGreat = true;
            }
            if( isGreat && isLess )
                return 0;
            if( ! isGreat )
                return -1;

            return 1;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
