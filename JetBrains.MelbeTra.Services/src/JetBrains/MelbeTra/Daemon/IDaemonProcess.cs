using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Daemon
{
	/// <summary>
	/// The highlighting pass over one file, as its stages see it. The engine's HighlightingController
	/// is the pass that implements it.
	/// </summary>
	public interface IDaemonProcess
	{
		IProjectFile ProjectFile { get; }

		bool FullRehighlightingRequired { get; }

		/// <summary>
		/// The stage of this pass with the given key, or null when the pass has none.
		/// </summary>
		object GetStage(Key key);

		bool InterruptFlag { get; }
	}
}
