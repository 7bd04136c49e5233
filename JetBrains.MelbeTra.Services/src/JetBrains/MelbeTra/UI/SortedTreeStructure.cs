/*
 * Tree like PermanentTreeStructure, but each parent's children are held in a SortedList keyed by
 * the node itself. Children therefore stay ordered by the comparer, and the caller cannot choose a
 * position. GetChildren returns a fresh ArrayList copy of the keys, not a live view, so later
 * edits do not show in lists already returned.
 */
using System;
using System.Collections;


namespace JetBrains.MelbeTra.UI
{
	/// <summary>
	/// Summary description for SortedTreeStructure.
	/// </summary>
	public class SortedTreeStructure : TreeStructure
	{
		public SortedTreeStructure( IComparer comparer )
		{
			myComparer = comparer;
		}


		private IComparer myComparer;
		private Hashtable myNodeChildren = new Hashtable();
		private Hashtable myNodeParents = new Hashtable();
		private object myRoot = new object();
		private readonly ArrayList myEmpty = ArrayList.ReadOnly(new ArrayList());
		private bool myIgnoreDuplicateElements = true;

		/// <summary>A value that indicates whether reject duplicate elements added to nodes</summary>
		public bool IgnoreDuplicateElements
		{
			get
			{
				return myIgnoreDuplicateElements;
			}
			set
			{
				myIgnoreDuplicateElements = value;
			}
		}
		
		public bool Add( object parent, object node )
		{
			if ( parent == null )
				parent = myRoot;
			
			if ( myNodeChildren[ parent ] == null )
				myNodeChildren[ parent ] = new SortedList( myComparer );
            
			// Duplicates are judged by the comparer returning zero, not by reference; with
			// IgnoreDuplicateElements off, SortedList.Add throws ArgumentException for such a node
			// instead of returning false.
			if ( myIgnoreDuplicateElements && ((SortedList) myNodeChildren[ parent ]).Contains( node ) )
				return false;
            
			((SortedList) myNodeChildren[ parent ]).Add( node, node );
			myNodeParents[ node ] = parent;
            
			return true;
		}

		public void Remove( object parent, object node )
		{
			if ( parent == null )
				parent = myRoot;

			// As in Add, a null parent stands for the top level, and the node's own child list is
			// dropped too.
			myNodeChildren.Remove( node );
			SortedList siblings = myNodeChildren[ parent ] as SortedList;
			if ( siblings != null )
			{
                siblings.Remove( node );
                if ( siblings.Count == 0 )
                    myNodeChildren.Remove( parent );
			}

			myNodeParents.Remove( node );
		}

		public override IList GetChildren( object element )
		{
			object children = myNodeChildren[ element ];
			if ( children is SortedList )
				return new ArrayList( (ICollection) ((SortedList) children).Keys );
			else
				return myEmpty;
		}

		public override IList GetRoots()
		{
			return GetChildren( myRoot );
		}

		public override object GetParent( object node ) 
		{
			object parent = myNodeParents[ node ];
			if ( parent == myRoot )
				parent = null;

			return parent;
		}
	}
}
