using System;
using System.Collections;

namespace JetBrains.MelbeTra.UI
{
	/// <summary>
	/// Summary description for TreeStructure.
	/// </summary>
	public abstract class TreeStructure
	{
        // returns list of root nodes
        public abstract IList GetRoots();

		// return children list
		public abstract IList GetChildren( object element );

		// returns parent if exists
		public virtual object GetParent( object node )
		{
            // default implementation
			return null;
		}

		// creates node's descriptor
		public virtual NodeDescriptor CreateDescriptor( object element, NodeDescriptor parentDescriptor )
		{
            // default implementation
			return null;
		}

        // returns index of node in tree structure at nodes level
        public virtual int GetNodeIndex( object node )
        {
            object parent = GetParent( node );
            if ( parent == null )
                return GetRoots().IndexOf( node );
            else
                return GetChildren( parent ).IndexOf( node );
        }
					
	}
}
