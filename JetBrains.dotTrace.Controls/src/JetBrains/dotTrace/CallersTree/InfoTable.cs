/*
 * Sums per-node calls and time held in a meta node's Tag, which must be a Hashtable keyed by its
 * inner nodes.
 */
using System;
using System.Collections;

using JetBrains.dotTrace.SnapShotTree;

namespace JetBrains.dotTrace.CallersTree
{
	public class InfoTable
	{
		/// <summary>
		/// Groups the element's inner nodes by parent, keeping only parents found in the caller,
		/// and replaces caller.Tag with the sums. Two nodes under parent P with 2 calls, 0.1 and 3
		/// calls, 0.4 give P 5 calls, 0.5.
		/// </summary>
		static public void CalcInfoForElementCaller(SnapshotMetaNode elem, SnapshotMetaNode caller)
		{
			Hashtable result = new Hashtable();

			Hashtable _table = (Hashtable) elem.Tag;

			foreach (SnapShotNode node0 in elem.InnerNodes)
			{
				if (caller.BaseSnapShotNodeIn(node0.Parent))
				{
					if (!result.Contains(node0.Parent))
					{
						result.Add(node0.Parent, new Info());
					}
					Info dst = (Info) result[node0.Parent];
					Info src = (Info) _table[node0];
					
					dst.Calls += src.Calls;
					dst.Time  += src.Time;
				}
			}

			caller.Tag = result;
		}

		/// <summary>
		/// Adds up the info of every inner node into one fresh Info; an element with no inner nodes
		/// gives zero calls and zero time.
		/// </summary>
		public static Info GetElementInfo(SnapshotMetaNode elem)
		{
			Info result = new Info();
			Hashtable _table = (Hashtable) elem.Tag;
			Info info;
			foreach (SnapShotNode node in elem.InnerNodes)
			{
				info = (Info)_table[node];
				result.Calls += info.Calls;
				result.Time +=  info.Time;
			}

			return result;
		}

		public class Info
		{
			public double Time = 0;
			public int Calls = 0;
		}
	}
}
