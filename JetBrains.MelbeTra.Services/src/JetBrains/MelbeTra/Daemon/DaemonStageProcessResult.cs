using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Daemon
{
	/// <summary>
	/// What a stage process found, and the ranges it looked at again (stale highlightings inside them
	/// are dropped).
	/// </summary>
	public class DaemonStageProcessResult
	{
		public IHighlightInfo[] Highlightings;
		public TextRange[] RehighlightedRanges;
	}
}
