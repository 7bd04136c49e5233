/*
 * Groups raw call-tree nodes that share a function signature into one logical node with summed
 * profile data. Child and parent meta nodes are built on demand. Children come from merging all
 * inner nodes' children per signature. Parents come from grouping the inner nodes' callers per
 * signature, and each result is tagged with a CalleeInfoTableForCallerCalleePair.
 * GetParentMetaNodes reads the current Tag as such a table, as parent meta nodes built here carry.
 */
using System;
using System.Collections;
using JetBrains.dotTrace.Utils;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;

namespace JetBrains.dotTrace.SnapShotTree
{
	public class SnapshotMetaNode
	{
		private string myName;
		private object myTag;
		private ProfData myProfData; // time, number of calls, signature
		private HashSet myInnerNodes;

		/// <summary>
		/// A negative value means not yet computed; GetElementOwnTimeInSec fills it on first use.
		/// </summary>
		private float myElementOwnTime;

		/// <summary>
		/// Holds the result of GetChildElements, which is rebuilt whenever the cached Target is
		/// null.
		/// </summary>
		private EquableWeakReference myChildElementsChache = null;

		
		public ICollection InnerNodes
		{
			get
			{
				return myInnerNodes;
			}
		}

		public string Name
		{
			get
			{
				return myName;
			}
			set
			{
				myName = value;
			}
		}
		public object Tag
		{
			get
			{
				return myTag;
			}
			set
			{
				myTag = value;
			}
		}

		public ProfData ProfData
		{
			get
			{
				return myProfData;
			}
		}

		/// <summary>
		/// Passes -1 so own time is computed on first request.
		/// </summary>
		public SnapshotMetaNode ( ICollection nodes ) : this ( nodes, -1)
		{
		}

		public SnapshotMetaNode ( ICollection nodes, float ownTime )
		{
			// The set drops duplicate nodes before profile data is summed.
			myInnerNodes = new HashSet( nodes );
			CalculateProfData();
			myElementOwnTime = ownTime;
		}

		/// <summary>
		/// The copy shares the same inner node set and Tag object but starts with an empty child
		/// cache.
		/// </summary>
		public SnapshotMetaNode(SnapshotMetaNode p)
		{
			myChildElementsChache = null;
			myElementOwnTime = p.myElementOwnTime;
			myInnerNodes = p.myInnerNodes;
			myName = p.myName;
			myProfData = p.myProfData;
			myTag = p.myTag;
		}

		public bool BaseSnapShotNodeIn ( SnapShotNode node )
		{
			return myInnerNodes.Contains ( node );
		}

		/// <summary>
		/// Sums time and calls over the inner nodes and ANDs their validity flags. The signature
		/// comes from whichever node is visited last, so the set is expected to share one
		/// signature. An empty set gives zero time and calls, a null signature and valid time.
		/// </summary>
		private void CalculateProfData()
		{
			myProfData = new ProfData();
			myProfData.TimeIsValid = true;

			foreach(SnapShotNode node in myInnerNodes)
			{
				myProfData.Signature = node.Data.Signature;
				myProfData.Time += node.Data.Time;
				myProfData.NumberOfCalls += node.Data.NumberOfCalls;
				myProfData.TimeIsValid &= node.Data.TimeIsValid;
			}
		}
		
		/// <summary>
		/// Own time is the sum of each inner node's own time. For example, nodes with times 10 and
		/// 6 whose children take 7 and 2 give 3 + 4 = 7.
		/// </summary>
		public float GetElementOwnTimeInSec()
		{
			if(myElementOwnTime < 0)
			{
				myElementOwnTime = 0;
				foreach(SnapShotNode n in myInnerNodes)
				{
					myElementOwnTime += n.OwnTime;
				}
			}
			return myElementOwnTime;
		}

		public bool CanHaveChildren()
		{
			foreach ( SnapShotNode node in myInnerNodes )
				if ( node.Children.Length > 0 )
					return true;

			return false;
		}

		/// <summary>
		/// True when some inner node's parent is not the top of the tree, that is, the parent
		/// itself has a parent.
		/// </summary>
		public bool CanHaveNonRootParent ()
		{
			foreach ( SnapShotNode node in myInnerNodes )
				if ( node.Parent != null && node.Parent.Parent != null )
					return true;

			return false;
		}

