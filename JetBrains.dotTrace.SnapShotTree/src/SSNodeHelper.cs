/*
 * Indexes a call tree by function signature and answers signature queries limited to subtrees. The
 * constructor walks the whole tree depth first once and fills a map from signature to node list.
 * The subtree queries then filter that list by walking each hit's parent chain up to a given set
 * of roots. GetThreadShortName builds a display label for a thread meta node.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;

namespace JetBrains.dotTrace.SnapShotTree
{
	public class SSNodeHelper
	{
		private SnapShotNode myRoot;
		private Hashtable mySig2NodesMap;

		public SnapShotNode Root
		{
			get
			{
				return myRoot;
			}
		}

		public ICollection GetNodesBySignature(FunctionSignature fs)
		{
			// For a signature absent from the tree this returns null, not an empty collection,
			// because Hashtable yields null for a missing key.
			return (ICollection)mySig2NodesMap[fs];
		}

		public SSNodeHelper ( SnapShotNode root, IProgressIndicator i )
		{
			myRoot = root;
			mySig2NodesMap = new Hashtable();
			VisitAllNodes ( i );
		}

		private object VisitAllNodes(IProgressIndicator indicator)
		{
			// The progress total is the node count plus 100, and the walk advances one unit per
			// node.
			indicator.Start(myRoot.SubTreeSize + 100);
			VisitNode ( mySig2NodesMap, myRoot, indicator );
			return null;
		}

		/// <summary>
		/// Preorder recursive walk whose recursion depth equals the tree depth; each signature's
		/// list holds its nodes in visit order.
		/// </summary>
		private void VisitNode ( Hashtable outTable, SnapShotNode node, IProgressIndicator indicator )
		{
			FunctionSignature fs = node.Data.Signature;
			if ( outTable.Contains ( fs ) )
				((ArrayList)outTable[fs]).Add ( node );
			else
			{
				ArrayList al = new ArrayList();
				al.Add ( node );
				outTable.Add ( fs, al );
			}

			indicator.Advance(1);
			for ( int i = 0; i < node.Children.Length; ++ i )
				VisitNode ( outTable, node.Children[i], indicator );
		}


		/// <summary>
		/// Keeps each node with signature fs that is one of the roots or lies beneath one, found by
		/// walking up its parent chain. An unknown signature gives an empty list.
		/// </summary>
		private ICollection GetNodesBySignatureInSubTree ( FunctionSignature fs, ICollection roots )
		{
			HashSet parents = new HashSet();
			foreach ( var o in roots )
				parents.Add( o );

			ICollection nodes = GetNodesBySignature ( fs );
			ArrayList outCol = new ArrayList();
			if ( nodes == null )
				return outCol;

			foreach ( SnapShotNode node in nodes )
			{
				for ( SnapShotNode p = node; p != null; p = p.Parent )
				{
					if ( parents.Contains ( p ) )
					{
						outCol.Add ( node );
						break;
					}
				}
			}

			return outCol;
		}

		/// <summary>
		/// Of the subtree hits, keeps only the outermost ones: a hit is dropped when another hit
		/// sits between it and the nearest root. The walk stops at a root without testing that
		/// root, so a hit that is itself a root does not hide the hits below it.
		/// </summary>
		private ICollection GetRootestNodesBySignatureInSubTree ( FunctionSignature fs, ICollection roots )
		{
			ICollection nodes = GetNodesBySignatureInSubTree ( fs, roots );
			HashSet nodesSet = new HashSet ( nodes );
			HashSet rootsSet = new HashSet ( roots );

			ArrayList outCol = new ArrayList();

			foreach ( SnapShotNode node in nodes )
			{
				SnapShotNode p = node.Parent;
				bool add = true;

				for (  ; p != null && !rootsSet.Contains(p); p = p.Parent )
					if ( nodesSet.Contains ( p ) )
					{
						add = false;
						break;
					}

				if ( add )
					outCol.Add ( node );
			}

			return outCol;

		}

		public ICollection GetRootestNodesBySignatureInSubTree(FunctionSignature fs, SnapshotMetaNode root)
		{
			return GetRootestNodesBySignatureInSubTree(fs, root.InnerNodes);
		}

		public ICollection GetRootestNodesBySignatureInSubTree(FunctionSignature fs, SnapShotNode root)
		{
			return GetRootestNodesBySignatureInSubTree(fs, new SnapShotNode[] { root });
		}

		public ICollection GetNodesBySignatureInSubTree(FunctionSignature fs, SnapshotMetaNode root)
		{
			return GetNodesBySignatureInSubTree(fs, root.InnerNodes);
		}

		public ICollection GetNodesBySignatureInSubTree(FunctionSignature fs, SnapShotNode root)
		{
			return GetNodesBySignatureInSubTree(fs, new SnapShotNode[]{root});
		}


		/// <summary>
		/// Returns null for a node that is not a thread. A thread with exactly one child element
		/// gets that child's class and function appended, e.g. "Worker (Job.Run)".
		/// </summary>
		public static string GetThreadShortName ( SnapshotMetaNode thread )
		{
			// get name
			if ( thread.ProfData.Signature.IsThread )
			{
				// get thread type
				SnapshotMetaNode[] childThread = thread.GetChildElements ();
				if ( childThread.Length == 1 )
				{
					FunctionSignature childSig = childThread[0].ProfData.Signature;
					return thread.ProfData.Signature.FunctionName + " (" + childSig.ClassName + "." + childSig.FunctionName + ")";
				}
				else
					return thread.ProfData.Signature.FunctionName;
			}
			else
				return null;
		}
	}
}
