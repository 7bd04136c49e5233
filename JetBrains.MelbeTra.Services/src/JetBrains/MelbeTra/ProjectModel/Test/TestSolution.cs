/*
 * A solution for tests that is held wholly in memory. Its constructor registers the caches,
 * managers and settings components it needs, then the other solution components, and it keeps its
 * projects in a plain list. Projects come from CreateProject, from AddProject, which reads a
 * project file through TestProjectManager, or, in CreateFromDirectory, from every file under a
 * folder. Each project's item events are raised again as the solution's own events, and once
 * IsOpened holds they also become project model changes. OpenSolution lets visitor components
 * prepare, walks the solution, marks it opened and announces every project as added; CloseSolution
 * only notifies the components.
 */
using System.Collections;
using System.IO;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util.Events;

namespace JetBrains.MelbeTra.ProjectModel.Test
{
  public class TestSolution : SolutionBase, ISolution
  {
    private string mySolutionFilePath;

    /// <summary>
    /// Projects in creation order. GetProject and FindProjectItem search it in that order, so the
    /// first match wins, and GetTopLevelProjects copies it.
    /// </summary>
    private ArrayList myProjects = new ArrayList();

    /// <summary>
    /// Each SetInstance call registers an implementation under the type it is looked up by, such as
    /// PsiManager.GetInstance(solution) in the tests.
    /// </summary>
    public TestSolution(string solutionFilePath)
    {
      mySolutionFilePath = solutionFilePath;

      SetInstance(typeof (Psi.Impl.Caches.IModuleManager), new Psi.Impl.Caches.ModuleManager(this));
      SetInstance(typeof (Psi.PsiManager), new Psi.Impl.PsiManagerImpl(this));
      SetInstance(typeof (Psi.Impl.Caches.SymbolCache), new Psi.Impl.Caches.SymbolCache(this));
      SetInstance(typeof (Psi.Caches.WordIndex), new Psi.Impl.Caches.WordIndexImpl(this));
      SetInstance(typeof (Psi.Impl.Caches.IPersistenceManager), new Psi.Impl.Caches.PersistenceManager(this));
      SetInstance(typeof (Settings.SolutionSettingsProvider), new Settings.Impl.SolutionSettingsComponent());
      SetInstance(typeof (CodeInsight.Editor.Actions.CodeCompletion.CompletionStatisticsManager), new CodeInsight.Editor.Actions.CodeCompletion.CompletionStatisticsManager());
      SetInstance(typeof (SolutionDiagnostics), new SolutionDiagnosticsImpl());
      
      myComponentsInstantiated = true;
      // The attributed solution components of the assemblies the shell has loaded join them.
      InitializeComponents();
    }

    /// <summary>
    /// Depth first: a folder's own files come before those of its subfolders, and every file is
    /// taken whatever its extension.
    /// </summary>
    private static void CollectFiles(string dir, ArrayList files)
    {
      foreach (string file in Directory.GetFiles(dir, "*.*"))
      {
        files.Add(file);
      }
      foreach (string subdir in Directory.GetDirectories(dir))
      {
        CollectFiles(subdir, files);
      }
    }

    /// <summary>
    /// The project is built with false where CreateProject passes true, and it goes into the list
    /// directly. It therefore gets no item handlers, no project components, no ProjectAdded event
    /// and no visitor walk.
    /// </summary>
    public static TestSolution CreateFromDirectory(DirectoryInfo directory)
    {
      // The solution file path is the fixed text TestSolution, not a file on disk.
      TestSolution result = new TestSolution("TestSolution");

      TestProject project = new TestProject(result, "TestProject", false);
      result.myProjects.Add(project);

      ArrayList files = new ArrayList();
      CollectFiles(directory.FullName, files);
      foreach (string fileName in files)
      {
        project.CreateProjectFile(fileName);
      }

      return result;
    }

    #region ISolution Members

    /// <summary>
    /// The handlers are attached and the project is listed before the components are added and the
    /// event is raised, so listeners can already find the project through GetProject.
    /// </summary>
    public override IProject CreateProject(string name)
    {
      TestProject project = new TestProject(this, name, true);
      project.ItemAdded += new ItemAddedEventHandler(testProject_ItemAdded);
      project.ItemRemoved += new ItemRemovedEventHandler(testProject_ItemRemoved);
      myProjects.Add(project);
      AddProjectComponents(project);

      // The visitor walk runs only when there is a subscriber; without one the project is neither
      // announced nor visited.
      if (ProjectAdded != null)
      {
        SolutionVisitor projectVisitor = new SolutionVisitor();
        EventUtil.RaiseEventAndHandleExceptions(ProjectAdded, project, projectVisitor);
      
        // Listeners get the visitor first; the project is then walked with it as a task that
        // cannot be cancelled.
        new SimpleTaskExecutor().ExecuteTaskNonCancelable(
         new VisitSolutionAction(project, projectVisitor).Task,
         ResourcesMessages.GetLoadingProject());
      }

      return project;
    }

