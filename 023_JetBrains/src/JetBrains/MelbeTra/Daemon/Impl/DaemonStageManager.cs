using JetBrains.MelbeTra.Daemon.CSharp.Stages;

namespace JetBrains.MelbeTra.Daemon.Impl
{
	/// <summary>
	/// The daemon stages of a C# file, in the order the editor's highlighting runs them.
	/// </summary>
	public class DaemonStageManager
	{
		private static readonly DaemonStageManager ourInstance = new DaemonStageManager();

		private DaemonStageManager()
		{
		}

		public static DaemonStageManager Instance
		{
			get { return ourInstance; }
		}

		public IDaemonStage[] Stages
		{
			get
			{
				return new IDaemonStage[]
					{
						new FileStructureCollectorStage(),
						new SmartResolverStage(),
						new TypeMemberUsageCheckingStage(),
						new GlobalIdentifierHighlighterStage(),
						new TypeMemberIdentifierHighlighterStage(),
						new UnusedMembersStage(),
						new GlobalErrorStage(),
						new TypeMemberErrorStage(),
						new UnsafeContextCheckingStage(),
					};
			}
		}
	}
}