		/// <summary>
		/// Buckets nodes by signature and makes one meta node per bucket; the output order follows
		/// the map's key order.
		/// </summary>
		private static SnapshotMetaNode[] MergeNodesWithSameSignature ( ICollection nodes )
		{
			OneToManyMap combinator = new OneToManyMap ( nodes.Count );
			foreach ( SnapShotNode childNode in nodes )
				combinator.AddValue ( childNode.Data.Signature, childNode );

			SnapshotMetaNode[] childMetaNodes = new SnapshotMetaNode[combinator.Keys.Count];
			int pos = 0;

			foreach ( FunctionSignature signature in combinator.Keys )
				childMetaNodes[pos ++] = new SnapshotMetaNode ( combinator.GetValues(signature) );

			return childMetaNodes;
		}

		public SnapshotMetaNode[] GetChildElements ()
		{
			if ( myChildElementsChache != null )
			{
				SnapshotMetaNode[] result = (SnapshotMetaNode[])myChildElementsChache.Target;
				if ( result != null )
					return result;
			}

			// Collects every child of every inner node before merging them by signature.
			HashSet snapShotNodeChilds = new HashSet();

			foreach ( SnapShotNode node in myInnerNodes )
				foreach ( SnapShotNode childNode in node.Children )
					snapShotNodeChilds.Add ( childNode );

			SnapshotMetaNode[] nodeChilds = MergeNodesWithSameSignature ( snapShotNodeChilds );
			myChildElementsChache = new EquableWeakReference(nodeChilds);
			return nodeChilds;
		}

		public SnapshotMetaNode[] GetParentMetaNodes()
		{
			return GetParentMetaNodes(NullProgressIndicator.INSTANCE);
		}

		public SnapshotMetaNode[] GetParentMetaNodes(IProgressIndicator progress)
		{
			// Progress is split 20/75/5 across collecting callers, grouping them by signature and
			// building the result.
			progress.Start(100);

			Hashtable nodeToInfo = new Hashtable(myInnerNodes.Count);
			double step = 20.0 / myInnerNodes.Count;
			foreach(SnapShotNode node in myInnerNodes)
			{
				SnapShotNode parentNode = node.Parent;
				// Skips nodes with no parent and nodes whose parent is the top of the tree, the
				// same test CanHaveNonRootParent uses.
				if(parentNode != null && parentNode.Parent != null)
				{
					if(!nodeToInfo.Contains(parentNode))
					{
						CalleeInfoTableForCallerCalleePair.Info info = new CalleeInfoTableForCallerCalleePair.Info();
						nodeToInfo.Add(parentNode, info);
						// Throws unless Tag holds a CalleeInfoTableForCallerCalleePair with an
						// entry for this inner node.
						CalleeInfoTableForCallerCalleePair.Info nodeInfo = (CalleeInfoTableForCallerCalleePair.Info)((CalleeInfoTableForCallerCalleePair)myTag).myNodeToInfoMap[node];
						info.Calls += nodeInfo.Calls;
						info.Time += nodeInfo.Time;
					}
					progress.Advance(step);
				}
			}

			step = 75.0 / nodeToInfo.Keys.Count;

			// Groups the callers by signature into a node list plus a per-caller Info table for
			// each group.
			Hashtable signatureToPair = new Hashtable(nodeToInfo.Count);
			foreach(SnapShotNode node in nodeToInfo.Keys)
			{
				object signature = node.Data.Signature;
				if(!signatureToPair.Contains(signature))
				{

					// Pair -> (ArrayList, Hashtable)

					Pair pair = new Pair(); // ( ArrayList nodes, HashTable (key - SnapShotNode, value - Info) )
					ArrayList nodes = new ArrayList();
					nodes.Add(node);
					Hashtable nodeToInfoForOnePair = new Hashtable(); // for one CallerCalleePair
					nodeToInfoForOnePair.Add(node, nodeToInfo[node]);
					pair.First = nodes;
					pair.Second = nodeToInfoForOnePair;
					signatureToPair.Add(signature, pair);
				}
				else
				{
					Pair pair = (Pair)signatureToPair[signature];
					((ArrayList)pair.First).Add(node);
					((Hashtable)pair.Second).Add(node, nodeToInfo[node]);
				}

				progress.Advance(step);
			}		

			SnapshotMetaNode[] result = new SnapshotMetaNode[signatureToPair.Keys.Count];
			int k = 0;
			step = 5.0 / signatureToPair.Keys.Count;
			foreach(object signature in signatureToPair.Keys)
			{
				Pair pair = (Pair)signatureToPair[signature];
				// Each result is tagged with its group's table, so its totals are the callee's
				// time and calls under those callers.
				result[k] = new SnapshotMetaNode((ArrayList)pair.First);
				result[k].myTag = new CalleeInfoTableForCallerCalleePair((Hashtable)pair.Second);
				k++;
				progress.Advance(step);
			}

			progress.Stop();
			return result;
		}
	}
}
