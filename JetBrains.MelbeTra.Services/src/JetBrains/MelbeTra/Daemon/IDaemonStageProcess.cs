namespace JetBrains.MelbeTra.Daemon
{
	/// <summary>
	/// One stage's work on one file pass.
	/// </summary>
	public interface IDaemonStageProcess
	{
		DaemonStageProcessResult Execute();
	}
}
