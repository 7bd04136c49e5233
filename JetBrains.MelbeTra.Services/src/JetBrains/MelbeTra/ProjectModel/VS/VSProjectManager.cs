/*
 * Keeps an in-memory project model in step with the Visual Studio solution by handling solution,
 * project and file-rename events and turning them into this model's own events. When a solution
 * opens, it builds a VSSolution configured from this component's XML element, wraps each loaded
 * hierarchy in a VSProject, and records each pairing in a bidirectional map. It then attaches
 * reference handlers and runs a startup visitor over the solution under a progress window. Later
 * project and item events look up the model object through that map, change it under a
 * WriteLockCookie, and raise ItemAdded, ProjectAdded and the like to listeners. File renames work
 * in two phases: the query phase stores the DTE item under its old path, and the after phase moves
 * the matching model item to its new parent.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using EnvDTE;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.Events;

using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.VSIP;

namespace JetBrains.MelbeTra.ProjectModel.VS
{
  /// <summary>
  /// Class VSProjectManager provides the management of ProjectManger.
  /// </summary>
  internal partial class VSProjectManager : ProjectManager, IVsSolutionEvents3, IVsTrackProjectDocumentsEvents2, IXmlConfigurable
  {
    /// <summary>
    /// Name of the child element, under this component's configuration element, that holds the
    /// persisted solution settings read by CreateAndInitializeNewSolution.
    /// </summary>
    private const string SOLUTION_ELEMENT = "Solution";

    /// <summary>
    /// Shared zero-length result that GetSolutions returns while no solution is open, so callers
    /// get an empty array rather than null.
    /// </summary>
    private static ISolution[] EMPTY_SOLUTIONS = new ISolution[] {};

    #region Vs events

    private ProjectItemsEvents myProjectItemsEvents;
    private ProjectItemsEvents myMiscFilesEvents;


    #endregion
    /// <summary>
    /// Model solution for the open Visual Studio solution. It is null between DoCloseSolution and
    /// the next ConnectToVSSolution, and several handlers check it before doing any work.
    /// </summary>
    private VSSolution myCurrentSolution;
    /// <summary>
    /// Native solution service whose project enumerator CreateProjectsFromVSSolution dereferences,
    /// so it must be assigned before a solution is connected.
    /// </summary>
    private IVsSolution myVsSolution;
    private IVsTrackProjectDocuments2 myVsTrackProjectDocuments;
    private BuildEvents myBuildEvents;
    private VSSolution myMissingItemsHolderSolution;
    /// <summary>
    /// Holder project in which GetMissingProjectItem creates file items whenever a manager instance
    /// exists.
    /// </summary>
    private VSMissingItemsHolder myMissingItemsHolderProject;
    /// <summary>
    /// Maps an old file path to the DTE ProjectItem found there before a rename. OnBeforeRenameFile
    /// fills it; OnAfterRenameFile reads and removes each entry; it is cleared after a complete
    /// rename batch and when a solution opens.
    /// </summary>
    private Hashtable myOldPathToProjectItemMap = new Hashtable();


    /// <summary>
    /// Drops every pairing between DTE and model objects, so stale DTE objects from a closed
    /// solution no longer resolve.
    /// </summary>
    private void ClearMap()
    {
      myVSItemToOurItemMap.ClearMap();
    }

    /// <summary>
    /// Records the pairing in both directions. Only projects are registered here; files and folders
    /// are resolved through their owning VSProject instead.
    /// </summary>
    private void MapVSItemToOurItem(object vsItem, object ourItem)
    {
      myVSItemToOurItemMap.SetMapping(vsItem, ourItem);
    }

    private void RemoveMapping(object vsItem, object ourItem)
    {
      myVSItemToOurItemMap.RemoveMapping(vsItem, ourItem);
    }

    /// <summary>
    /// Lookup from the DTE side of the map. Callers treat a null result as "not mapped", which is
    /// what they get for anything not registered or already cleared.
    /// </summary>
    public object GetOurItemByVSItem(object vsItem)
    {
      return myVSItemToOurItemMap.GetRightByLeft(vsItem);
    }

    #region interface implementation

    /// <summary>
    /// Pairs each DTE project with the model object built for it. Both directions are stored, which
    /// is why RemoveMapping needs both values.
    /// </summary>
    private BidirectionalMap myVSItemToOurItemMap = new BidirectionalMap();

    /// <summary>
    /// Starts as true. While it is false, the add and remove item handlers return at once without
    /// touching the model; the rename handler does not consult it.
    /// </summary>
    private bool myCanHandleAddRemoveEvents = true;

    /// <summary>
    /// Determines whether a project item currently can handle RDT events
    /// </summary>
    public bool CanHandleAddRemoveEvents
    {
      get { return myCanHandleAddRemoveEvents; }
      set { myCanHandleAddRemoveEvents = value; }
    }


    /// <summary>
    /// Reads the extensibility object of the hierarchy's root node and returns it as an EnvDTE
    /// Project. Any exception, or a root object that is not a Project, gives null, and callers
    /// treat that as a hierarchy to ignore.
    /// </summary>
    private Project GetEnvDTEProjectFromHierarchy(IVsHierarchy hier)
    {
      try
      {
        object obj;
        // VSITEMID.ROOT is negative as an int, so the unchecked cast is needed to pass it as the
        // uint item id.
        hier.GetProperty(unchecked((uint)VSITEMID.ROOT), (int)__VSHPROPID.VSHPROPID_ExtObject, out obj);
        return obj as Project;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Returns a DTE item's path by asking for file name index 1 and falling back to index 0 when
    /// index 1 is out of range. It returns null when both indexes are out of range; any other
    /// exception propagates to the caller.
    /// </summary>
    public static string GetFileName(ProjectItem projectItem)
    {
      /**hack!
       * There is a bug in DTE with locale == 0419 (RU)
       * VsWebSite project in's ProjectItem name is "FileName|Folder"
       */

      try
      {
        return projectItem.get_FileNames(1);
      }
      catch (ArgumentOutOfRangeException)
      {
        try
        {
          return projectItem.get_FileNames(0);
        }
        catch (ArgumentOutOfRangeException)
        {
          return null;
        }
      }
    }

    /// <summary>
    /// Climbs Collection.Parent links from an item until one of them is a Project, swallowing
    /// exceptions on each property read. Example: file → folder item → project returns the project
    /// after two steps. It returns null when a Collection is missing or unreadable.
    /// </summary>
    private static Project TryToGetContainingProjectFromParents(ProjectItem prjItem)
    {
      ProjectItem currentProjectItem = prjItem;
      while (currentProjectItem != null)
      {
        ProjectItems projectItems = null;
        try
        {
          projectItems = currentProjectItem.Collection;
        }
        catch
        {
        }

        if (projectItems == null)
          return null;

        object objProject = null;
        try
        {
          objProject = projectItems.Parent;
        }
        catch
        {
        }
        Project result = objProject as Project;
        if (result != null)
          return result;
        // A parent that is neither a Project nor a ProjectItem becomes null here, which ends the
        // loop and yields null.
        currentProjectItem = objProject as ProjectItem;
      }
      return null;
    }

    /// <summary>
    /// Returns the argument itself when it is a Project. For a ProjectItem it asks
    /// ContainingProject, and walks parent collections only if that property throws. Any other
    /// object, including null, gives null.
    /// </summary>
    private static Project GetContainingProject(object vsProjectModelObject)
    {
      Project containingProject = vsProjectModelObject as Project;
      if (containingProject != null)
        return containingProject;

      ProjectItem pjItem = vsProjectModelObject as ProjectItem;
      if (pjItem != null)
      {
        try
        {
          containingProject = pjItem.ContainingProject;
        }
        catch
        {
          containingProject = TryToGetContainingProjectFromParents(pjItem);
        }
      }
      return containingProject;
    }

    /// <summary>
    /// Nested projects have a parent item; top-level ones return null. A throwing property is
    /// treated the same as top level.
    /// </summary>
    private static ProjectItem GetParentProjectItem(Project vsProject)
    {
      try
      {
        return vsProject.ParentProjectItem;
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Returns our project item or subitem for VS project model object
    /// </summary>
    /// <param name="vsProjectModelObject">EnvDTE.Project/EnvDTE.ProjectItem</param>
    /// <returns></returns>
    internal VSProjectItem GetProjectItemByVSProjectItemInternal(object vsProjectModelObject)
    {
      // Resolution works from the outside in: find the containing DTE project, resolve it to our
      // VSProject, then ask that VSProject for the item.
      Project vsProject = GetContainingProject(vsProjectModelObject);
      if (vsProject == null)
        return null;

      ProjectItem parentProjectItem = GetParentProjectItem(vsProject);
      VSProject ourProject;

      // A nested project is resolved by recursing on its parent item, which first resolves that
      // item's own containing project. A chain of nested projects therefore recurses once per
      // level, and each nesting item must map to a VSProject or the whole lookup yields null.
      if (parentProjectItem != null)
      {
        VSProject parentIt = GetProjectItemByVSProjectItemInternal(parentProjectItem) as VSProject;
        if (parentIt == null)
          return null;

        ourProject = (VSProject)parentIt.GetProjectItemByVsProjectItem(vsProject);
      }
      else
      {
        // Top-level projects come straight from the map, which is filled when the solution
        // connects or a project is added.
        ourProject = GetProjectByTopLevelVSProject(vsProject);
      }

      if (ourProject == null)
        return null;

      // Reference comparison: this is true only when the caller passed the project itself rather
      // than an item inside it.
      if (vsProject == vsProjectModelObject) //that was project that we are looking for
        return ourProject;
      else
        return ourProject.GetProjectItemByVsProjectItem(vsProjectModelObject);
    }

    /// <summary>
    /// Static entry point that delegates to the registered instance. It returns null when the
    /// shell's project manager is not a VSProjectManager.
    /// </summary>
    public static IProjectItem GetProjectItemByVSProjectItem(object vsProjectItem)
    {
      VSProjectManager projectManager = VSProjectManager.GetInstance();
      if (projectManager != null)
        return projectManager.GetProjectItemByVSProjectItemInternal(vsProjectItem);
      else
        return null;
    }

    /// <summary>
    /// The cast throws InvalidCastException if the map holds something other than a VSProject for
    /// this key.
    /// </summary>
    private VSProject GetProjectByTopLevelVSProject(Project vsProject)
    {
      VSProjectItem projItem = (VSProjectItem) GetOurItemByVSItem(vsProject);
      if (projItem == null)
        return null;

      return (VSProject) projItem;
    }


    /// <summary>
    /// Event handler invoked when a new item is added
    /// </summary>
    /// <param name="ProjectItem"></param>
    internal void OnVsProjectItemAdded(ProjectItem ProjectItem)
    {
      try
      {
        // Checked before any lookup, so suppressed additions leave the model and the listeners
        // untouched.
        if (!CanHandleAddRemoveEvents)
          return;
        // Only the containing project can be resolved here; the new item has no model counterpart
        // until the project creates one below.
        VSProject ourProject = (VSProject) GetProjectItemByVSProjectItemInternal(GetContainingProject(ProjectItem));
        if (ourProject == null)
          return;

        // Listeners and the solution change notification run while the write lock is still held,
        // after the project has created the new item.
        using (WriteLockCookie.Create())
        {
          VSProjectItem ourItem = ourProject.OnVsProjectItemAdded(ProjectItem);
          if (ourItem == null)
            return;

          // ItemAdded is raised before the solution is told about the change, and goes through
          // RaiseEventAndHandleExceptions rather than a direct invoke.
          EventUtil.RaiseEventAndHandleExceptions(ItemAdded, new object[] { ourItem });
          // The solution's change provider tells the item added, as the engine's own solution does.
          ((SolutionBase) ourProject.GetSolution()).OnProjectModelChanged(SolutionBase.CreateAddedChange(ourItem, 0));
        }
      }
      catch (Exception e)
      {
        // Failures are logged and swallowed, so the Visual Studio event source never sees an
        // exception from this handler.
        Logger.LogException(e);
      }
    }

    internal void OnVsProjectItemRemoved(ProjectItem ProjectItem)
    {
      try
      {
        // Same suppression rule as the add handler.
        if (!CanHandleAddRemoveEvents)
          return;
        VSProject ourProject = (VSProject) GetProjectItemByVSProjectItemInternal(GetContainingProject(ProjectItem));
        if (ourProject == null)
          return;
        using (WriteLockCookie.Create())
        {
          // The model item is resolved while the DTE item still belongs to its project, before
          // ourProject.OnVsProjectItemRemoved runs below.
          IProjectItem ourItem = GetProjectItemByVSProjectItemInternal(ProjectItem);
          if (ourItem == null)
            return;
          // Listeners are notified before the project drops the item, so the item and its subitems
          // are still in the tree when they handle the event.
          RaiseOurItemRemovedEvent(ourItem);

          ourProject.OnVsProjectItemRemoved(ProjectItem);
          ((SolutionBase) ourProject.GetSolution()).OnProjectModelChanged(new ProjectItemChange(ourItem, ProjectModelChange.REMOVED));
        }
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    /// <summary>
    /// Depth-first, parent before children: ItemRemoved is raised for the item, then the method
    /// recurses into each subitem. A folder holding two files therefore yields three events.
    /// </summary>
    private void RaiseOurItemRemovedEvent(IProjectItem ourItem)
    {
      EventUtil.RaiseEventAndHandleExceptions(ItemRemoved, new object[] { ourItem });
      foreach (IProjectItem subItem in ourItem.GetSubItems())
      {
        RaiseOurItemRemovedEvent(subItem);
      }
    }

    /// <summary>
    /// Event handler invoked when a new item is renamed
    /// </summary>
    /// <param name="ProjectItem"></param>
    /// <param name="OldName"></param>
    private void OnVsProjectItemRenamed(ProjectItem ProjectItem, string OldName)
    {
      try
      {
        // Unlike add and remove, this runs regardless of CanHandleAddRemoveEvents.
        VSProject ourProject = (VSProject) GetProjectItemByVSProjectItemInternal(GetContainingProject(ProjectItem));
        if (ourProject == null)
          return;
        using (WriteLockCookie.Create())
        {
          // The project updates its item first; the item is then looked up again so listeners
          // receive the renamed object together with OldName.
          ourProject.OnVsProjectItemRenamed(ProjectItem);
          IProjectItem ourItem = GetProjectItemByVSProjectItemInternal(ProjectItem);
          if (ourItem == null)
            return;
          EventUtil.RaiseEventAndHandleExceptions(ItemRenamed, new object[] { ourItem, OldName });
        }
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    #endregion

    /// <summary>
    /// Pre-order walk that appends every VSProject in the subtree, the root included, so nested
    /// subprojects follow their parent in the list.
    /// </summary>
    private void CollectAllProjects(IProjectItem rootProjectItem, ArrayList projectList)
    {
      VSProject project;

      project = rootProjectItem as VSProject;

      if (project != null)
        projectList.Add(project);
      foreach (IProjectItem subProjectItem in rootProjectItem.GetSubItems())
        CollectAllProjects(subProjectItem, projectList);
    }

    /// <summary>
    /// Does nothing without subscribers. Otherwise subscribers may register work on a fresh
    /// visitor, and that visitor then runs over the project as a non-cancelable task. With progress
    /// set it runs under a progress window; without it, it runs through a SimpleTaskExecutor.
    /// </summary>
    private void RaiseProjectAdded(IProject project, bool progress)
    {
      if (ProjectAdded != null)
      {
        SolutionVisitor visitor = new SolutionVisitor();

        EventUtil.RaiseEventAndHandleExceptions(ProjectAdded, new object[] { project, visitor });

        VisitSolutionAction action = new VisitSolutionAction(project, visitor);
        ITaskExecutor executor;
        if (! progress)
          executor = new SimpleTaskExecutor();
        else
          executor = new WriteActionExecutor(new ProgressWindow(false));
        using (executor)
        {
          executor.ExecuteTaskNonCancelable(action.Task, ResourcesMessages.GetLoadingProject());
        }
      }
    }

    /// <summary>
    /// Same pattern as RaiseProjectAdded without an executor: the visitor runs inline over the
    /// project with a no-op progress indicator.
    /// </summary>
    private void RaiseProjectRemoved(IProject project)
    {
      if (ProjectRemoved != null)
      {
        SolutionVisitor visitor = new SolutionVisitor();
        visitor.ProgressIndicator = NullProgressIndicator.INSTANCE;

        EventUtil.RaiseEventAndHandleExceptions(ProjectRemoved, new object[] { project, visitor });
        project.Accept(visitor);
      }
    }

    /// <summary>
    /// Event handler invoked when a new vs project is added
    /// </summary>
    /// <param name="hier"></param>
    private void OnVsProjectAdded(IVsHierarchy hier)
    {
      try
      {
        Project vsProject;
        ProjectItem parentProjectItem;
        VSProject ourProject;
        VSProjectItem ourParent;
        VSProject ourOurParentProject;


        // Everything, including the DTE lookup, happens under one write lock.
        using (WriteLockCookie.Create())
        {
          vsProject = GetEnvDTEProjectFromHierarchy(hier);
          if (vsProject == null)
            return;

          parentProjectItem = GetParentProjectItem(vsProject);
          ourProject = null;

          // A nested project is built by the VSProject that owns the nesting item. A top-level
          // project is created directly against the current solution.
          if (parentProjectItem != null)
          {
            // The nesting item's containing project is resolved first, then that model object's
            // project, to find which VSProject should create the subproject.
            ourParent = GetProjectItemByVSProjectItemInternal(GetContainingProject(parentProjectItem));
            if (ourParent != null)
            {
              ourOurParentProject = ourParent.GetProject() as VSProject;
              if (ourOurParentProject != null)
              {
                ourProject = ourOurParentProject.CreateOurSubProjectByVsSubProject(ourOurParentProject, parentProjectItem);
              }
            }
          }
          else
            ourProject = new VSProject(this, vsProject, myCurrentSolution);

          if (ourProject != null)
          {
            // Mapped in both cases, though GetProjectItemByVSProjectItemInternal still resolves
            // nested projects through their parent item.
            MapVSItemToOurItem(vsProject, ourProject);

            ArrayList projList = new ArrayList();
            // The new project may already contain subprojects. Every VSProject in its subtree
            // therefore gets its references populated, reference handlers attached and
            // ProjectAdded raised; its DummyProject is announced without a progress window.
            CollectAllProjects(ourProject, projList);
            foreach (VSProject proj in projList)
            {
              proj.PopulateReferencedProjectsFromVS();
              AttachToProjectEvents(proj);
              RaiseProjectAdded(proj, true);
              RaiseProjectAdded(proj.DummyProject, false);
            }
            // Once the subtree is announced, every project in the solution is told about the
            // addition through OnProjectAdd.
            foreach (VSProject proj in myCurrentSolution.GetAllVSProjects())
            {
              proj.OnProjectAdd(ourProject);
            }
          }
        }
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    private void OnVsProjectRemoved(IVsHierarchy hier)
    {
      try
      {
        // Unlike the add handler, the DTE lookup happens before the write lock is taken.
        Project vsProject = GetEnvDTEProjectFromHierarchy(hier);
        if (vsProject == null)
          return;

        using (WriteLockCookie.Create())
        {
          ProjectItem parentProjectItem = GetParentProjectItem(vsProject);
          VSProject ourProject = null;

          if (parentProjectItem != null)
          {
            // For a nested project, the model object is the one built for its nesting item, which
            // must itself be a VSProject.
            ourProject = GetProjectItemByVSProjectItemInternal(parentProjectItem) as VSProject;
          }
          else
            ourProject = GetProjectByTopLevelVSProject(vsProject); 

          if (ourProject == null)
            return;

          // Reference handlers are detached from the removed root before listeners are told about
          // the removal.
          DetachFromProjectEvents(ourProject);

          ArrayList projList = new ArrayList();
          CollectAllProjects(ourProject, projList);
          // Removal is announced for each VSProject in the subtree and for its DummyProject, and
          // only then is every project in the solution notified.
          foreach (VSProject proj in projList)
          {
            RaiseProjectRemoved(proj);
            RaiseProjectRemoved(proj.DummyProject);
          }

          foreach (VSProject proj in myCurrentSolution.GetAllVSProjects())
          {
            proj.OnProjectRemove(ourProject);
          }

          // A nested project is removed by asking the project above its nesting item to drop that
          // item. A top-level project instead loses its map entry. Either way the project then
          // leaves the model solution.
          if (parentProjectItem != null)
          {
            VSProjectItem parentParentItem = (VSProjectItem)ourProject.GetParent();
            VSProject parentParentProject = parentParentItem.GetProject() as VSProject;
            if (parentParentProject != null)
            {
              parentParentProject.OnVsProjectItemRemoved(parentProjectItem);
            }
          }
          else
          {
            RemoveMapping(vsProject, ourProject);
          }

          ((VSSolution)ourProject.GetSolution()).RemoveProjectFromSolution(ourProject);
        }
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    private void OnAfterCloseVsSolution()
    {
      // The model solution is disposed before the map is cleared, both under the same write lock.
      using (WriteLockCookie.Create())
      {
        DoCloseSolution();
        ClearMap();
      }
    }

    private void OnAfterOpenVsSolution()
    {
      try
      {
        using (WriteLockCookie.Create())
        {
          // Order matters: ConnectToVSSolution must create myCurrentSolution and its mapped
          // projects before DoOpenSolution attaches handlers and runs the startup visitor.
          ConnectToVSSolution();
          DoOpenSolution();
        }
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    private void OnBeforeCloseVsSolution()
    {
      try
      {
        // Skipped when no solution is connected. Otherwise SolutionBeforeClose is raised while the
        // solution is still intact, and only then does the solution run its own pre-close step.
        if (myCurrentSolution != null)
        {
          using (WriteLockCookie.Create())
          {
            EventUtil.RaiseEventAndHandleExceptions(SolutionBeforeClose, new object[] { myCurrentSolution });

            myCurrentSolution.BeforeSolutionClosed();
          }
        }
      }
      catch (Exception e)
      {
        Logger.LogException(e);
      }
    }

    /// <summary>
    /// Relays a project's ReferenceAdded to this manager's subscribers under the write lock.
    /// AttachToProjectEvents hooks it up for each project.
    /// </summary>
    private void project_ReferenceAdded(/*[in]*/ IProject project, /*[in]*/ IModuleReference reference, /*[in]*/ IProgressIndicator pi)
    {
      using (WriteLockCookie.Create())
      {
        EventUtil.RaiseEventAndHandleExceptions(ReferenceAdded, new object[] { project, reference, pi });
      }
    }
    private void project_ReferenceRemoved(/*[in]*/ IProject project, /*[in]*/ IModuleReference reference)
    {
      using (WriteLockCookie.Create())
      {
        EventUtil.RaiseEventAndHandleExceptions(ReferenceRemoved, new object[] { project, reference });
      }
    }

    /// <summary>
    /// Only VSProject instances carry these events; any other IProject is ignored. Unhooking needs
    /// a call to DetachFromProjectEvents with the same project, because delegate removal matches by
    /// target and method.
    /// </summary>
    private void AttachToProjectEvents(IProject prj)
    {
      VSProject vp = prj as VSProject;
      if (vp != null)
      {
        vp.ReferenceAdded += new ReferenceAddedEventHandler(project_ReferenceAdded);
        vp.ReferenceRemoved += new ReferenceRemovedEventHandler(project_ReferenceRemoved);
      }
    }
    private void DetachFromProjectEvents(IProject prj)
    {
      VSProject vp = prj as VSProject;
      if (vp != null)
      {
        vp.ReferenceAdded -= new ReferenceAddedEventHandler(project_ReferenceAdded);
        vp.ReferenceRemoved -= new ReferenceRemovedEventHandler(project_ReferenceRemoved);
      }
    }


    /// <summary>
    /// Builds the model solution and initializes its components from the Solution child of this
    /// component's configuration element. Both that element and its child are only passed to
    /// Logger.Assert before use.
    /// </summary>
    private VSSolution CreateAndInitializeNewSolution(Solution vsSolution)
    {
      VSSolution solution = new VSSolution(this, vsSolution);
      XmlElement solutionElement = ((IComponentContainer)Shell.Shell.Instance).GetConfigElementForComponent(this);
      Logger.Assert(solutionElement != null);
      XmlElement solutionPersistentElement = (XmlElement) solutionElement.SelectSingleNode(SOLUTION_ELEMENT);
      Logger.Assert(solutionPersistentElement != null);
      solution.InitializeComponentsFromXml(solutionPersistentElement);
      // Then the attributed solution components of the assemblies the shell has loaded.
      solution.InitializeComponents();
      return solution;
    }


    /// <summary>
    /// Adapts IEnumHierarchies.Next for the loop in CreateProjectsFromVSSolution: 1 means keep
    /// going, and -1 (any result other than S_OK) means stop. An exception is reported as 1 with
    /// nothing fetched, so the caller skips that round and calls Next again.
    /// </summary>
    private static int NextHierarchy(IEnumHierarchies enumHier, uint celt, IVsHierarchy[] rgelt, out uint pceltFetched)
    {
      try    //  There is a bug in solution with csproj in folder which is in solution, 
      {     // so this is a workaround
        return enumHier.Next(celt, rgelt, out pceltFetched) == NativeMethods.S_OK ? 1 : -1;
      }
      catch
      {
        pceltFetched = 0;
        return 1;
      }
    }

    /// <summary>
    /// Enumerates the hierarchies loaded in the solution one at a time. Each one that exposes a DTE
    /// Project becomes a VSProject bound to the given solution and is registered in the map.
    /// </summary>
    private ArrayList CreateProjectsFromVSSolution(VSSolution vsSolution)
    {
      ArrayList vsProjects = new ArrayList();

      IEnumHierarchies enumHier;

      // Guid.Empty asks the enumerator for projects of every type.
      Guid rclsidType = Guid.Empty;

      myVsSolution.GetProjectEnum((uint) __VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION, ref rclsidType, out enumHier);
      IVsHierarchy[] oneHier = new IVsHierarchy[1];

      uint fetchedHier;
      while (NextHierarchy(enumHier, 1, oneHier, out fetchedHier) > 0)
      {
        // A round with nothing fetched, as NextHierarchy reports after an exception, is skipped.
        if (fetchedHier != 0)
        {
          IVsHierarchy hier = oneHier[0];
          Project prj = GetEnvDTEProjectFromHierarchy(hier);
          if (prj != null)
          {
            VSProject ourPrj = new VSProject(this, prj, vsSolution);
            MapVSItemToOurItem(prj, ourPrj);
            vsProjects.Add(ourPrj);
          }
        }
      }
      return vsProjects;
    }

    private void ConnectToVSSolution()
    {
      myCurrentSolution = CreateAndInitializeNewSolution(VSConnectivity.ApplicationObject.Solution);
      // The returned list is not used; the projects are read back through GetAllVSProjects below.
      CreateProjectsFromVSSolution(myCurrentSolution);

      // References are populated only after every project has been created and mapped.
      foreach (VSProject vsProject in myCurrentSolution.GetAllVSProjects())
      {
        vsProject.PopulateReferencedProjectsFromVS();
      }
    }

    private void DoOpenSolution()
    {
      // Reference handlers go on every project before the startup visitor runs.
      foreach (IProject project in myCurrentSolution.GetAllProjects())
      {
        AttachToProjectEvents(project);
      }

      // Paired with the removal in DoCloseSolution. While a solution is open, each file-manager
      // external change is re-raised as this manager's ExternalChange.
      FileManager.GetInstance(myCurrentSolution).ExternalChange += new ExternalChangeEventHandler(NotifyExternalChange);

      try
      {
        // Discards rename entries left over from a previous solution.
        myOldPathToProjectItemMap.Clear();
        StartupSolutionVisitor vis = new StartupSolutionVisitor();

        // The solution prepares the visitor first, then SolutionOpened subscribers add to it. It
        // then runs as a non-cancelable write task under a progress window. A
        // ProcessCancelledException is logged and leaves AfterSolutionOpened uncalled.
        myCurrentSolution.SolutionBeforeOpened(vis);
        EventUtil.RaiseEventAndHandleExceptions(SolutionOpened, new object[] { myCurrentSolution, vis });

        VisitSolutionAction action = new VisitSolutionAction(myCurrentSolution, vis);

        ProgressWindow window = new ProgressWindow(false);
        window.VisibleChanged += new EventHandler(ProgressWindow_OnVisibleChanged);

        using (WriteActionExecutor writeActionExecutor = new WriteActionExecutor(window))
        {
          writeActionExecutor.ExecuteTaskNonCancelable(action.Task, ResourcesMessages.GetLoadingSolution());
        }
        myCurrentSolution.AfterSolutionOpened();
      }
      catch (ProcessCancelledException e)
      {
        Logger.LogException(e);
      }
    }

    /// <summary>
    /// Each time the progress window becomes visible, ShowTips is scheduled on a new Alarm with an
    /// argument of 500; hiding the window schedules nothing.
    /// </summary>
    private void ProgressWindow_OnVisibleChanged(object sender, EventArgs e)
    {
      if (((ProgressWindow)sender).Visible)
      {
        Alarm alarm = new Alarm();
        alarm.AddRequest(new AlarmRequest(ShowTips), 500);
      }
    }

    private void ShowTips()
    {
      UIManager.Instance.ShowTips(true);
    }

    /// <summary>
    /// Must run while myCurrentSolution is still set: the handlers are detached and the file
    /// manager is looked up for it before it is disposed and cleared.
    /// </summary>
    private void DoCloseSolution()
    {
      foreach (IProject project in myCurrentSolution.GetAllProjects())
      {
        DetachFromProjectEvents(project);
      }

      FileManager.GetInstance(myCurrentSolution).ExternalChange -= new ExternalChangeEventHandler(NotifyExternalChange);

      myCurrentSolution.Dispose();
      myCurrentSolution = null;
    }

    /// <summary>
    /// EnsureProjectPathExists method provides the working way to create
    /// missing projects.
    /// </summary>
    public override IProjectItem EnsureProjectPathExists(string[] path)
    {
      // path[0] names the project, which is created if absent; each later element is a subitem
      // found, or created as a directory, under the previous one. Example: {"App", "Src", "Ui"}
      // yields App/Src/Ui and creates only the missing parts. An empty array throws on path[0].
      IProjectItem current = GetCurrentSolution().GetProject(path[0]);
      if (current == null)
        current = GetCurrentSolution().CreateProject(path[0]);
      for (int i = 1; i < path.Length; i++)
      {
        IProjectItem projItem = current.GetSubItem(path[i]);
        if (projItem == null)
          projItem = current.CreateProjectDirectory(path[i]);
        current = projItem;
      }
      return current;
    }

    public override string GetVariableValue(string varName)
    {
      // Only variables marked persistent are read; a missing flag, or a value that is not a
      // string, gives null.
      if (!VSConnectivity.ApplicationObject.Solution.Globals.get_VariablePersists(varName))
        return null;
      return VSConnectivity.ApplicationObject.Solution.Globals[varName] as string;
    }

    public override void SetVariableValue(string varName, string varValue)
    {
      // The value is marked persistent right after it is stored, which GetVariableValue requires
      // before it will read it back.
      VSConnectivity.ApplicationObject.Solution.Globals[varName] = varValue;
      VSConnectivity.ApplicationObject.Solution.Globals.set_VariablePersists(varName, true);
    }

    #region Public methods

    public override ISolution[] GetSolutions()
    {
      // There is at most one solution: the current one, or the shared empty array.
      return myCurrentSolution == null ? EMPTY_SOLUTIONS : new ISolution[] { GetCurrentSolution() };
    }

    public override ISolution GetCurrentSolution()
    {
      return myCurrentSolution;
    }

    public override ISolution CreateSolution(string solutionFilePath)
    {
      string directory = Path.GetDirectoryName(solutionFilePath);
      string filename = Path.GetFileName(solutionFilePath);
      // The model solution is built by the solution-open handler, so the return value is whatever
      // myCurrentSolution holds once Create returns.
      VSConnectivity.ApplicationObject.Solution.Create(directory, filename);
      return GetCurrentSolution();
    }

    public override ISolution OpenSolution(string solutionFilePath)
    {
      VSConnectivity.ApplicationObject.Solution.Open(solutionFilePath);
      return GetCurrentSolution();
    }

    public override void CloseSolution(ISolution solution)
    {
      // Any solution other than the current one is ignored; the current one is closed without
      // saving.
      if (solution == GetCurrentSolution())
      {
        VSConnectivity.ApplicationObject.Solution.Close(false);
      }
    }

    #endregion
    #region Events
    
    /// <summary>
    /// Listeners subscribe to these one at a time or all at once through AddListener.
    /// </summary>
    public override event SolutionOpenedEventHandler SolutionOpened;
    
    public override event SolutionBeforeCloseEventHandler SolutionBeforeClose;
    
    public override event ProjectAddedEventHandler ProjectAdded;
    
    public override event ProjectRemovedEventHandler ProjectRemoved;
    
    public override event ProjectRenamedEventHandler ProjectRenamed;
    
    public override event ItemAddedEventHandler ItemAdded;
    
    public override event ItemRemovedEventHandler ItemRemoved;
    
    public override event ItemRenamedEventHandler ItemRenamed;
    
    public override event ReferenceAddedEventHandler ReferenceAdded;
    
    public override event ReferenceRemovedEventHandler ReferenceRemoved;
    
    public override event ExternalChangeEventHandler ExternalChange;
    
    public override event ItemMovedEventHandler ItemMoved;
    
    public override event ProjectOutputChangedHandler ProjectOutputChanged;
    
    #endregion
    
    /// <summary>
    /// Subscribes each listener callback. RemoveListener must receive the same listener object to
    /// unhook them.
    /// </summary>
    public override void AddListener(ProjectEventListener listener)
    {
      SolutionOpened += new SolutionOpenedEventHandler(listener.OnSolutionOpened);
      SolutionBeforeClose += new SolutionBeforeCloseEventHandler(listener.OnSolutionBeforeClose);
      ProjectAdded += new ProjectAddedEventHandler(listener.OnProjectAdded);
      ProjectRemoved += new ProjectRemovedEventHandler(listener.OnProjectRemoved);
      ProjectRenamed += new ProjectRenamedEventHandler(listener.OnProjectRenamed);
      ItemAdded += new ItemAddedEventHandler(listener.OnItemAdded);
      ItemRemoved += new ItemRemovedEventHandler(listener.OnItemRemoved);
      ItemRenamed += new ItemRenamedEventHandler(listener.OnItemRenamed);
      ReferenceAdded += new ReferenceAddedEventHandler(listener.OnReferenceAdded);
      ReferenceRemoved += new ReferenceRemovedEventHandler(listener.OnReferenceRemoved);
      ExternalChange += new ExternalChangeEventHandler(listener.OnExternalChange);
      ProjectOutputChanged += new ProjectOutputChangedHandler(listener.OnProjectOutputChanged);
      ItemMoved += new ItemMovedEventHandler(listener.OnItemMoved);
    }

    public override void RemoveListener(ProjectEventListener listener)
    {
      SolutionOpened -= new SolutionOpenedEventHandler(listener.OnSolutionOpened);
      SolutionBeforeClose -= new SolutionBeforeCloseEventHandler(listener.OnSolutionBeforeClose);
      ProjectAdded -= new ProjectAddedEventHandler(listener.OnProjectAdded);
      ProjectRemoved -= new ProjectRemovedEventHandler(listener.OnProjectRemoved);
      ProjectRenamed -= new ProjectRenamedEventHandler(listener.OnProjectRenamed);
      ItemAdded -= new ItemAddedEventHandler(listener.OnItemAdded);
      ItemRemoved -= new ItemRemovedEventHandler(listener.OnItemRemoved);
      ItemRenamed -= new ItemRenamedEventHandler(listener.OnItemRenamed);
      ReferenceAdded -= new ReferenceAddedEventHandler(listener.OnReferenceAdded);
      ReferenceRemoved -= new ReferenceRemovedEventHandler(listener.OnReferenceRemoved);
      ExternalChange -= new ExternalChangeEventHandler(listener.OnExternalChange);
      ProjectOutputChanged -= new ProjectOutputChangedHandler(listener.OnProjectOutputChanged);
      ItemMoved -= new ItemMovedEventHandler(listener.OnItemMoved);
    }

    public override void OnShellStartup()
    {
      // For a solution already connected when the shell starts up, runs the open sequence
      // (handlers and the startup visitor) under the write lock; it does nothing when no solution
      // is open.
      if (myCurrentSolution != null)
      {
        using (WriteLockCookie.Create())
        {
          DoOpenSolution();
        }
      }
    }

    private void OnBuildProjConfigDone(string Project, string ProjectConfig, string Platform, string SolutionConfig, bool Success)
    {
      // Only successful builds with a solution open are handled. The project path's file name
      // without its extension is matched against each VSProject's Name; for example,
      // src\App.csproj gives App, and every project named App is notified. A malformed path is
      // ignored.
      if (myCurrentSolution == null)
      {
        return;
      }
      if (!Success)
      {
        return;
      }
      string projectName = null;
      try
      {
        projectName = Path.GetFileNameWithoutExtension(Project);
      }
      catch(ArgumentException){} // un-well-formed project path
      if (projectName != null)
      {
        foreach (VSProject project in myCurrentSolution.GetAllVSProjects())
        {
          if (project.Name == projectName)
          {
            project.OnBuildCompleted(ProjectConfig, Platform);
          }
        }
      }
    }
    #region IVsSolutionEvents Members

    /// <summary>
    /// Returning 0 (S_OK) lets Visual Studio proceed; callbacks with no model work only acknowledge
    /// the event.
    /// </summary>
    public int OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
    {
      return 0;
    }

    /// <summary>
    /// Runs whether the project is being removed or only closed; either way it leaves the model.
    /// </summary>
    public int OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
    {
      OnVsProjectRemoved(pHierarchy);
      return 0;
    }

    public int OnAfterClosingChildren(IVsHierarchy pHierarchy)
    {
      return 0;
    }

    public int OnBeforeCloseSolution(object pUnkReserved)
    {
      OnBeforeCloseVsSolution();
      return 0;
    }

    public int OnAfterMergeSolution(object pUnkReserved)
    {
      return 0;
    }

    /// <summary>
    /// pfCancel is left untouched, so unloading is never vetoed.
    /// </summary>
    public int OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
    {
      return 0;
    }

    /// <summary>
    /// pfCancel is left untouched, so closing the solution is never vetoed.
    /// </summary>
    public int OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
    {
      return 0;
    }

    /// <summary>
    /// Projects opened while no solution is connected are skipped. Projects already loaded when a
    /// solution connects are picked up by the enumeration in CreateProjectsFromVSSolution.
    /// </summary>
    public int OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
    {
      if (myCurrentSolution != null)
      {
        OnVsProjectAdded(pHierarchy);
      }
      return 0;
    }

    public int OnAfterCloseSolution(object pUnkReserved)
    {
      OnAfterCloseVsSolution();
      return 0;
    }

    public int OnBeforeOpeningChildren(IVsHierarchy pHierarchy)
    {
      return 0;
    }

    public int OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
    {
      return 0;
    }

    public int OnAfterOpeningChildren(IVsHierarchy pHierarchy)
    {
      return 0;
    }

    public int OnBeforeClosingChildren(IVsHierarchy pHierarchy)
    {
      return 0;
    }

    /// <summary>
    /// Builds the model for the newly opened solution through OnAfterOpenVsSolution.
    /// </summary>
    public int OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
    {
      OnAfterOpenVsSolution();
      return 0;
    }

    public int OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
    {
      return 0;
    }

    #endregion
    #region static methods

    /// <summary>
    /// Returns null when the shell's project manager is another implementation.
    /// </summary>
    public static new VSProjectManager GetInstance()
    {
      return Shell.Shell.Instance.ProjectManager as VSProjectManager;
    }

    /// <summary>
    /// Creates a file item under the missing-items holder project; it returns null when no instance
    /// is registered.
    /// </summary>
    public static IProjectItem GetMissingProjectItem(string fileName)
    {
      VSProjectManager instance = GetInstance();
      if (instance != null)
      {
        return instance.myMissingItemsHolderProject.CreateProjectFile(fileName);
      }
      return null;
    }

    #endregion

    private uint mySolutionEventsCookie;
    private uint myTrackProjectDocumentsEventsCookie;

    /// <summary>
    /// Invoked directly rather than through RaiseEventAndHandleExceptions, so an exception from a
    /// subscriber reaches the caller.
    /// </summary>
    internal void NotifyProjectOutputChanged(IProject project)
    {
      if (ProjectOutputChanged != null)
      {
        ProjectOutputChanged(project);
      }
    }


    /// <summary>
    /// Also serves as the file manager's ExternalChange handler while a solution is open; like the
    /// method above, it invokes subscribers directly.
    /// </summary>
    internal void NotifyExternalChange(IProjectModelElement changedElement)
    {
      if (ExternalChange != null)
      {
        ExternalChange(changedElement);
      }
    }

    internal void MoveItem(VSProjectItem projectItemToMove, VSProjectItem newParent, string newLocation) 
    {
      // The old parent is captured before MoveTo, so ItemMoved receives both the moved item and
      // where it came from. OnAfterRenameFile calls this under the write lock.
      IProjectItem oldParent = projectItemToMove.GetParent();
      projectItemToMove.MoveTo(newParent, newLocation);
      EventUtil.RaiseEventAndHandleExceptions(ItemMoved, new object[] { projectItemToMove, oldParent });
    }

    #region IVsTrackProjectDocumentsEvents2 Members

    public void OnBeforeRenameFile(string oldName, string newName)
    {
      // First half of a rename: remembers which DTE item sits at the old path, so
      // OnAfterRenameFile can still identify it by that path.
      ProjectItem pji = myCurrentSolution.FindVsProjectItem(oldName);
      if (pji != null)
        myOldPathToProjectItemMap[oldName] = pji;
    }
    public void OnAfterRenameFile(string oldName, string newName)
    {
      // Second half: takes the remembered item, finds the DTE item at the new path, and moves our
      // model item under the model object for the new item's collection parent. Nothing changes
      // unless both DTE items and both model objects resolve.
      ProjectItem oldProjectItem = (ProjectItem) myOldPathToProjectItemMap[oldName];
      myOldPathToProjectItemMap.Remove(oldName);
      ProjectItem newProjectItem = myCurrentSolution.FindVsProjectItem(newName);

      if (oldProjectItem != null && newProjectItem != null)
      {
        VSProjectItem ourOldItem = GetProjectItemByVSProjectItemInternal(oldProjectItem);
        if (ourOldItem != null)
        {
          // The parent may be a Project or a folder ProjectItem, and
          // GetProjectItemByVSProjectItemInternal accepts either.
          object newProjectItemParent = newProjectItem.Collection.Parent;
          VSProjectItem ourParent = GetProjectItemByVSProjectItemInternal(newProjectItemParent);
          if (ourParent != null)
          {
            using (WriteLockCookie.Create())
            {
              MoveItem(ourOldItem, ourParent, newName);
            }
          }
        }
      }
    }

    public int OnAfterRenameDirectories(int cProjects, int cDirs, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgszMkOldNames, string[] rgszMkNewNames, VSRENAMEDIRECTORYFLAGS[] rgFlags)
    {
      // Directory renames are acknowledged without updating the model.
      return NativeMethods.S_OK;
    }

    public int OnQueryRenameFiles(IVsProject pProject, int cFiles, string[] rgszMkOldNames, string[] rgszMkNewNames, VSQUERYRENAMEFILEFLAGS[] rgFlags, VSQUERYRENAMEFILERESULTS[] pSummaryResult, VSQUERYRENAMEFILERESULTS[] rgResults)
    {
      try
      {
        // For each pair, a file whose name part changes ends the whole loop at once, leaving later
        // pairs unrecorded. Directories, and files that keep their name (a move between folders),
        // are recorded for the after phase. Example: a\X.cs → b\X.cs is recorded, while a\X.cs →
        // a\Y.cs returns immediately.
        for (int i = 0; i < rgszMkOldNames.Length; ++i)
        {
          String oldName = rgszMkOldNames[i];
          String newName = rgszMkNewNames[i];

          if (!Directory.Exists(oldName) && Path.GetFileName(oldName) != Path.GetFileName(newName))
          {
            return NativeMethods.S_OK;
          }

          OnBeforeRenameFile(oldName, newName);
        }
      }
      catch(Exception e)
      {
        Logger.LogException(e);
      }
      return NativeMethods.S_OK;
    }

    public int OnQueryRemoveDirectories(IVsProject pProject, int cDirectories, string[] rgpszMkDocuments, VSQUERYREMOVEDIRECTORYFLAGS[] rgFlags, VSQUERYREMOVEDIRECTORYRESULTS[] pSummaryResult, VSQUERYREMOVEDIRECTORYRESULTS[] rgResults)
    {
      return NativeMethods.S_OK;
    }

    public int OnAfterSccStatusChanged(int cProjects, int cFiles, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgpszMkDocuments, uint[] rgdwSccStatus)
    {
      return NativeMethods.S_OK;
    }

    public int OnAfterAddDirectoriesEx(int cProjects, int cDirectories, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgpszMkDocuments, VSADDDIRECTORYFLAGS[] rgFlags)
    {
      return NativeMethods.S_OK;
    }

    public int OnQueryRenameDirectories(IVsProject pProject, int cDirs, string[] rgszMkOldNames, string[] rgszMkNewNames, VSQUERYRENAMEDIRECTORYFLAGS[] rgFlags, VSQUERYRENAMEDIRECTORYRESULTS[] pSummaryResult, VSQUERYRENAMEDIRECTORYRESULTS[] rgResults)
    {
      return NativeMethods.S_OK;
    }

    public int OnAfterRenameFiles(int cProjects, int cFiles, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgszMkOldNames, string[] rgszMkNewNames, VSRENAMEFILEFLAGS[] rgFlags)
    {
      try
      {
        // Applies the same filter as OnQueryRenameFiles, so only pairs recorded there are
        // replayed.
        for(int i=0; i<rgszMkOldNames.Length; ++i)
        {
          String oldName = rgszMkOldNames[i];
          String newName = rgszMkNewNames[i];

          if (!Directory.Exists(oldName) && Path.GetFileName(oldName) != Path.GetFileName(newName))
          {
            return NativeMethods.S_OK;
          }

          OnAfterRenameFile(oldName, newName);
        }
        // Runs only after a complete pass; an early return or an exception leaves entries behind
        // until the next batch or solution open.
        myOldPathToProjectItemMap.Clear();
      }
      catch(Exception e)
      {
        Logger.LogException(e);
      }
      return NativeMethods.S_OK;
    }

    public int OnAfterRemoveFiles(int cProjects, int cFiles, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgpszMkDocuments, VSREMOVEFILEFLAGS[] rgFlags)
    {
      // Removals, additions and source-control changes are acknowledged here without any model
      // work.
      return NativeMethods.S_OK;
    }

    public int OnQueryRemoveFiles(IVsProject pProject, int cFiles, string[] rgpszMkDocuments, VSQUERYREMOVEFILEFLAGS[] rgFlags, VSQUERYREMOVEFILERESULTS[] pSummaryResult, VSQUERYREMOVEFILERESULTS[] rgResults)
    {
      return NativeMethods.S_OK;
    }

    public int OnAfterAddFilesEx(int cProjects, int cFiles, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgpszMkDocuments, VSADDFILEFLAGS[] rgFlags)
    {
      return NativeMethods.S_OK;
    }

    public int OnQueryAddFiles(IVsProject pProject, int cFiles, string[] rgpszMkDocuments, VSQUERYADDFILEFLAGS[] rgFlags, VSQUERYADDFILERESULTS[] pSummaryResult, VSQUERYADDFILERESULTS[] rgResults)
    {
      return NativeMethods.S_OK;
    }

    public int OnQueryAddDirectories(IVsProject pProject, int cDirectories, string[] rgpszMkDocuments, VSQUERYADDDIRECTORYFLAGS[] rgFlags, VSQUERYADDDIRECTORYRESULTS[] pSummaryResult, VSQUERYADDDIRECTORYRESULTS[] rgResults)
    {
      return NativeMethods.S_OK;
    }

    public int OnAfterRemoveDirectories(int cProjects, int cDirectories, IVsProject[] rgpProjects, int[] rgFirstIndices, string[] rgpszMkDocuments, VSREMOVEDIRECTORYFLAGS[] rgFlags)
    {
      return NativeMethods.S_OK;
    }

    #endregion

    /// <summary>
    /// No configuration is applied here; the Solution element is read through the shell in
    /// CreateAndInitializeNewSolution.
    /// </summary>
    public void ConfigureFromXml(XmlElement element)
    {
    }
  }
  
}
