/*
 * Holds the counters for one function: total time, own time, calls and recursive calls, plus the
 * snapshot nodes those counters came from. CalleeFunctionInfo holds these counters for a callee.
 * FunctionInfo adds a table that maps each callee signature to its info. The counter fields are
 * public and are accumulated by callers.
 */
using System.Collections;

namespace JetBrains.dotTrace.Controls.PlainView
{
	using SnapShotTree;

	public class InfoContainer
	{
		public float myTotalTime;
		public float myOwnTime;
		public long myCalls;
		public long myRecCalls;

		public readonly FunctionSignature mySignature;
		/// <summary>
		/// The reference is readonly, but callers still add nodes to the list.
		/// </summary>
		public readonly ArrayList SnapShotNodesCollection;

		public FunctionSignature FunctionSignature {
			get{
				return mySignature;
			}
		}

		public InfoContainer(FunctionSignature fs)
		{
			mySignature = fs;
			SnapShotNodesCollection = new ArrayList();
		}
	}

	public class CalleeFunctionInfo : InfoContainer
	{
		public CalleeFunctionInfo(FunctionSignature fs) : base(fs) 
		{
			myTotalTime = 0;
			myOwnTime = 0;
			myCalls = 0;
			myRecCalls = 0;
		}
	}

	public class FunctionInfo : InfoContainer
	{
    
		private Hashtable mySig2CalleeFunctionsInfo;
		public Hashtable Sig2CalleeFunctionInfo {
			get{
				return mySig2CalleeFunctionsInfo;
			}
		}

		/// <summary>
		/// The time values arrive as long and are stored in float fields.
		/// </summary>
		public FunctionInfo(FunctionSignature fs, long time, long ownTime, long calls, long rcalls) : base(fs) 
		{
			myTotalTime = time;
			myOwnTime = ownTime;
			myCalls = calls;
			myRecCalls = rcalls;
			mySig2CalleeFunctionsInfo = new Hashtable();
		}

		public FunctionInfo(FunctionSignature fs) : this(fs, 0, 0, 0, 0) 
		{
		}
	}
}