    public override IProject GetProject(string name)
    {
      foreach (IProject project in myProjects)
      {
        if (project.Name == name)
        {
          return project;
        }
      }
      return null;
    }

    /// <summary>
    /// A new array on each call, so changes to it do not reach the list.
    /// </summary>
    public override IProject[] GetTopLevelProjects()
    {
      return (IProject[]) myProjects.ToArray(typeof (IProject));
    }

    /// <summary>
    /// A project named after its file, with the files and references TestProjectManager reads from
    /// it.
    /// </summary>
    public override IProject AddProject(string projectFilePath)
    {
      // CreateProject raises ProjectAdded and runs its walk before the file is read, so at that
      // point the project has no files or references yet.
      TestProject project = (TestProject) CreateProject(Path.GetFileNameWithoutExtension(projectFilePath));
      TestProjectManager.ReadProjectFile(project, projectFilePath);
      return project;
    }

    public override string SolutionFilePath
    {
      get { return mySolutionFilePath; }
    }

    /// <summary>
    /// Each project is asked in turn; the first one whose GetSubItem finds the location supplies
    /// the item.
    /// </summary>
    public override IProjectItem FindProjectItem(string location)
    {
      foreach (IProject project in myProjects)
      {
        IProjectItem projectItem = project.GetSubItem(location);
        if (projectItem != null)
        {
          return projectItem;
        }
      }
      return null;
    }

    public override void RemoveProject(IProject project)
    {}

    #endregion

    #region Event handling

    /// <summary>
    /// TestProjectManager.CreateSolution subscribes to this and passes it on.
    /// </summary>
    public event ProjectAddedEventHandler ProjectAdded;

    public event ItemAddedEventHandler ItemAdded;

    public event ItemRemovedEventHandler ItemRemoved;

    #endregion

    #region Implementation of ISolutionViewer

    /// <summary>
    /// Once the solution is open, the change provider tells the item added and the item removed.
    /// </summary>
    private void testProject_ItemAdded(IProjectItem prjItem)
    {
      EventUtil.RaiseEventAndHandleExceptions(ItemAdded, prjItem);
      // CreateAddedChange gets 0 here, where OpenSolution passes OPENING_SOLUTION, so an item
      // added later carries no opening flag.
      if (IsOpened)
        OnProjectModelChanged(CreateAddedChange(prjItem, 0));
    }

    private void testProject_ItemRemoved(IProjectItem prjItem)
    {
      EventUtil.RaiseEventAndHandleExceptions(ItemRemoved, prjItem);
      if (IsOpened)
        OnProjectModelChanged(new ProjectItemChange(prjItem, ProjectModelChange.REMOVED));
    }

    #endregion

    #region ISolutionLoader Members

    public void OpenSolution()
    {
      StartupSolutionVisitor startupVisitor = new StartupSolutionVisitor();

      foreach (IComponent component in GetComponents())
      {
        // Only the components that take part in the walk get the visitor.
        ISolutionVisitorComponent component0 = component as ISolutionVisitorComponent;
        if (component0 != null)
          component0.SolutionBeforeOpened(startupVisitor);
      }

      new SimpleTaskExecutor().ExecuteTaskNonCancelable(
        new VisitSolutionAction(this, startupVisitor).Task,
        ResourcesMessages.GetLoadingSolution());
      // AfterSolutionOpened follows the walk, so the change below is sent for a solution that is
      // already open.
      AfterSolutionOpened();

      // The change provider tells the opened solution: its projects and their items, added.
      ProjectModelChange opening = new ProjectModelChange(this, ProjectModelChange.ADDED | ProjectModelChange.OPENING_SOLUTION);
      // One parent change flagged ADDED and OPENING_SOLUTION, with one child per project, goes out
      // as a single notification.
      foreach (IProject project in myProjects)
        opening.AddChild(CreateAddedChange(project, ProjectModelChange.OPENING_SOLUTION));
      OnProjectModelChanged(opening);
    }

    /// <summary>
    /// The components are told; the settings of a test solution are not saved.
    /// </summary>
    public void CloseSolution()
    {
      NotifyBeforeSolutionClosed();
    }

    #endregion

    /// <summary>
    /// Fixed text, whatever SolutionFilePath holds.
    /// </summary>
    public override string Name
    {
      get { return "TestSolution"; }
    }

    /// <summary>
    /// Every project is in the one flat list, so all projects and the top-level ones are the same.
    /// </summary>
    public override IProject[] GetAllProjects()
    {
      return GetTopLevelProjects();
    }
  }
}
