/*
 * Holds the CPU speed, CLR overhead time and first thread id read from a snapshot record.
 * FromStream dispatches on the record version, reads only version 0 and returns null for any
 * other.
 */
using System.IO;

namespace JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile
{
	public class CPUEnvironmentData
	{
		private readonly uint myCPUSpeed;
		private readonly uint myCLROverheadTime;
		private readonly ulong myFirstThreadId;

		public uint CPUSpeed
		{
			get
			{
				return myCPUSpeed;
			}
		}

		public uint CLROverheadTime
		{
			get
			{
				return myCLROverheadTime;
			}
		}

		public ulong FirstThreadId
		{
			get
			{
				return myFirstThreadId;
			}
		}

		public CPUEnvironmentData ( uint cpuSpeed, uint clrOverheadTime, ulong firstThreadId )
		{
			myCPUSpeed = cpuSpeed;
			myCLROverheadTime = clrOverheadTime;
			myFirstThreadId = firstThreadId;
		}

		public static CPUEnvironmentData FromStream ( BinaryReader rd, uint version )
		{
			switch ( version )
			{
				case 0:
					return FromStreamVersion0 ( rd );
			}

			return null;
		}

		public static CPUEnvironmentData FromStreamVersion0 ( BinaryReader rd )
		{
			// The version 0 layout is 16 bytes: two UInt32 values then a UInt64, read in argument
			// order.
			return new CPUEnvironmentData ( rd.ReadUInt32(), rd.ReadUInt32(), rd.ReadUInt64() );
		}
	}
}
