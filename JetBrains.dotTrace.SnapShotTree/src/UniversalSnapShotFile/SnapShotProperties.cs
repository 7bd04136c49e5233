/*
 * Bundles the environment and CPU environment data of one snapshot. Either may be null when its
 * record is absent or has an unknown version.
 */
namespace JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile
{
	public class SnapShotProperties
	{
		private readonly EnvironmentData myEnvironmentData;
		private readonly CPUEnvironmentData myCPUEnvironmentData;


		public EnvironmentData EnvironmentData
		{
			get
			{
				return myEnvironmentData;
			}
		}

		public CPUEnvironmentData CPUEnvironmentData
		{
			get
			{
				return myCPUEnvironmentData;
			}
		}

		public SnapShotProperties ( EnvironmentData environmentData, CPUEnvironmentData cpuEnvironmentData)
		{
			myEnvironmentData = environmentData;
			myCPUEnvironmentData = cpuEnvironmentData;
		}

	}
}
