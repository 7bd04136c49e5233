/*
 * Keeps a mutable tree in two Hashtables, one from each parent to its ordered ArrayList of
 * children and one from each child to its parent. Top-level nodes are stored under the private
 * sentinel myRoot: a null parent maps to it on the way in, and GetParent maps it back to null.
 * GetChildren returns a read-only wrapper over the live list, so later edits show through it, and
 * unknown nodes get one shared empty list.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.UI
{
    /// <summary>
    /// Summary description for PermanentTreeStructure.
    /// </summary>
    public class PermanentTreeStructure : TreeStructure
    {
        private Hashtable myNodeChildren = new Hashtable();
        private Hashtable myNodeParents = new Hashtable();
        private object myRoot = new object();
        private readonly ArrayList myEmpty = ArrayList.ReadOnly(new ArrayList());

        public PermanentTreeStructure() 
        {
        }

        /// <summary>
        /// There is no duplicate check: a node added twice is listed twice, and its parent entry
        /// keeps the last parent given.
        /// </summary>
        public void Add( object parent, object node )
        {
            if ( parent == null )
                parent = myRoot;
            
            if ( myNodeChildren[ parent ] == null )
                myNodeChildren[ parent ] = new ArrayList();

            ((ArrayList) myNodeChildren[ parent ]).Add( node );
            myNodeParents[ node ] = parent;
        }
        
        /// <summary>
        /// ArrayList.Insert needs the index to be between 0 and the current child count.
        /// </summary>
        public void Add( object parent, object node, int index )
        {
            if ( parent == null )
                parent = myRoot;
            
            if ( myNodeChildren[ parent ] == null )
                myNodeChildren[ parent ] = new ArrayList();

            ((ArrayList) myNodeChildren[ parent ]).Insert( index, node );
            myNodeParents[ node ] = parent;
        }

        public void Remove( object parent, object node )
        {
            if (parent == null)
                parent = myRoot;

            // Drops the node's own child list while its children's parent entries stay; an emptied
            // parent list is removed as well.
            myNodeChildren.Remove(node);

            ArrayList children = myNodeChildren[parent] as ArrayList;
            if (children != null)
            {
                children.Remove(node);

                if (children.Count == 0)
                    myNodeChildren.Remove(parent);
            }

            myNodeParents.Remove(node);
        }

        public override IList GetChildren(object element)
        {
            object children = myNodeChildren[ element ];
            if ( children is ArrayList )
                return ArrayList.ReadOnly(((ArrayList) children));
            else
                return myEmpty;
        }

        public override IList GetRoots()
        {
            return GetChildren( myRoot );
        }

        /// <summary>
        /// Sorts every child list, roots included, with the same comparer.
        /// </summary>
        public void Sort( IComparer comparer )
        {
            foreach ( ArrayList children in myNodeChildren.Values )
                children.Sort( comparer );
        }

        public override object GetParent(object node) 
        {
            object parent = myNodeParents[ node ];
            if ( parent == myRoot )
                parent = null;

            return parent;
        }
    }
}
