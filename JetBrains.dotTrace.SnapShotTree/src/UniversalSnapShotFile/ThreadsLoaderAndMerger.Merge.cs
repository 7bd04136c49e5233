using System.Collections;

namespace JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile
{
	internal partial class ThreadsLoaderAndMerger
	{
		/// <summary>
		/// Reads the node at the place each reader stands as one node: calls and times add up, the
		/// time is valid only when it is valid in every record, and children with the same signature
		/// are merged the same way, whatever order the records give them in.
		/// </summary>
		private SnapShotNode LoadMergedNode ( ulong fid, ThreadReader[] readers )
		{
			SnapShotNode node = LoadAloneNode ( fid, readers[0] );
			for ( int i = 1; i < readers.Length; i ++ )
				MergeNode ( node, readers[i] );

			return node;
		}

		private void MergeNode ( SnapShotNode node, ThreadReader reader )
		{
			DataContainer nodeData = ReadData ( reader.Reader );
			node.Data.NumberOfCalls += nodeData.NumberOfCalls;
			node.Data.Time += nodeData.Time;
			node.Data.TimeIsValid &= nodeData.TimeIsValid;

			ArrayList children = new ArrayList ( node.Children );
			for ( uint i = 0; i < nodeData.NumberOfChildren; i ++ )
			{
				ulong childId = reader.ReadId ( myProgressIdicator );
				SnapShotNode child = FindChild ( node.Children, mySignatureCollectionData[childId] );
				if ( child != null )
				{
					int oldSize = child.SubTreeSize;
					MergeNode ( child, reader );
					node.SubTreeSize += child.SubTreeSize - oldSize;
				}
				else
				{
					child = LoadAloneNode ( childId, reader );
					child.Parent = node;
					node.SubTreeSize += child.SubTreeSize;
					children.Add ( child );
				}
			}

			if ( children.Count > node.Children.Length )
				node.Children = (SnapShotNode[])children.ToArray ( typeof(SnapShotNode) );
		}

		private static SnapShotNode FindChild ( SnapShotNode[] children, FunctionSignature signature )
		{
			foreach ( SnapShotNode child in children )
				if ( child.Data.Signature == signature )
					return child;

			return null;
		}
	}
}
