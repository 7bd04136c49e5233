/*
 * Wraps a Visual Studio automation (EnvDTE) project as this program's own project-item tree and
 * reference lists, and keeps a two-way map between VS objects (project items, sub-project items,
 * VSLangProj references) and their counterparts here. References are loaded in two passes:
 * assembly references first, then project references once the referenced projects are known to the
 * project manager. VS events for references, items and builds update the map and lists and raise
 * ReferenceAdded/ReferenceRemoved. Requests made through this API (add reference, create, rename
 * or remove items) are sent to the VS object, and the result is then looked up in the map. The
 * last build output path and timestamp are cached, and the project manager is notified when they
 * change.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using Microsoft.VisualStudio.TextManager.Interop;

namespace JetBrains.MelbeTra.ProjectModel.VS
{
	internal partial class VSProject : VSProjectDirectory, IProject
	{
		#region Constants (vsconstants)
		internal const uint VSITEMID_NIL       = 0xFFFFFFFF;
		internal const uint VSITEMID_ROOT      = 0xFFFFFFFE;
		internal const uint VSITEMID_SELECTION  = 0xFFFFFFFD;
		#endregion

		#region Constants (project kind)
		private const string PROJECT_KIND_ENTERPRISE_PROJECT = "{7D353B21-6E36-11D2-B35A-0000F81F0C06}";
		private const string PROJECT_KIND_JSHARP_PROJECT = "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}";
		private const string PROJECT_KIND_CPLUSPLUS_PROJECT = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";

		// 'SmartDevices' projects
		private const string PROJECT_KIND_VB_SMART_DEVICE = "{CB4CE8C6-1BDB-4DC7-A4D3-65A1999772F8}";
		/// <summary>
		/// IsCSharpProject compares this against Kind.ToUpper(), so the constant must stay
		/// upper-case for the match to work.
		/// </summary>
		private const string PROJECT_KIND_CSHARP_SMART_DEVICE = "{20D4826A-C6FA-45DB-90F4-C717570B9F32}";
		#endregion

		/// <summary>
		/// The automation project being wrapped; every VS-side read or change in this class goes
		/// through it.
		/// </summary>
		private EnvDTE.Project myVsProject;
		private VSProjectManager myProjectManager;
		/// <summary>
		/// Left side holds VS objects (EnvDTE.ProjectItem, VSLangProj.Reference), right side holds
		/// the items and references built here. The create paths set a mapping and the remove paths
		/// clear it, so lookups in either direction agree.
		/// </summary>
		private BidirectionalMap myVSItemToOurItemMap;
		private VSLangProj.ReferencesEvents myReferenceEvents;
		/// <summary>
		/// Name is derived from this path, not from the VS project's Name, so Rename does not
		/// change Name.
		/// </summary>
		private string myLocation;

		/// <summary>
		/// Holds project items that were excluded; OnVsProjectItemAdded and
		/// GetProjectItemByVsProjectItem consult it before building new items.
		/// </summary>
		private VSDummyProject myDummyProject;
		private bool myIsValid;

		/// <summary>
		/// Holds AssemblyReference objects, plus the optional mscorlib entry added without a map
		/// entry.
		/// </summary>
		private System.Collections.ArrayList myReferencedLibraries;
		/// <summary>
		/// Holds VSProject instances rather than reference objects; GetProjectReferences wraps them
		/// in new ProjectReference objects on each call.
		/// </summary>
		private System.Collections.ArrayList myReferencedProjects;
		private System.Collections.ArrayList myOutputReferences;
		private VSSolution mySolution;
		/// <summary>
		/// Last seen build output path and its write time; OnBuildCompleted compares both to decide
		/// whether to notify, and CurrentOutputAssembly is built from the path.
		/// </summary>
		private string myLastOutputPath;
		private System.DateTime myOutputAssemblyTimestamp;
		private LanguageType myLanguageType;

		/// <summary>
		/// Chains to the four-argument constructor with a null parent item.
		/// </summary>
		public VSProject(
			VSProjectManager prjManager,
			EnvDTE.Project vsProject,
			VSSolution solution)
			: this(prjManager, vsProject, solution, null)
		{
		}

		/// <summary>
		/// Any exception yields DateTime.MinValue, so the caller's timestamp comparison still runs
		/// instead of failing.
		/// </summary>
		private System.DateTime GetLastWriteTime(string path)
		{
			try
			{
				return System.IO.File.GetLastWriteTime(path);
			}
			catch
			{
				return System.DateTime.MinValue;
			}
		}
		
		/// <summary>
		/// Automation getters can throw for some project kinds; these wrappers turn a throw into
		/// null, and the next wrapper in the chain accepts null, so callers only need one null
		/// check at the end.
		/// </summary>
		private static EnvDTE.ConfigurationManager GetConfigurationManager(EnvDTE.Project project)
		{
			try
			{
				return project.ConfigurationManager;
			}
			catch
			{
				return null;
			}
		}

		private static EnvDTE.Properties GetConfigurationProperties(EnvDTE.Configuration configuration)
		{
			if (configuration == null)
				return null;
			try
			{
				return configuration.Properties;
			}
			catch
			{
				return null;
			}
		}

		private static EnvDTE.Configuration GetActiveConfiguration(EnvDTE.ConfigurationManager configurationManager)
		{
			if (configurationManager == null)
				return null;
			try
			{
				return configurationManager.ActiveConfiguration;
			}
			catch
			{
				return null;
			}
		}

		private static bool NeedToLoadReferencedAssemblies(EnvDTE.Project project)
		{
			return IsCSharpProject(project);
		}

		/// <summary>
		/// Resolves the configuration named by the build event and reads its built output path. The
		/// project manager is notified only when the path or write time differs from the cached
		/// pair. For example, a rebuild that rewrites App.dll gives a newer time and notifies,
		/// while a build that leaves the file untouched does not.
		/// </summary>
		public void OnBuildCompleted(string ProjectConfig, string Platform)
		{
			try
			{
				EnvDTE.ConfigurationManager cm = GetConfigurationManager(myVsProject);
				if (cm == null)
				{
					Debug.Assert(false, "Could not obtain ConfigurationManager from VSProject '{0}'.", myVsProject.Name);
					return;
				}
				EnvDTE.Configuration activeConfiguration = null;
				// Item throws when the configuration/platform pair is unknown; the throw is
				// swallowed, so null falls through to the assert branch.
				try
				{
					activeConfiguration = cm.Item(ProjectConfig, Platform);
				}
				catch
				{

				}
			
				if (activeConfiguration != null)
				{					
					string newPath = GetOutputFilePath(activeConfiguration);
					// A missing output file leaves the cached path and timestamp unchanged.
					if (newPath != null && System.IO.File.Exists(newPath))
					{
						System.DateTime dt = GetLastWriteTime(newPath);
						// The compare, the cache update and the notification all happen while the
						// write lock cookie is held.
						using (WriteLockCookie.Create())
						{
							if (myLastOutputPath != newPath || myOutputAssemblyTimestamp != dt)
							{
								myLastOutputPath = newPath;
								myOutputAssemblyTimestamp = dt;
								myProjectManager.NotifyProjectOutputChanged(this);
							}
						}
					}
				}
				else
				{
					Debug.Assert(false, "Failed to get ConfigurationManager for VSProject '{0}'", Name);
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}
		}

		public VSDummyProject DummyProject
		{
			get
			{
				return myDummyProject;
			}
		}		
		public EnvDTE.Project VsProject
		{
			get
			{
				return myVsProject;
			}
		}
		
		public override string Name
		{
			get
			{
				// Example: myLocation "C:\src\App\App.csproj" gives "App".
				return System.IO.Path.GetFileNameWithoutExtension(myLocation);
			}
		}
		
		public override string Location
		{
			get
			{
				return myLocation;
			}
		}
		
		#region IProjectItem Members		
		public override IProject GetProject()
		{
			return this;
		}

		/// <summary>
		/// Has no effect for a project.
		/// </summary>
		public override void Remove()
		{
		}

		public override ProjectItemType GetKind()
		{		
			return ProjectItemType.PROJECT;
		}
		#endregion

		#region VSProject Specific

		/// <summary>
		/// Returns null for any variable not marked as persisted, even if Globals holds a value for
		/// it; SetVariableValue marks every value it writes as persisted, so those values read back
		/// here.
		/// </summary>
		public string GetVariableValue(string varName)
		{
			if (!myVsProject.Globals.get_VariablePersists(varName))
				return null;

			return (string)myVsProject.Globals[varName];
		}

		public void SetVariableValue(string varName, string varValue)
		{
			myVsProject.Globals[varName] = varValue;
			myVsProject.Globals.set_VariablePersists(varName, true);
		}


		/// <summary>
		/// References whose Path is empty are skipped and get no map entry, so a later
		/// OnVsReferenceRemoved for them finds nothing and does nothing.
		/// </summary>
		private IAssemblyReference AddReferencedLibrary(VSLangProj.Reference vsReference)
		{
			if(vsReference.Path == string.Empty)
				return null;

			AssemblyReference assemblyReference = new AssemblyReference(this, vsReference.Path);

			myReferencedLibraries.Add(assemblyReference);
			myVSItemToOurItemMap.SetMapping(vsReference,assemblyReference);

			return assemblyReference;
		}

		private static bool IsCSharpProject(EnvDTE.Project vsProject)
		{
			// True when the upper-cased Kind equals the smart-device constant, or when the raw
			// Kind equals the second hard-coded GUID; the second comparison is case-sensitive.
			return vsProject.Kind.ToUpper() == PROJECT_KIND_CSHARP_SMART_DEVICE || vsProject.Kind == "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
		}

		/// <summary>
		/// Resolves the reference's source project to the matching VSProject through the project
		/// manager; returns null when that project is not known yet, and OnProjectAdd retries later
		/// when it appears. The map stores a new ProjectReference, so RemoveProjectReference's
		/// lookup with another new ProjectReference can only match if references to the same
		/// project compare equal.
		/// </summary>
		private IModuleReference AddReferencedProject(VSLangProj.Reference vsReference)
		{
			EnvDTE.Project sourceProject = vsReference.SourceProject;
			VSProject sourceOurProject = (VSProject)myProjectManager.GetProjectItemByVSProjectItemInternal(sourceProject);
			if (sourceOurProject == null)
				return null;

			ProjectReference projectReference = new ProjectReference(sourceOurProject);

			myReferencedProjects.Add(sourceOurProject);
			myVSItemToOurItemMap.SetMapping(vsReference, projectReference);

			return projectReference;
		}

		/// <summary>
		/// Reverse lookup in the map; returns null for references with no VS counterpart, such as
		/// the added mscorlib entry.
		/// </summary>
		internal VSLangProj.Reference GetVsReferenceByAssemblyReference(IAssemblyReference assemblyReference)
		{
			return (VSLangProj.Reference)myVSItemToOurItemMap.GetLeftByRight(assemblyReference);
		}

		/// <summary>
		/// Scans output groups for the one named "Built". With several files it returns the first
		/// whose name without extension equals the project name, case-insensitively: files
		/// Helper.dll and App.exe for project App give App.exe. With one file it returns that file
		/// whatever its name, and with none it returns null. Any automation exception also gives
		/// null.
		/// </summary>
		private string GetOutputFilePath(EnvDTE.Configuration configuration)
		{
			if (configuration == null)
				return null;

			try
			{
				foreach(EnvDTE.OutputGroup outputGroup in configuration.OutputGroups)
				{
					if(outputGroup.CanonicalName == "Built")
					{
						if (outputGroup.FileCount > 1 )
						{
							foreach (string fileUri in (object[])outputGroup.FileURLs)
							{
								// FileURLs holds URI strings; LocalPath turns a file URI into a
								// filesystem path.
								string localPath = new System.Uri(fileUri).LocalPath;
								if(System.IO.Path.GetFileNameWithoutExtension(localPath).ToUpper(CultureInfo.InvariantCulture) == myVsProject.Name.ToUpper(CultureInfo.InvariantCulture))
									return localPath;
							}
						}
						else if (outputGroup.FileCount == 1)
						{
							return new System.Uri((string)((object[])outputGroup.FileURLs)[0]).LocalPath;	
						}
						else
							return null;
					}
				}
			}
			catch
			{
			}
			return null;		
		}

		/// <summary>
		/// Errors from VS are ignored, so a rejected name leaves the project unchanged with no
		/// signal to the caller.
		/// </summary>
		public override void Rename(string newName)
		{
			try
			{
				myVsProject.Name = newName;
			}
			catch (System.Exception )
			{
			}
		}

		/// <summary>
		/// First loading pass: adds only non-project references. If Object throws
		/// NotImplementedException, nothing is loaded; other exceptions reach the caller.
		/// </summary>
		private void PopulateReferencedLibrariesFromVS(bool includingMSCORLIB)
		{			
			VSLangProj.VSProject vsprj = null;
			try
			{
				vsprj = myVsProject.Object as VSLangProj.VSProject;
			}
			catch (System.NotImplementedException)
			{
			}

			if(vsprj != null)
			{
				// Added only when requested and not already present by the list's equality check;
				// it gets no map entry, so removing it through RemoveAssemblyReference asks VS to
				// remove nothing.
				IAssemblyReference mscorlibReference = new AssemblyReference(this, AssemblyReference.MSCORLIB);						
				
				// Populate our list of references with vs references, ignoring project references
				// (Project references are added later, because they need additional interfaces)				
				foreach(VSLangProj.Reference vsReference in vsprj.References)
				{
					// A non-null SourceProject marks a project reference; those are left for
					// PopulateReferencedProjectsFromVS.
					if(GetReferencedProject(vsReference) == null)			// ignore Project references
						AddReferencedLibrary(vsReference);
				}

				if (includingMSCORLIB && !myReferencedLibraries.Contains(mscorlibReference))
					myReferencedLibraries.Add(mscorlibReference);
			}
		}

		/// <summary>
		/// Second loading pass, meant to run after the referenced projects are registered, so
		/// AddReferencedProject can resolve them; unresolved ones return null and are picked up by
		/// OnProjectAdd.
		/// </summary>
		public void PopulateReferencedProjectsFromVS()
		{
			// Populate our list of references with vs references, ignoring everything but Project references			
			VSLangProj.VSProject vsprj = null;
			try
			{
				vsprj = myVsProject.Object as VSLangProj.VSProject;
			}
			catch (System.NotImplementedException)
			{
			}

			if(vsprj != null)
			{
				foreach(VSLangProj.Reference vsReference in vsprj.References)
				{
					if(GetReferencedProject(vsReference) != null)		// ignore NON-Project references
						AddReferencedProject(vsReference);
				}							
			}
		}

		public IAssemblyReference[] GetAssemblyReferences()
		{
			// Returns a snapshot array; later changes to the list do not show in it.
			return (IAssemblyReference[])myReferencedLibraries.ToArray(typeof (IAssemblyReference));
		}

		public IProjectReference[] GetProjectReferences()
		{
			IProjectReference[] references = new IProjectReference[myReferencedProjects.Count];
			for (int i = 0; i < myReferencedProjects.Count; i++)
				references[i] = new ProjectReference((IProject) myReferencedProjects[i]);
			return references;
		}

		public System.Collections.ICollection GetModuleReferences()
		{
			return ProjectUtil.GetModuleReferences(this);
		}

		public IProjectItem FindProjectItemByLocation(FileSystemPath location)
		{
			return ProjectUtil.FindProjectItemByLocation(this, location);
		}

		public override void Accept(ProjectVisitor visitor)
		{
			visitor.VisitProject(this);
		}
		
		/// <summary>
		/// The accessors are Synchronized, so they lock on this instance; OnReferenceAdded reads
		/// the field without taking that lock.
		/// </summary>
		private ReferenceAddedEventHandler myReferenceAddedHandler;
		public event ReferenceAddedEventHandler ReferenceAdded
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] add
			{
				myReferenceAddedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] remove
			{
				myReferenceAddedHandler -= value;	
			}
		}

		private ReferenceRemovedEventHandler myReferenceRemovedHandler;
		public event ReferenceRemovedEventHandler ReferenceRemoved
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] add
			{
				myReferenceRemovedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] remove
			{
				myReferenceRemovedHandler -= value;	
			}
		}

		public override ISolution GetSolution()
		{
			Logger.Assert(mySolution != null);
			return mySolution;
		}

		/// <summary>
		/// Asks VS to add the reference, then returns whatever the map holds for the new VS
		/// reference. That entry comes from the reference-added path (OnVsReferenceAddedInternal),
		/// so the result is null if that path has not run for it yet or the path was empty.
		/// </summary>
		public IAssemblyReference AddAssemblyReference(string fullPath)
		{
			VSLangProj.VSProject vsprj = myVsProject.Object as VSLangProj.VSProject;
			if(vsprj != null)
			{
				VSLangProj.Reference vsReference = vsprj.References.Add(fullPath);
				return (IAssemblyReference)myVSItemToOurItemMap.GetRightByLeft(vsReference);				
			}
			
			return null;
		}
		
		/// <summary>
		/// Returns a new ProjectReference even when nothing was added in VS, because the project
		/// has no VSLangProj object or the target is not a VSProject.
		/// </summary>
		public IProjectReference AddProjectReference(IProject projectToReference)
		{
			VSLangProj.VSProject vsprj = myVsProject.Object as VSLangProj.VSProject;
			if(vsprj != null)
			{
				VSProject ourReferencedProject = projectToReference as VSProject;
				if(ourReferencedProject != null)
					vsprj.References.AddProject(ourReferencedProject.VsProject);
			}
			
			return new ProjectReference(projectToReference);
		}
		
		/// <summary>
		/// Only asks VS to remove the reference; this project's lists and map change when
		/// OnVsReferenceRemoved runs for it.
		/// </summary>
		public void RemoveAssemblyReference(IAssemblyReference assemblyReference)
		{
			VSLangProj.Reference vsReference = (VSLangProj.Reference)myVSItemToOurItemMap.GetLeftByRight(assemblyReference);
			if(vsReference != null)
				vsReference.Remove();
		}

		public void RemoveProjectReference(IProject project)
		{
			VSLangProj.Reference vsReference = (VSLangProj.Reference)myVSItemToOurItemMap.GetLeftByRight(new ProjectReference(project));
			if(vsReference != null)
				vsReference.Remove();
		}

		#region Project Removal
		// called from ProjectManager
		internal void OnProjectRemove(VSProject project)		
		{
			// remove disappearing project from references
			RemovedProjectsFromReferences(project);			
		}
		#endregion

		/// <summary>
		/// When another project appears, rescans this project's references for those whose source
		/// project is the new one and runs the added path for them, which now resolves. Unlike the
		/// loading passes, every exception from Object is swallowed here.
		/// </summary>
		internal void OnProjectAdd(VSProject project)
		{
			VSLangProj.VSProject vsprj = null;
			try
			{
				vsprj = myVsProject.Object as VSLangProj.VSProject;
			}
			catch
			{
			}

			if(vsprj != null)
			{				
				EnvDTE.Project pProject = project.VsProject;
				
				// Add the dependency if exists
				foreach(VSLangProj.Reference vsReference in vsprj.References)
				{
					if(GetReferencedProject(vsReference) == pProject) 
					{
						OnVsReferenceAdded(vsReference);
					}
				}
			}						
		}

		/// <summary>
		/// ReferenceRemoved is raised before the project leaves the list and the map, so handlers
		/// still see it as referenced.
		/// </summary>
		public void RemovedProjectsFromReferences(IProject project)
		{
			if (myReferencedProjects.Contains(project))
			{
				OnReferenceRemoved(new ProjectReference(project));
				myReferencedProjects.Remove(project);
				myVSItemToOurItemMap.RemoveRight(project);
			}
		}

		/// <summary>
		/// Handlers run synchronously under the write lock with a wait cursor and a null progress
		/// indicator; their exceptions go up to OnVsReferenceAddedInternal, which logs them.
		/// Removal instead goes through RaiseEventAndHandleExceptions.
		/// </summary>
		private void OnReferenceAdded(IModuleReference moduleReference)
		{
			if(myReferenceAddedHandler != null)
			{
				using(WriteLockCookie.Create())
				{
					UIManager.Instance.SetWaitCursor();
					myReferenceAddedHandler(this,moduleReference,NullProgressIndicator.INSTANCE);
				}				
			}
		}

		private void OnReferenceRemoved(IModuleReference moduleReference)
		{
			if(myReferenceRemovedHandler != null)
				JetBrains.MelbeTra.Util.Events.EventUtil.RaiseEventAndHandleExceptions(
					myReferenceRemovedHandler, this, moduleReference
				);
		}

		#region IVsSolutionEvents Members

		// called from SolutionProject
		internal IModuleReference OnVsReferenceAddedInternal(VSLangProj.Reference pReference)
		{
			// A null module (empty path or a project not yet known) raises no ReferenceAdded
			// event.
			if (pReference == null)
				return null;
			
			try
			{		
				IModuleReference module = null;
				
				EnvDTE.Project referencedProject = GetReferencedProject(pReference);
				
				if(referencedProject != null)
				{
					module = AddReferencedProject(pReference);
				}
				else
				{
					module = AddReferencedLibrary(pReference);
				}

				if (module != null)
					OnReferenceAdded(module);
				
				return module;
			}
			catch (Exception e)
			{
				Logger.LogException(e);
				return null;
			}
		}

		private void OnVsReferenceAdded(VSLangProj.Reference pReference)
		{
			OnVsReferenceAddedInternal(pReference);			
		}
				
		/// <summary>
		/// A throw from SourceProject is treated the same as no source project, so callers then
		/// handle the reference as an assembly reference.
		/// </summary>
		private EnvDTE.Project GetReferencedProject(VSLangProj.Reference pReference)
		{
			EnvDTE.Project referencedProject = null;
			try
			{
				referencedProject = pReference.SourceProject;
			}
			catch
			{
			}

			return referencedProject;
		}
		
		#region IVsReferencesEvents members

		// called from SolutionProject
		internal void OnVsReferenceRemoved(VSLangProj.Reference pReference)
		{
			// Only mapped references are handled. For a project reference the matching VSProject
			// is also dropped from myReferencedProjects, and the event is raised before the lists
			// and map are cleared.
			if(pReference == null)
				return;

			try
			{
				IModuleReference module = (IModuleReference)myVSItemToOurItemMap.GetRightByLeft(pReference);
				if(module != null)				
				{
					EnvDTE.Project referencedProject = GetReferencedProject(pReference);										

					// special processing for project references
					if(referencedProject != null)
					{
						VSProject referencedOurProject = (VSProject)myProjectManager.GetProjectItemByVSProjectItemInternal(referencedProject);
						if(referencedOurProject != null)
						{
							myReferencedProjects.Remove(referencedOurProject);
						}
					}

					OnReferenceRemoved(module);					
					// For project references the module is not in this list; ArrayList.Remove does
					// nothing when the item is absent.
					myReferencedLibraries.Remove(module);
					myVSItemToOurItemMap.RemoveLeft(pReference);					
				}
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}

		}
		
		// We don't permit user to modify module properties, e.g. target path
		private void OnVsReferenceChanged(VSLangProj.Reference pReference)
		{
		}

		#endregion
		#endregion
		#endregion

		#region Stuff from our own corresponding projects
		
		public override bool IsValid
		{
			get{
				return myIsValid;
			}
			set
			{
				myIsValid = value;				
			}
		}		
		
		// called from ProjectManager
		public VSProjectItem GetOurItemByVsItem(object vsItem)
		{			
			return (VSProjectItem)myVSItemToOurItemMap.GetRightByLeft(vsItem);
		}

		/// <summary>
		/// Falls back to the dummy project for EnvDTE.ProjectItems that have no entry in the map,
		/// such as excluded items.
		/// </summary>
		public VSProjectItem GetProjectItemByVsProjectItem(object vsItem)
		{
			VSProjectItem ourItem = GetOurItemByVsItem(vsItem);
			if(ourItem != null)
				return ourItem;

			EnvDTE.ProjectItem vsOwningItem = vsItem as EnvDTE.ProjectItem;
			if(vsOwningItem != null)
				return myDummyProject.GetProjectItemByVsProjectItem(vsOwningItem);

			return null;
		}
		


		// called from ProjectManager
		public object GetVsItemByOurItem(IProjectItem ourItem)
		{
			return myVSItemToOurItemMap.GetLeftByRight(ourItem);
		}				

		#region Our Project Items creation/removal logic

		#region CreateOur...

		/// <summary>
		/// The map key is the ProjectItem holding the sub-project, not the EnvDTE.Project itself.
		/// </summary>
		internal VSProject CreateOurSubProjectByVsSubProject(VSProjectItem parent, EnvDTE.ProjectItem vsPrjItem)
		{
			EnvDTE.Project subProject = vsPrjItem.SubProject;
			VSProject ourProject = new VSProject(myProjectManager, subProject , mySolution, parent);
			parent.AppendChild(ourProject);			
			myVSItemToOurItemMap.SetMapping(vsPrjItem, ourProject);			

			return ourProject;
		}

		private VSProjectFile CreateOurProjectFileByVsProjectFile(VSProjectItem parent, EnvDTE.ProjectItem vsPrjItem)
		{
			// Linked files are named by their full file name from VSProjectManager.GetFileName;
			// other files use the item's Name.
			VSProjectFile ourProjectFile = new VSProjectFile(parent, IsLinked(vsPrjItem) ? VSProjectManager.GetFileName(vsPrjItem) : vsPrjItem.Name);					
			myVSItemToOurItemMap.SetMapping(vsPrjItem, ourProjectFile);
			parent.AppendChild(ourProjectFile);
			return ourProjectFile;
		}

		private VSProjectDirectory CreateOurProjectDirectoryByVsProjectDirectory(VSProjectItem parent, EnvDTE.ProjectItem vsPrjItem)		
		{
			VSProjectDirectory ourPrjDir = new VSProjectDirectory(parent , vsPrjItem.Name);
			myVSItemToOurItemMap.SetMapping(vsPrjItem, ourPrjDir);						
			parent.AppendChild(ourPrjDir);
			return ourPrjDir;
		}

				
		#endregion

		#region RemoveOur...

		/// <summary>
		/// The item's parent must be a VSProjectItem; the item is detached from it and its mapping
		/// is cleared.
		/// </summary>
		private void RemoveOurProjectItem(VSProjectItem ourProjectItem)
		{
			VSProjectItem parent = (VSProjectItem)ourProjectItem.GetParent();
			parent.RemoveChild(ourProjectItem);
			myVSItemToOurItemMap.RemoveRight(ourProjectItem);
		}
		
		#endregion

		/// <summary>
		/// Returns null for any other object type; callers then hit a NullReferenceException inside
		/// their try blocks and return null.
		/// </summary>
		private EnvDTE.ProjectItems GetProjectItems(object vsObject)
		{			
			if (vsObject is EnvDTE.Project)
				return ((EnvDTE.Project)vsObject).ProjectItems;			
			if (vsObject is EnvDTE.ProjectItem) 
				return ((EnvDTE.ProjectItem)vsObject).ProjectItems;			
			return null;
		}

		/// <summary>
		/// Returns null when the parent has no VS counterpart, when AddFromFile throws, or when the
		/// map has no entry for the new VS item when it is looked up.
		/// </summary>
		public IProjectItem CreateProjectFile(VSProjectItem parent , string location)
		{
			object vsParent = GetVsItemByOurItem(parent);
			if (vsParent == null)
			{
				return null;
			}
			try
			{
				// Remark: This method creates the project item using the full path 
				// despite the name of the argument. This means that the file with absolute path
				// outside the project directory can be added to the project. 
				EnvDTE.ProjectItem newPrjItem = GetProjectItems(vsParent).AddFromFile(location);
				IProjectItem newProjectFile =  GetOurItemByVsItem(newPrjItem);
				return newProjectFile;
			}
			catch (System.Exception)
			{
				return null;
			}								
		}

		public IProjectItem CreateProjectDirectory(VSProjectItem parent , string name)
		{
			object vsParent = GetVsItemByOurItem(parent);
			if (vsParent == null)
			{
				return null;
			}
			try
			{
				// The kind passed to AddFolder is the same GUID that AddProjectItemFromVs treats
				// as a physical folder.
				EnvDTE.ProjectItem newPrjItem = GetProjectItems(vsParent).AddFolder(name , "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}");
				IProjectItem newProjectDir =  GetOurItemByVsItem(newPrjItem);
				return newProjectDir;				
			}
			catch (System.Exception)
			{
				return null;
			}					
		}

		/// <summary>
		/// Only deletes on the VS side, using Delete for a sub-project and Remove for other items;
		/// this tree changes when OnVsProjectItemRemoved runs. Errors are ignored.
		/// </summary>
		public void RemoveProjectItem(VSProjectItem projectItem)
		{
			object vsProjectItem = GetVsItemByOurItem(projectItem);
			try
			{
				if(vsProjectItem is EnvDTE.Project)       // subproject item
					((EnvDTE.Project)vsProjectItem).Delete();
				else if(vsProjectItem  is EnvDTE.ProjectItem)         // project-, folder-, file-item 
					((EnvDTE.ProjectItem)vsProjectItem).Remove();
			}
			catch (System.Exception)
			{
			}
		}



		public override IProjectItem CreateProjectDirectory(string name)
		{
			return CreateProjectDirectory(this, name);
		}

		public override IProjectItem CreateProjectFile(string location)
		{
			return CreateProjectFile(this, location);
		}

		/// <summary>
		/// After renaming in VS, the name is read back from VS, so this item takes the name VS
		/// actually applied.
		/// </summary>
		public void RenameProjectItem(VSProjectItem projectItem, string newName)
		{
			object vsProjectItem = GetVsItemByOurItem(projectItem);
			try
			{
				if (vsProjectItem is EnvDTE.Project)
				{
					EnvDTE.Project vsSubProject = (EnvDTE.Project)vsProjectItem;
					vsSubProject.Name = newName;
					projectItem.RenameInternal(vsSubProject.Name);

				}
				else if (vsProjectItem is EnvDTE.ProjectItem)
				{
					EnvDTE.ProjectItem vsProjectItem2 = (EnvDTE.ProjectItem)vsProjectItem;
					vsProjectItem2.Name = newName;
					projectItem.RenameInternal(vsProjectItem2.Name);
				}
			}
			catch (System.Exception)
			{
			}
		}
		#endregion
		
		#region Methods related to project tree browsing and project item creation

		/// <summary>
		/// Any exception stops the loop, so the remaining siblings at that level are skipped
		/// without notice.
		/// </summary>
		private void BuildProjectTreeFromVs(EnvDTE.ProjectItems projectItems, VSProjectItem parent)
		{
			if(projectItems == null) return;
			
			try
			{
				foreach (EnvDTE.ProjectItem prjItem in projectItems)
				{
					AddProjectItemFromVs(prjItem, parent);
				}
			}
			catch
			{
			}
		}

		
		/// <summary>
		/// Builds this item's node from the VS item's Kind. Folders and files recurse into their
		/// children, and a file's children are its nested items; sub-projects get their own
		/// VSProject and do not recurse here. Unknown kinds and exceptions return null.
		/// </summary>
		public VSProjectItem AddProjectItemFromVs(EnvDTE.ProjectItem prjItem, VSProjectItem parent)
		{
			try
			{
				switch (prjItem.Kind)
				{
					// virtual folder
					case "{6BB5F8F0-4483-11D3-8BCF-00C04F8EC28C}" :
						VSProjectDirectory dirItem = CreateOurProjectDirectoryByVsProjectDirectory(parent, prjItem);
						BuildProjectTreeFromVs(prjItem.ProjectItems, dirItem);
						return dirItem;

					// physical folder
					case "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}" :
						VSProjectDirectory subDirItem = CreateOurProjectDirectoryByVsProjectDirectory(parent, prjItem);
						BuildProjectTreeFromVs(prjItem.ProjectItems, subDirItem);
						return subDirItem;

					// subproject
					case "{EA6618E8-6E24-4528-94BE-6889FE16485C}" :
						VSProject subPrjItem = CreateOurSubProjectByVsSubProject(parent, prjItem);
						return subPrjItem;

					// project file, or referenced folder which is represented in R# as a project file
					case "{66A2671F-8FB5-11D2-AA7E-00C04F688DDE}" :
					case "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}" :						
						// Items with no file get no node, and their children are not visited.
						if (prjItem.FileCount == 0) return null;
						
						VSProjectFile fileItem = CreateOurProjectFileByVsProjectFile(parent, prjItem);
						BuildProjectTreeFromVs(prjItem.ProjectItems, fileItem);
						return fileItem;

				}

				return null;			
			}
			catch
			{
				return null;
			}
		}
		#endregion

		#region Methods for updating our project tree on events from VS.NET side
		
		/// <summary>
		/// For a ProjectItem this returns the owner of its collection, which is an EnvDTE.Project
		/// or ProjectItem. For a Project it steps to ParentProjectItem and then to that item's
		/// parent; a top-level project has no ParentProjectItem, so GetParent(null) returns null.
		/// </summary>
		internal static object GetParent(object vsObject)
		{
			if (vsObject is EnvDTE.ProjectItem)
				return ((EnvDTE.ProjectItem)vsObject).Collection.Parent;
			
			if (vsObject is EnvDTE.Project)
			{
				// good troubles: the projectitems collection can be the parent
				// of the project. Find the projectitem that corresponds to the project
				EnvDTE.ProjectItem parent = ((EnvDTE.Project)vsObject).ParentProjectItem;
				return GetParent(parent);

			}

			return null;			
		}
		
		/// <summary>
		/// First handles an item that was excluded and is now included again: the existing item is
		/// moved under its mapped parent and remapped instead of being created again. Otherwise it
		/// walks up from the added item until it reaches an ancestor that is already mapped.
		/// </summary>
		public VSProjectItem OnVsProjectItemAdded(EnvDTE.ProjectItem prjItem)
		{
			// The lack of property CanBeCloned (which won't be added into the interface of VS.NET add-ins because it is desined for new design-time APIs 
			// being developed) seems to be a problem for us to support this feature correctly.
			// Thus, we use temporary solution described in the VSDummyProject class currently.
			VSProjectItem excludedProjectItem = myDummyProject.GetExcludedItem(prjItem);
			if (excludedProjectItem != null)
			{
				myDummyProject.IncludeItem(prjItem);
				object parent = prjItem.Collection.Parent;
				if (parent != null)
				{
					VSProjectItem ourParent = (VSProjectItem)myVSItemToOurItemMap.GetRightByLeft(parent);
					if (ourParent != null)
					{
						myProjectManager.MoveItem(excludedProjectItem, ourParent, VSProjectManager.GetFileName(prjItem));
						myVSItemToOurItemMap.SetMapping(prjItem, excludedProjectItem);
						return excludedProjectItem;
					}
				}
			}
			
			// The highest unmapped item on that walk becomes the root of the new subtree. Example:
			// when folder A and A\b.cs arrive and the event names b.cs, neither is mapped but the
			// project is, so A is built recursively under the project and A's item is returned. An
			// item that is already mapped leaves the root null and returns null.
			object rootOfAddedTree = null;
			object startItem = prjItem;
			VSProjectItem commonAncestor = GetOurItemByVsItem(prjItem);
			while(commonAncestor == null)
			{
				rootOfAddedTree = startItem;
				startItem = GetParent(startItem);
				commonAncestor = GetOurItemByVsItem(startItem);
			}

			if(rootOfAddedTree != null)
				return AddProjectItemFromVs((EnvDTE.ProjectItem)rootOfAddedTree, commonAncestor);
			
			return null;			
		}

		/// <summary>
		/// The node is detached first and its children are visited afterwards, so this depends on
		/// GetSubItems still returning the children after RemoveChild; each child's mapping is
		/// cleared in turn.
		/// </summary>
		private void RemoveSubtree(VSProjectItem ourItem)
		{
			RemoveOurProjectItem(ourItem);
			foreach(VSProjectItem subItem in ourItem.GetSubItems())
			{
				RemoveSubtree(subItem);
			}
		}
		
		// Unhandled: item deletion from non-VS part (e.g. if project item directory is deleted on disk)
		public void OnVsProjectItemRemoved(EnvDTE.ProjectItem prjItem)
		{
			// VS items with no map entry are ignored.
			VSProjectItem ourItem = GetOurItemByVsItem(prjItem);
			if(ourItem != null)
				RemoveSubtree(ourItem);						
		}

		public void OnVsProjectItemRenamed(EnvDTE.ProjectItem prjItem)
		{
			VSProjectItem ourItem = GetOurItemByVsItem(prjItem);
			if(ourItem != null)
				ourItem.RenameInternal(prjItem.Name);
		}

		/// <summary>
		/// Returns the directory of the project file or of the item's file; null when the item has
		/// no file or the name is empty.
		/// </summary>
		private static string GetDirectory(object vsObject)
		{
			string fileName = null;
			
			if (vsObject is EnvDTE.Project) 
				fileName = ((EnvDTE.Project) vsObject).FullName;
			else if (vsObject is EnvDTE.ProjectItem && ((EnvDTE.ProjectItem)vsObject).FileCount>0)    
				fileName = VSProjectManager.GetFileName((EnvDTE.ProjectItem)vsObject);

			if (fileName != null && fileName != string.Empty)
				return System.IO.Path.GetDirectoryName(fileName);
			
			return null;

		}
		
		// Determines linked file by its physical location and its parent
		private static bool IsLinked(EnvDTE.ProjectItem prjItem)
		{
			// If parent of a project item is a project item and if it's a virtual or a naturally referenced item,
			// then this project should be linked
			object parent = GetParent(prjItem);
			// The item counts as linked when its parent item is anything but a physical folder (a
			// virtual folder, or a file for nested items). It also counts as linked when its
			// file's directory differs from its parent's: project C:\p\App.csproj with file
			// C:\shared\x.cs gives C:\p versus C:\shared, so it is linked.
			EnvDTE.ProjectItem parentPrjItem = parent as EnvDTE.ProjectItem;
			if (parentPrjItem != null && parentPrjItem.Kind != "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}")
				return true;

			return (GetDirectory(GetParent(prjItem)) != GetDirectory(prjItem));
		}
		
		/// <summary>
		/// Starts the search at the project's top-level items.
		/// </summary>
		internal EnvDTE.ProjectItem FindDirectoryInProject(string directoryPath)
		{
			return FindDirectoryInProject(myVsProject.ProjectItems, directoryPath);                 
		}

		public bool IsSpecialProject
		{
			get
			{
				// True only when Kind equals this one hard-coded GUID, compared case-sensitively.
				return myVsProject.Kind == "{66A2671D-8FB5-11D2-AA7E-00C04F688DDE}";
			}			
		}

		/// <summary>
		/// Compares physical folder paths case-insensitively. It descends into the first folder
		/// whose path occurs anywhere inside directoryPath and returns that branch's result without
		/// trying later siblings. Example: for C:\p\A\B, folder C:\p\A matches as a substring, so
		/// the search descends, then C:\p\A\B matches exactly and is returned.
		/// </summary>
		private EnvDTE.ProjectItem FindDirectoryInProject(EnvDTE.ProjectItems projectItems, string directoryPath)
		{
			if(projectItems == null) return null;
			
			foreach(EnvDTE.ProjectItem prjItem in projectItems)
			{
				switch (prjItem.Kind)
				{
					// physical folder
					case "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}" :						
						string filename = VSProjectManager.GetFileName(prjItem);
						if(directoryPath.ToUpper().IndexOf(filename.ToUpper()) >= 0)
						{
							if(directoryPath.ToUpper() == filename.ToUpper() )
								return prjItem;

							EnvDTE.ProjectItems childItems = null;
							try
							{
								childItems = prjItem.ProjectItems;
							}
							catch
							{								
							}

							if (childItems!=null)
								return FindDirectoryInProject(childItems, directoryPath);
						}
						break;
				}				
			}

			return null;
		}
		
		#endregion

		#endregion

		#region VSOutputItemImpl
		/// <summary>
		/// Sets the output item type from the group's canonical name: "Built" and "Symbols" have
		/// their own types, and every other name is UNKNOWN.
		/// </summary>
		public class VSOutputItemImpl: IOutputItem
		{			
			private string fileName;
			public string FileName
			{
				get
				{
					return fileName;
				}
			}

			private OutputItemType type;
			public OutputItemType Type
			{
				get
				{
					return type ;
				}
			}
			
			public VSOutputItemImpl(EnvDTE.OutputGroup og, string fileName)
			{
				this.fileName = fileName;

				switch (og.CanonicalName)
				{
					case "Built" : type = OutputItemType.EXECUTABLE_FILE; break;
					case "Symbols" : type = OutputItemType.SYMBOLS;break;
					default : type = OutputItemType.UNKNOWN;break;
				}
			}
		}

		/// <summary>
		/// Returns a new AssemblyReference for each call, owned by the solution rather than this
		/// project; null until a build completes with an existing output file.
		/// </summary>
		public IAssemblyReference CurrentOutputAssembly
		{
			get
			{				
				return myLastOutputPath == null
					? null
					: new AssemblyReference(mySolution, myLastOutputPath);
			}
		}
		#endregion

		#region IProject implementation

		public LanguageType LanguageType
		{
			get
			{
				return myLanguageType;
			}
		}

		#endregion

		#region IProjectProperties Members

		public Component.IComponent GetComponent(System.Type componentType)
		{
			return Impl.ProjectComponentContainer.GetComponent(this, componentType);
		}

		/// <summary>
		/// Returns null for a missing property and for any automation failure, so a null result
		/// cannot be told apart from a property whose value is null.
		/// </summary>
		public object GetProperty(string propertyName)
		{
			try
			{
				EnvDTE.Property p = myVsProject.Properties.Item(propertyName);
				return p==null ? null : p.Value;
			}
			catch
			{
				return null;
			}
		}

		#endregion
		
		/// <summary>
		/// Packages a delegate and its arguments so that the TaskWithProgress from Task raises the
		/// event with that task's progress indicator, with exceptions handled by EventUtil.
		/// </summary>
		private class RaiseReferenceAddedHelper
		{
			IProject myProject;
			IProjectModelElement myReference;
			System.MulticastDelegate myDelegate;

			public RaiseReferenceAddedHelper(System.MulticastDelegate @delegate, IProject project, IProjectModelElement reference)
			{
				myDelegate = @delegate;
				myProject = project;
				myReference = reference;
			}

			public TaskWithProgress Task
			{
				get
				{
					return new TaskWithProgress(Run);
				}				
			}
			object Run(IProgressIndicator pi)
			{
				JetBrains.MelbeTra.Util.Events.EventUtil.RaiseEventAndHandleExceptions(
					myDelegate, myProject, myReference, pi
				);
				return null;

			}			
		}

	}
}
