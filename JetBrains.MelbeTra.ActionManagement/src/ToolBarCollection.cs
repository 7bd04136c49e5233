using System.Collections;

namespace JetBrains.MelbeTra.ActionManagement
{
	/// <summary>
	/// Represents collection of toolbars
	/// </summary>
	internal class ToolBarCollection : ArrayList
	{   
		/// <summary>
		/// Default Constructor
		/// </summary>
		public ToolBarCollection()
		{}

		/// <summary>
		/// Copy Constructor
		/// </summary>
		/// <param name="c">Collection to be copied</param>
		public ToolBarCollection( ToolBarCollection c )
		{
			// Copies only the references, so both collections share the same toolbar objects.
			for( int i = 0; i < c.Count; i++ )
			{
				Add( c[ i ] );
			}
		}

		/// <summary>
		/// Indexer
		/// </summary>
		/// <param name="i">element index</param>
		/// <returns>i-th value in collection</returns>
		public new ToolBarWithAction this[ int i ]
		{
			get
			{
				return base[ i ] as ToolBarWithAction;
			}
			set
			{
				base[ i ] = value;
			}
		}

		/// <summary> get Toolbar by ID</summary>
		public ToolBarWithAction this[ string id ]
		{
			get
			{
				// An unknown id gives index -1, which the base indexer rejects with
				// ArgumentOutOfRangeException instead of returning null.
				return this[ FindToolbar( id ) ];
			}
		}

		/// <summary>
		/// Find toolbar by id
		/// </summary>
		/// <param name="id">toolbar id</param>
		/// <returns>index of toolbar in collection (or -1)</returns>
		public int FindToolbar( string id )
		{
			for( int i = 0; i < Count; ++i )
			{
				ToolBarWithAction tba = this[ i ];
				// The id matches against Name, which the toolbar constructor sets from its action
				// group's id; the first match wins.
				if( tba.Name == id )
					return i;
			}
			return -1;
		}

		/// <summary>
		///  Adds toolbar to the toolbar collection
		/// </summary>
		/// <param name="toolbar">toolbar to be added</param>
		public void AddToolBar( ToolBarWithAction toolbar )
		{
			// Duplicates are ignored, so a toolbar appears at most once.
			if( !Contains( toolbar ) )
			{
				Add( toolbar );
			}
		}

		/// <summary>
		/// Remove toolbar from the toolbar collection
		/// </summary>
		/// <param name="toolbarId">id of the toolbar to be removed</param>
		public void RemoveToolBar( string toolbarId )
		{
			int index = FindToolbar( toolbarId );
			if( index != -1 )
			{
				RemoveAt( index );
			}
		}
		
		/// <summary>
		/// Removes toolbar from the toolbar collection
		/// </summary>
		/// <param name="toolbar">toolbar to be removed</param>
		public void RemoveToolBar( ToolBarWithAction toolbar )
		{
			// A null or absent toolbar is ignored.
			if( toolbar != null  && Contains( toolbar ) )
			{
				Remove( toolbar );
			}
		}
	}
}
