/*
 * Steps through a TreeStructure in depth-first pre-order, forward with MoveNext and backward with
 * MovePrev, holding only the current node. Siblings are found by fetching the parent's child list,
 * or the roots, and scanning it for the node by reference. Current is null until the first
 * MoveNext, and Reset returns to that state.
 */
using System.Collections;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.UI
{
	public class TreeStructureIterator : IBidirectionalIterator
	{
		public TreeStructureIterator( TreeStructure treeStructure )
		{
			myTreeStructure = treeStructure;
			Reset();
		}

		#region IEnumerator Members

        public object Current
        {
            get
            {
                return myCurrentNode;
            }
        }

        public void Reset()
        {
            myCurrentNode = null;
        }

        public bool MoveNext()
        {
            // From the reset state the first root comes first; an empty structure gives false.
            if (myCurrentNode == null)
            {
                IList roots = myTreeStructure.GetRoots();
                if (roots.Count > 0)
				{
					myCurrentNode = roots[0];
                    return true;	
				}
                else 
                    return false;
            }

            object currentNode = myCurrentNode;
                
            /// try to get first child ///
            IList children = myTreeStructure.GetChildren( currentNode );
            if ( children.Count > 0 )
            {
                myCurrentNode = children[0];
                return true;
            }

            /// try to get node with parent which isn't last child ///
            object node = currentNode;
            // With no children, climb ancestors until one has a next sibling. Example: roots R1
            // and R2, R1 with children A and B, and B with child C. From C, nothing follows C
            // under B or B under R1, so the result is R2.
            object nextNode = GetNextNode( currentNode );
            while ( nextNode == null && myTreeStructure.GetParent(node) != null )
            {
                node = myTreeStructure.GetParent( node );
                nextNode = GetNextNode( node );
            }

            if ( nextNode != null )
            {
                myCurrentNode = nextNode;
                return true;
            }
        
            // At the last node false is returned and Current stays on that node.
            return false;
        }

        public bool MovePrev()
        {
			// From the reset state there is no previous node; MovePrev does not wrap to the last
			// node.
			if (myCurrentNode == null)
				return false;

			object node = myCurrentNode;
            object prevNode = GetPrevNode(node);

            // The pre-order predecessor is the deepest last descendant of the previous sibling: in
            // the example above, MovePrev from R2 goes to R1, then B, and lands on C.
            if (prevNode != null)
            {
                node = prevNode;
                IList children = myTreeStructure.GetChildren(node);
                while (children.Count > 0)
                {
                    node = children[children.Count - 1];
                    children = myTreeStructure.GetChildren(node);
                }

                myCurrentNode = node;
                return true;
            }

            // A first child's predecessor is its parent; a first root has none, so false is
            // returned and Current is kept.
            if (myTreeStructure.GetParent(node) != null)
            {
                myCurrentNode = myTreeStructure.GetParent(node);
                return true;
            }

            return false;
        }

        ///<summary>returns next node of parent if exists else null</summary>
        private object GetNextNode( object node )
        {
            object parent = myTreeStructure.GetParent( node );
            IList nodes = null;
            if (parent == null)
                nodes = myTreeStructure.GetRoots();
            else
                nodes = myTreeStructure.GetChildren( parent );

            for ( int index = 0; index < nodes.Count; ++index )
            {
                if ( nodes[ index ] == node )
                {
                    if ( index < nodes.Count - 1 )
                        return nodes[ index + 1 ];
                    else
                        return null;
                }
            }

            // Null is also returned when node is not in its parent's list.
            return null;
        }

        ///<summary>returns prev node of parent if exists else null</summary>
        private object GetPrevNode( object node )
        {
            object parent = myTreeStructure.GetParent( node );
            IList nodes = null;
            if (parent == null)
                nodes = myTreeStructure.GetRoots();
            else
                nodes = myTreeStructure.GetChildren( parent );
            for ( int index = 0; index < nodes.Count; ++index )
            {
                if ( nodes[ index ] == node )
                {
                    if ( index > 0 )
                        return nodes[ index - 1 ];
                    else
                        return null;
                }
            }

            return null;
        }

		private TreeStructure myTreeStructure;
		private object myCurrentNode;
		#endregion
	}
}
