/*
 * Presents a base ITreeBuilder's tree with the nodes its IFilter accepts hidden: accepted nodes
 * are recorded in myFilteredNodes, and each other node goes into a private PermanentTreeStructure
 * that this class exposes as its TreeStructure. Structure events from the base builder are turned
 * into add, remove or change events on that structure, placed by GetIndex to keep the base order.
 * Enabled shows or hides the recorded nodes by raising addition or removal events for them.
 * Selection is forwarded to the base builder.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.UI
{
	public class FilteringTransformation : ITreeStructureTransformation, ITreeBuilder
	{
		private IFilter myFilter;
		private ITreeBuilder myBuilder;
		private PermanentTreeStructure myTreeStructure;
		private bool myIsEnabled = true;
		/// <summary>
		/// Nodes the filter accepted; while filtering is enabled they are kept out of
		/// myTreeStructure.
		/// </summary>
		private ArrayList myFilteredNodes = new ArrayList();

		public FilteringTransformation( ITreeBuilder builder, IFilter filter )
		{
			myBuilder = builder;
			myFilter = filter;

			// create tree structure
			myTreeStructure = new PermanentTreeStructure();
			
			foreach ( object node in myBuilder.TreeStructure.GetRoots() )
				ProcessNodeWithSubnodes( node );

			// subscribe to treestructure change event
			myBuilder.TreeStructureChanged += new TreeStructureChangedEventHandler( OnTreeStructureChanged );
		}

		/// <summary>
		/// Pre-order walk of the base tree; children are visited whether or not their parent was
		/// accepted, and each kept node is placed at GetIndex's position among the siblings already
		/// added.
		/// </summary>
		private void ProcessNodeWithSubnodes( object node )
		{
			if ( myFilter.Accept( node ) )
			{
				myFilteredNodes.Add( node );
			}
			else
			{
				myTreeStructure.Add( myBuilder.TreeStructure.GetParent( node ), node, GetIndex(node) );
			}

			foreach( object child in myBuilder.TreeStructure.GetChildren( node ) )
				ProcessNodeWithSubnodes( child );
		}

		public bool Enabled
		{
			get
			{
				return myIsEnabled;
			}
			set
			{
				// myIsEnabled is written after the switch, which is why DisableFilter passes
				// disabling as true: otherwise AddNode would still see filtering as on and skip
				// the nodes.
				if ( myIsEnabled != value )
				{
					if ( value )
						EnableFilter();
					else
						DisableFilter();
				}

				myIsEnabled = value;
			}
		}

		public ITreeBuilder BaseBuilder
		{
			get
			{
				return myBuilder;
			}
		}

		#region Implementation of ITreeBuilder

		public TreeStructure TreeStructure
		{
			get
			{
				return myTreeStructure;
			}
		}

		public object SelectedNode
		{
			get
			{
				// Reads back null; selection is only pushed to the base builder.
				return null;
			}
			set
			{
				myBuilder.SelectedNode = value;
			}
		}

		public event TreeStructureChangedEventHandler TreeStructureChanged;
		public event EventHandler SelectionChanged;
		#endregion

		#region Private helpful members

		private void EnableFilter()
		{
			// The removal event is raised while the node is still in myTreeStructure, so a
			// listener asking this builder for the node's parent still gets it.
			foreach ( object node in myFilteredNodes )
			{
				// fire treenode delete event
				InvokeTreeStructureChanged( new TreeStructureChangedEventArgs( node, TreeStructureChange.NodeRemoved ) );
				// remove node without event firing
				myTreeStructure.Remove( myBuilder.TreeStructure.GetParent( node ), node );
			}
		}

		private void DisableFilter()
		{
			// Re-inserts the recorded nodes in list order, each at the position GetIndex computes
			// from the siblings present at that moment.
			foreach ( object node in myFilteredNodes )
				AddNode( node, true );
		}

		private void InvokeTreeStructureChanged( TreeStructureChangedEventArgs e )
		{
			if ( TreeStructureChanged != null )
				TreeStructureChanged( this, e );
		}

		private void InvokeSelectionChanged()
		{
			if ( SelectionChanged != null )
				SelectionChanged( this, EventArgs.Empty );
		}

		#endregion

		#region Treestructure event handling

		private void OnTreeStructureChanged( object sender, TreeStructureChangedEventArgs e )
		{
			switch ( e.Change )
			{
				case TreeStructureChange.NodeAdded:
					AddNode( e.Node );
					break;

				case TreeStructureChange.NodeChanged:
					// Unchanged filter status passes the event on. If filtering is on, a node no
					// longer accepted is added back through AddNode, and a newly accepted node is
					// removed with a removal event. If filtering is off, the node stays visible
					// either way, so the change is passed on.
					bool wasFiltered = myFilteredNodes.Contains( e.Node );
					if ( wasFiltered == myFilter.Accept( e.Node ) )
						InvokeTreeStructureChanged( e );
					else if ( wasFiltered )
					{
						myFilteredNodes.Remove( e.Node );
						if ( myIsEnabled )
							AddNode( e.Node );
						else
							InvokeTreeStructureChanged( e );
					}
					else
					{
						myFilteredNodes.Add( e.Node );
						if ( myIsEnabled )
						{
							myTreeStructure.Remove( myBuilder.TreeStructure.GetParent( e.Node ), e.Node );
							InvokeTreeStructureChanged( new TreeStructureChangedEventArgs( e.Node, TreeStructureChange.NodeRemoved ) );
						}
						else
							InvokeTreeStructureChanged( e );
					}
					break;

				case TreeStructureChange.NodeRemoved:
					RemoveNode( e.Node );
					break;
			}
		}

		private void AddNode( object node )
		{
			AddNode( node, false );
		}

		private void AddNode( object node, bool disabling )
		{
			if ( myFilter.Accept( node ) ) // filtering used
			{
				if ( !myFilteredNodes.Contains( node ) )
					myFilteredNodes.Add( node );

				// if filter is disabled
				if ( disabling || !myIsEnabled )
				{
					myTreeStructure.Add( myBuilder.TreeStructure.GetParent( node ), node, GetIndex(node) );
					InvokeTreeStructureChanged( new TreeStructureChangedEventArgs( node, TreeStructureChange.NodeAdded ) );
				}
			}
			else // filtering isn't used
			{
				myTreeStructure.Add( myBuilder.TreeStructure.GetParent( node ), node, GetIndex(node) );
				InvokeTreeStructureChanged( new TreeStructureChangedEventArgs( node, TreeStructureChange.NodeAdded ) );
			}
		}
		
		/// <summary>
		/// Sorts the siblings now in myTreeStructure, plus node, by their base index and returns
		/// node's position. Example: base children A, B and C at 0, 1 and 2, with only A and C
		/// present, give 0:A and 2:C; B is added at key 1, so the result is 1. Siblings with a
		/// negative base index are left out.
		/// </summary>
		private int GetIndex(object node)
		{
			object parent = myBuilder.TreeStructure.GetParent( node );
			int index = 0;

			SortedList siblings = new SortedList();
			
			IList children = parent == null ? myTreeStructure.GetRoots() : myTreeStructure.GetChildren( parent );
			foreach ( object sibling in children )
			{
				index = myBuilder.TreeStructure.GetNodeIndex( sibling );
				if ( index >= 0 )
					siblings.Add( index, sibling );
			}
			
			index = myBuilder.TreeStructure.GetNodeIndex( node );
			if ( !siblings.Contains( index ) )
				siblings.Add( index, node );

			return siblings.IndexOfValue( node );
		}


		private void RemoveNode( object node )
		{
			// An accepted node is in myTreeStructure only while filtering is off, so only then is
			// it removed and the removal announced.
			if ( myFilter.Accept( node ) )
			{
				myFilteredNodes.Remove( node );

				// if filter is disabled
				if ( !myIsEnabled )
				{
					myTreeStructure.Remove( myBuilder.TreeStructure.GetParent( node ), node );
					InvokeTreeStructureChanged( new TreeStructureChangedEventArgs( node, TreeStructureChange.NodeRemoved ) );
				}
			}
			else
			{
				myTreeStructure.Remove( myBuilder.TreeStructure.GetParent( node ), node );
				InvokeTreeStructureChanged( new TreeStructureChangedEventArgs( node, TreeStructureChange.NodeRemoved ) );
			}
		}
		#endregion
	}
}
