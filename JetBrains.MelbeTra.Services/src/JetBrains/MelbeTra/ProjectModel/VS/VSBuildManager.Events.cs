/*
 * Hooks the build manager to the IDE's build events. The startup handler subscribes to each
 * project configuration's build begin and done. The shutdown handler removes both and clears
 * myBuildEvents, which stays null before startup and after shutdown.
 */
using EnvDTE;
using JetBrains.MelbeTra.Shell.VS;

namespace JetBrains.MelbeTra.ProjectModel.VS
{
	internal partial class VSBuildManager
	{
		/// <summary>
		/// Takes the IDE's build events and hands each project's begin and end to the handlers.
		/// </summary>
		private void Shell_StartupEvent()
		{
			myBuildEvents = VSConnectivity.ApplicationObject.Events.BuildEvents;
			myBuildEvents.OnBuildProjConfigBegin += new _dispBuildEvents_OnBuildProjConfigBeginEventHandler(BuildEvents_OnBuildProjConfigBegin);
			myBuildEvents.OnBuildProjConfigDone += new _dispBuildEvents_OnBuildProjConfigDoneEventHandler(BuildEvents_OnBuildProjConfigDone);
		}

		private void Shell_ShutdownEvent()
		{
			// A shutdown with no startup before it finds no events and does nothing.
			if (myBuildEvents == null)
				return;
			myBuildEvents.OnBuildProjConfigBegin -= new _dispBuildEvents_OnBuildProjConfigBeginEventHandler(BuildEvents_OnBuildProjConfigBegin);
			myBuildEvents.OnBuildProjConfigDone -= new _dispBuildEvents_OnBuildProjConfigDoneEventHandler(BuildEvents_OnBuildProjConfigDone);
			myBuildEvents = null;
		}
	}
}
