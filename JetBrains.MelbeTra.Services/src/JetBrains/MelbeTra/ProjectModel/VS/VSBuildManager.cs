/*
 * Starts and cancels Visual Studio builds through named IDE commands and relays per-project build
 * begin and done notifications to subscribers. Build and cancel requests swallow any failure, so
 * the caller gets no signal when a command cannot run. Each build callback from the IDE maps the
 * reported project file path to a project of the current solution, then raises ProjectBuildBegin
 * or ProjectBuildDone; exceptions there are logged rather than propagated. Init and Dispose
 * delegate to Shell_StartupEvent and Shell_ShutdownEvent.
 */
using System;
using System.Runtime.CompilerServices;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Util;
using Microsoft.VisualStudio.Shell.Interop;
using EnvDTE;
using System.IO;

namespace JetBrains.MelbeTra.ProjectModel.VS
{
	internal partial class VSBuildManager : BuildManager
	{
		EnvDTE.BuildEvents myBuildEvents;

		public VSBuildManager( IShell shell )
		{
		}

		public override void CancelCurrentBuild()
		{
			try
			{
				VSConnectivity.ApplicationObject.ExecuteCommand("Build.Cancel", "");
			}
			catch
			{
			}

		}

		ProjectBuildBeginEventHandler myProjectBuildBegin;
		public override event ProjectBuildBeginEventHandler ProjectBuildBegin
		{
			// Synchronized locks the instance, so two threads subscribing at once cannot lose a
			// handler in the read-modify-write of the delegate field.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { myProjectBuildBegin += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { myProjectBuildBegin -= value; }
		}


		ProjectBuildDoneEventHandler myProjectBuildDone;

		public override event ProjectBuildDoneEventHandler ProjectBuildDone
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { myProjectBuildDone += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { myProjectBuildDone -= value; }
		}

		void BuildEvents_OnBuildProjConfigBegin(string Project, string ProjectConfig, string Platform, string SolutionConfig)
		{
			try
			{
				IProjectManager mgr = Shell.Shell.Instance.ProjectManager;
				if (mgr.GetCurrentSolution() != null)
				{
					// Lookup is by bare name: "C:\src\Core\Core.csproj" becomes "Core"; if no
					// project of that name is found, no event is raised.
					IProject prj = mgr.GetCurrentSolution().GetProject(Path.GetFileNameWithoutExtension(Project));
					// Checking the delegate for null first avoids a NullReferenceException when
					// nobody has subscribed.
					if (prj != null && myProjectBuildBegin != null)
					{
						myProjectBuildBegin(prj);
					}
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}
		}

		void BuildEvents_OnBuildProjConfigDone(string Project, string ProjectConfig, string Platform, string SolutionConfig, bool Success)
		{
			try
			{
				IProjectManager mgr = Shell.Shell.Instance.ProjectManager;
				if (mgr.GetCurrentSolution() != null)
				{
					IProject prj = mgr.GetCurrentSolution().GetProject(Path.GetFileNameWithoutExtension(Project));
					if (prj != null && myProjectBuildDone != null)
					{
						myProjectBuildDone(prj, Success);
					}
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}
		}

		public override void BuildSolution(ISolution solution)
		{
			try
			{
				// Only the current solution can be built, because the IDE command always builds
				// whatever solution is open.
				Logger.Assert(ReferenceEquals(solution, Shell.Shell.Instance.ProjectManager.GetCurrentSolution()));
				VSConnectivity.ApplicationObject.ExecuteCommand("Build.BuildSolution", "");
			}
			catch
			{
			}
		}

		public override void OnShellStartup()
		{
		}

		public override void Init()
		{
			Shell_StartupEvent();
		}

		public override void Dispose()
		{
			Shell_ShutdownEvent();
		}
	}
}
