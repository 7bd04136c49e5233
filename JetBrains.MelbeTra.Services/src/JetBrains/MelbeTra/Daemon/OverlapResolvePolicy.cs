namespace JetBrains.MelbeTra.Daemon
{
	/// <summary>
	/// How a highlighting weighs against others on the same range; with LOW the others win.
	/// </summary>
	public enum OverlapResolvePolicy
	{
		LOW
	}
}
