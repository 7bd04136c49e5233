/*
 * Collects display nodes for find-result items. AddItem wraps an element result in an
 * ElementOccurenceNode, a textual result in an OccurenceNode and a library usage result in a
 * LibraryUsageNode. Other items are ignored. Nodes returns a snapshot array, and Dispose disposes
 * the collected nodes.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.IDE.Search.FindResults;

using MelbeTra.FindResults.Views.Nodes;

using JetBrains.MelbeTra.Psi.Search;

namespace MelbeTra.FindResults.Views.Builders {
    public class NodeFactory: IDisposable {
        ArrayList myNodes = new ArrayList();

        public object[] Nodes {
            get {
                // The array is a new copy, so callers cannot change the internal list through it.
                return (object[]) myNodes.ToArray(typeof(object));
            }
        }

        public NodeFactory() {
        }

        public void AddItem(object findResultItem) {
            object node = null;

            ElementFindResultItem myItem = findResultItem as ElementFindResultItem;
            if (myItem != null)
                node = new ElementOccurenceNode(myItem.DeclaredElement);

            TextualFindResultItem textItem = findResultItem as TextualFindResultItem;
            if (textItem != null) 
                node = new OccurenceNode(textItem);

            LibraryUsageFindResultItem libraryUsageItem = findResultItem as LibraryUsageFindResultItem;
            if (libraryUsageItem != null)
                node = new LibraryUsageNode(libraryUsageItem);

            // An item that matches none of the three types leaves node null and is dropped. If an
            // item matches more than one type, the last match wins.
            if (node != null)
                myNodes.Add(node);                
        }

        public void Clear() {
            myNodes.Clear();
        }

        #region IDisposable Members

        public void Dispose() {
            // The foreach casts each node to IDisposable, so a node that does not implement it
            // throws here.
            foreach(IDisposable node in myNodes)
                node.Dispose();
        }
        #endregion
    }
}
