using System;

namespace JetBrains.MelbeTra.Daemon
{
	/// <summary>
	/// Marks a class as a daemon stage.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class DaemonStageAttribute : Attribute
	{
	}
}
