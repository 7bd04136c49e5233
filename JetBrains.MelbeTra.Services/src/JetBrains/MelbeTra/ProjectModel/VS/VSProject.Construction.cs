using System.Collections;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel.VS
{
	internal partial class VSProject
	{
		/// <summary>
		/// Mirrors the IDE project: builds the item tree, takes the library references (project
		/// references come later, from PopulateReferencedProjectsFromVS, once every project exists),
		/// listens to the IDE's reference events until Dispose, notes the current output, and joins
		/// the solution's projects. A subproject has the item holding it as parent; a top-level
		/// project has none.
		/// </summary>
		public VSProject(
			VSProjectManager prjManager,
			EnvDTE.Project vsProject,
			VSSolution solution,
			VSProjectItem parent)
			: base(parent, vsProject.FullName)
		{
			myProjectManager = prjManager;
			myVsProject = vsProject;
			mySolution = solution;
			myLocation = vsProject.FullName;
			myProject = this;
			myVSItemToOurItemMap = new BidirectionalMap();
			// The project maps to itself, so items are added to it and found under it by the IDE's project.
			myVSItemToOurItemMap.SetMapping(vsProject, this);
			myReferencedLibraries = new ArrayList();
			myReferencedProjects = new ArrayList();
			myOutputReferences = new ArrayList();
			myLanguageType = IsCSharpProject(vsProject) ? LanguageType.CSHARP : LanguageType.UNKNOWN;
			myDummyProject = new VSDummyProject(prjManager, this);
			myIsValid = true;

			BuildProjectTreeFromVs(vsProject.ProjectItems, this);
			if (NeedToLoadReferencedAssemblies(vsProject))
				PopulateReferencedLibrariesFromVS(true);

			VSLangProj.VSProject vsprj = vsProject.Object as VSLangProj.VSProject;
			if (vsprj != null)
			{
				myReferenceEvents = vsprj.Events.ReferencesEvents;
				myReferenceEvents.ReferenceAdded += new VSLangProj._dispReferencesEvents_ReferenceAddedEventHandler(OnVsReferenceAdded);
				myReferenceEvents.ReferenceRemoved += new VSLangProj._dispReferencesEvents_ReferenceRemovedEventHandler(OnVsReferenceRemoved);
				myReferenceEvents.ReferenceChanged += new VSLangProj._dispReferencesEvents_ReferenceChangedEventHandler(OnVsReferenceChanged);
			}

			myLastOutputPath = GetOutputFilePath(GetActiveConfiguration(GetConfigurationManager(vsProject)));
			if (myLastOutputPath != null)
				myOutputAssemblyTimestamp = GetLastWriteTime(myLastOutputPath);
			solution.AddProjectToSolution(this);
		}

		/// <summary>
		/// Stops listening to the IDE's reference events.
		/// </summary>
		public void Dispose()
		{
			if (myReferenceEvents == null)
				return;
			myReferenceEvents.ReferenceAdded -= new VSLangProj._dispReferencesEvents_ReferenceAddedEventHandler(OnVsReferenceAdded);
			myReferenceEvents.ReferenceRemoved -= new VSLangProj._dispReferencesEvents_ReferenceRemovedEventHandler(OnVsReferenceRemoved);
			myReferenceEvents.ReferenceChanged -= new VSLangProj._dispReferencesEvents_ReferenceChangedEventHandler(OnVsReferenceChanged);
			myReferenceEvents = null;
		}
	}
}
