namespace JetBrains.dotTrace.SnapShotTree
{
	/// <summary>
	/// Children must never be null; OwnTime and the tree walks go through Children.Length.
	/// </summary>
	public class SnapShotNode
	{
		public SnapShotNode Parent;
		public SnapShotNode[] Children;
		public ProfData Data;
		public int SubTreeSize;

		/// <summary>
		/// Time that is spent only inside this function.
		/// Time that was spent in called subfunctions will not be included.
		/// </summary>
		public float OwnTime
		{
			get
			{
				float result = Data.Time;
				for(int i = 0; i < Children.Length; ++i)
				{
					SnapShotNode child = Children[i];
					result -= child.Data.Time;
				}
				return result;
			}
		}
		/// <summary>
		/// Time that is spent inside this function and all called sub functions
		/// </summary>
		public float Time
		{
			get
			{
				return Data.Time;
			}
		}


		public SnapShotNode ( ProfData data )
		{
			Data = data;
		}

		internal void FixTimeToOwnTime ()
		{
			// Leaves Time equal to the sum of the children's times; for example 10 with children 3
			// and 4 gives 7.
			Data.Time -= OwnTime;
		}
	}

	/// <summary>
	/// ProfData is a struct, so copies are separate; FixTimeToOwnTime changes the node's own field.
	/// </summary>
	public struct ProfData // can be shared between different profiling nodes, so the struct size is crucial
	{
		public bool TimeIsValid;
		public float Time;
		public uint NumberOfCalls;
		public FunctionSignature Signature;
	}
}
