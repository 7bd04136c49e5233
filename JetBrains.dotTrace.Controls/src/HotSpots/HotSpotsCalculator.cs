/*
 * Finds the functions with the most accumulated time in a snapshot and builds one meta node for
 * each of the top N. Either constructor runs Calculate at once, so GetHotSpotsCollection is ready
 * as soon as construction returns. Calculate walks the tree through VisitSSN and merges time into
 * one TimeContainer per signature. It sorts the containers by descending time and keeps the first
 * N. For each kept node, it then stores a table of per-node calls and time in Tag, choosing the
 * time by the filter's verdict.
 */
using System;
using System.Collections;
using System.Threading;

using JetBrains.dotTrace.SnapShotTree;
using JetBrains.dotTrace.Utils;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.dotTrace.Controls.HotSpots
{
	/// <summary>
	/// Summary description for HotSpotsCalculator.
	/// </summary>
	public class HotSpotsCalculator
	{
		private ISnapshotNodeFilter myFilter;
		/// <summary>
		/// Maps each function signature to the TimeContainer that collects its time and nodes
		/// across the whole walk.
		/// </summary>
		private Hashtable mySignatures2Time;
		private SnapshotMetaNode myRoot;
		private FunctionSignature[] mySignatures;
		private TimeContainer[] myTimes;
		private int myHotSpotsNum;
		private ArrayList myHotSpotsCollection;

		public object Calculate(IProgressIndicator pi)
		{
			Utils.GreateProgressIndicator indicator = new GreateProgressIndicator(pi);
			
			// search counter - sum of subtree size

			int commonCounter = 0;
			// Progress budget for the walk. Subtree sizes 40 and 60 under two root nodes give 100
			// + 2 = 102 steps, and a zero sum counts as 1.
			foreach (SnapShotNode node0 in myRoot.InnerNodes)
			{
				commonCounter += node0.SubTreeSize;
			}
			if (commonCounter == 0) commonCounter = 1;
			commonCounter += myRoot.InnerNodes.Count;

			// Adds 30 percent more steps for the tagging phase; 102 gives 30 extra, so the total
			// is 132.
			int counter = (int) (commonCounter*0.3);
			indicator.Start(commonCounter + counter);
			// Pauses 300 ms before the walk starts.
			Thread.Sleep(300);

			
			// fill
			foreach (SnapShotNode node in myRoot.InnerNodes)
			{
				VisitSSN(node, indicator);
			}
			//sorted
			mySignatures = new FunctionSignature[mySignatures2Time.Count];
			myTimes = new TimeContainer[mySignatures2Time.Count];
			mySignatures2Time.Keys.CopyTo(mySignatures, 0);
			mySignatures2Time.Values.CopyTo(myTimes, 0);
			// Sorts the times and, in parallel, the signatures, largest time first, so index i of
			// each array stays paired.
			Array.Sort(myTimes, mySignatures, new TimeContainerComparer());

			//build
			myHotSpotsCollection = new ArrayList();
			// Keeps at most howmany entries; with 3 signatures and howmany 10, only 3 nodes are
			// built.
			int top = (myHotSpotsNum > mySignatures.Length)? mySignatures.Length : myHotSpotsNum;
			for (int i = 0; i < top; i++)
			{
				myHotSpotsCollection.Add(new SnapshotMetaNode(myTimes[i].SSNodes, myTimes[i].Time));
			}

			//calculate display tag
			double delta = counter/myHotSpotsNum;
			FilterProxy proxy = new FilterProxy(myFilter);
			foreach (SnapshotMetaNode node in myHotSpotsCollection)
			{
				// With no filter every node counts as Included, so only own time is used.
				FilterResult match = FilterResult.Included;
				if (myFilter != null) match = myFilter.Match(node);
				Hashtable table = new Hashtable();
				foreach (SnapShotNode node0 in node.InnerNodes)
				{
					CalleeInfoTableForCallerCalleePair.Info info = new CalleeInfoTableForCallerCalleePair.Info();
					info.Calls = node0.Data.NumberOfCalls; 
					// Excluded nodes take their full time, included nodes their own time, and any
					// other verdict asks the filter proxy for own time.
					if (match == FilterResult.Excluded) 
					{
						info.Time = node0.Time;
					}
					else if (match == FilterResult.Included)
					{
						info.Time = node0.OwnTime;
					}
					else
					{
						info.Time = proxy.GetSSNodeOwnTimeInSec(node0);
					}
					table.Add(node0, info);
				}

				indicator.Advance((double)delta);
				//perform calulation
				node.Tag = new CalleeInfoTableForCallerCalleePair(table);
			}
			
			// Always returns null; the result is read through GetHotSpotsCollection.
			return null;
		}

		public HotSpotsCalculator(SnapshotMetaNode root, ISnapshotNodeFilter filter, int howmany)
		{
			myHotSpotsNum = howmany;
			myFilter = filter;
			mySignatures2Time = new Hashtable();
			myRoot = root;
			ProfilerProgressWindow wnd = new ProfilerProgressWindow(true);
			// Runs Calculate inside a non-cancelable progress window.
			wnd.ExecuteTaskNonCancelable(new TaskWithProgress(Calculate), "Calculating Hot Spots...");
		}

		public HotSpotsCalculator(SnapshotMetaNode root, ISnapshotNodeFilter filter, int howmany, IProgressIndicator i)
		{
			myHotSpotsNum = howmany;
			myFilter = filter;
			mySignatures2Time = new Hashtable();
			myRoot = root;
			i.CurrentItemText = "Calculating HotSpots...";
			// Runs Calculate on the caller's indicator instead of opening a window.
			Calculate(i);
		}

		static public ICollection GetEmptyCollectionStub()
		{
			return new ArrayList();
		}

		public ICollection  GetHotSpotsCollection()
		{
			return myHotSpotsCollection;
		}

		/// <summary>
		/// A node the filter excludes takes its full time and ends the walk below it, stepping
		/// progress by the whole subtree. Any other node takes only its own time and the walk goes
		/// on into its children.
		/// </summary>
		private void VisitSSN(SnapShotNode node, IProgressIndicator indicator)
		{
			if (myFilter != null && myFilter.Match(node) == FilterResult.Excluded)
			{
				float time = node.Time;
				// Occurrences of one signature merge into a single container. If F appears twice
				// with times 0.2 and 0.5, the container holds 0.7 and both nodes.
				if (mySignatures2Time.Contains(node.Data.Signature))
				{
					TimeContainer timeContainer = (TimeContainer)mySignatures2Time[node.Data.Signature];
					timeContainer.Time += time;
					timeContainer.SSNodes.Add(node);
				}
				else
				{
					TimeContainer timeContainer = new TimeContainer(time);
					timeContainer.SSNodes.Add(node);
					mySignatures2Time.Add(node.Data.Signature, timeContainer);
				}
				indicator.Advance(node.SubTreeSize+1);
				return;
			}
			float ownTime = node.OwnTime;
			if (mySignatures2Time.Contains(node.Data.Signature))
			{
				TimeContainer timeContainer = (TimeContainer)mySignatures2Time[node.Data.Signature];
				timeContainer.Time += ownTime;
				timeContainer.SSNodes.Add(node);
			}
			else
			{
				TimeContainer timeContainer = new TimeContainer(ownTime);
				timeContainer.SSNodes.Add(node);
				mySignatures2Time.Add(node.Data.Signature, timeContainer);
			}

			indicator.Advance(1);
			foreach (SnapShotNode n in node.Children)
			{
				VisitSSN(n, indicator);
			}
		}

		/// <summary>
		/// Total time gathered for one signature, together with every snapshot node that
		/// contributed to it.
		/// </summary>
		public class TimeContainer
		{
			public float Time;
			public ArrayList SSNodes;
			public TimeContainer(float time)
			{
				Time = time;
				SSNodes = new ArrayList();
			}
        }

		private class TimeContainerComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return -((TimeContainer)x).Time.CompareTo(((TimeContainer)y).Time);
			}
		}
	}
}
