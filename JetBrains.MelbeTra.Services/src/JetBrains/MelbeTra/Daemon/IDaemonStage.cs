using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Daemon
{
	/// <summary>
	/// A highlighting stage of the newer daemon: it names the stages it runs after and makes one
	/// process per file pass (null when it has nothing to do for the file).
	/// </summary>
	public interface IDaemonStage
	{
		Key Key { get; }

		Key[] StagesBefore { get; }

		Key[] StagesAfter { get; }

		IDaemonStageProcess CreateProcess(IDaemonProcess process);

		bool CanProduceErrors { get; }
	}
}
