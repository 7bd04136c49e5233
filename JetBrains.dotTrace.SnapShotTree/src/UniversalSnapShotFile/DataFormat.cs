/*
 * Holds the two magic values that a snapshot file's first UInt32 is compared against to pick its
 * format.
 */
namespace JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile
{
	// About data file format - DataFormatSpec.txt

	internal class DataFormat
	{
		internal class FormatSignature
		{
			private FormatSignature(){}

			public const uint SIGNATURE = 1396916810;
		}

		internal class MemoryFormatSignature
		{
			private MemoryFormatSignature(){}

			public const uint SIGNATURE = 1397572170;
		}

		private DataFormat(){}
	}
}
