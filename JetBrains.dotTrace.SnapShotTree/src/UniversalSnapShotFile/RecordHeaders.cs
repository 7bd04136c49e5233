/*
 * Defines the header in front of every record in a snapshot file, plus the type codes the loader
 * switches on to read or skip each record body.
 */
using System.IO;
using JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile;

namespace JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile
{
	internal class RecordHeader
	{
		// 6 bytes

		private readonly ushort myType;
		private readonly ushort myVersion;
		private readonly uint mySize;

		public ushort Type
		{
			get
			{
				return myType;
			}
		}
		public ushort Version
		{
			get
			{
				return myVersion;
			}
		}
		public uint Size
		{
			get
			{
				return mySize;
			}
		}

		public RecordHeader ( ushort type, ushort version, uint size )
		{
			myType = type;
			myVersion = version;
			mySize = size;
		}

		/// <summary>
		/// Consumes 8 bytes: a UInt16 type, a UInt16 version and a UInt32 body size; the body
		/// starts right after.
		/// </summary>
		public static RecordHeader FromStream ( BinaryReader hr )
		{
			return new RecordHeader ( hr.ReadUInt16(), hr.ReadUInt16(), hr.ReadUInt32() );
		}
	}

	internal class EndOfDataRecord
	{
		/// <summary>
		/// Marks the end of the record list.
		/// </summary>
		public const ushort RecordType = 0xFFFF;
	}

	internal class EnvironmentRecord
	{
		public const ushort RecordType = 0x0000;
	}

	internal class CPUEnvironmentRecord
	{
		public const ushort RecordType = 0x0100;
	}

	internal class CPUThreadRecord
	{
		public const ushort RecordType = 0x0101;
	}

	internal class SignatureCollectionRecord
	{
		public const ushort RecordType = 0x0102;
	}
}
