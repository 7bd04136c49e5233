using System.Runtime.CompilerServices;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util.Events;

namespace JetBrains.MelbeTra.ProjectModel.Test
{
  /// <summary>
  /// In-memory project manager that holds at most one solution at a time and forwards that
  /// solution's project and item events to its own listeners.
  /// </summary>
  public class TestProjectManager : ProjectManager
  {
    private TestSolution myCurrentSolution;
    
    public TestProjectManager(IShell shell)
    {
    }

    #region IProjectManager Members

    public override IProjectItem EnsureProjectPathExists(string[] projPath)
    {
      return null;
    }

    /// <summary>
    /// Only these six listener handlers are wired. Removal, rename, move, external-change and
    /// output-change events reach no listener through this method.
    /// </summary>
    public override void AddListener(ProjectEventListener listener)
    {
      ProjectAdded += new ProjectAddedEventHandler(listener.OnProjectAdded);
      ItemAdded += new ItemAddedEventHandler(listener.OnItemAdded);
      ReferenceAdded += new ReferenceAddedEventHandler(listener.OnReferenceAdded);
      ReferenceRemoved += new ReferenceRemovedEventHandler(listener.OnReferenceRemoved);
      SolutionOpened += new SolutionOpenedEventHandler(listener.OnSolutionOpened);
      SolutionBeforeClose += new SolutionBeforeCloseEventHandler(listener.OnSolutionBeforeClose);
    }

    /// <summary>
    /// A new delegate removes the one added earlier, because delegate equality compares the target
    /// and method rather than the instance.
    /// </summary>
    public override void RemoveListener(ProjectEventListener listener)
    {
      ProjectAdded -= new ProjectAddedEventHandler(listener.OnProjectAdded);
      ItemAdded -= new ItemAddedEventHandler(listener.OnItemAdded);
      ReferenceAdded -= new ReferenceAddedEventHandler(listener.OnReferenceAdded);
      ReferenceRemoved -= new ReferenceRemovedEventHandler(listener.OnReferenceRemoved);
      SolutionOpened -= new SolutionOpenedEventHandler(listener.OnSolutionOpened);
      SolutionBeforeClose -= new SolutionBeforeCloseEventHandler(listener.OnSolutionBeforeClose);
    }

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

    public override string GetVariableValue(string varName)
    {
      return null;
    }

    public override void SetVariableValue(string varName, string varValue)
    {}

    #endregion

    /// <summary>
    /// Components get SolutionBeforeOpened before listeners get SolutionOpened with the same
    /// visitor. The visitor walks the solution only after both have seen it.
    /// </summary>
    public void OnSolutionOpened(TestSolution solution)
    {
      StartupSolutionVisitor startupVisitor = new StartupSolutionVisitor();
      startupVisitor.ProgressIndicator = NullProgressIndicator.INSTANCE;
      solution.SolutionBeforeOpened(startupVisitor);
      EventUtil.RaiseEventAndHandleExceptions(SolutionOpened, solution, startupVisitor);
      solution.Accept(startupVisitor);
    }

    /// <summary>
    /// Listeners are told before the components' SolutionBeforeClosed runs.
    /// </summary>
    public void OnSolutionClosed(TestSolution solution)
    {
      EventUtil.RaiseEventAndHandleExceptions(SolutionBeforeClose, solution);

      solution.SolutionBeforeClosed();
    }

    internal void OnItemAdded(IProjectItem prjItem)
    {
      EventUtil.RaiseEventAndHandleExceptions(ItemAdded, prjItem);
    }

    internal void OnReferenceAdded(IProject project, IModuleReference reference)
    {
      // ReferenceAdded takes a progress indicator. The null indicator is passed because no
      // progress is shown here.
      EventUtil.RaiseEventAndHandleExceptions(ReferenceAdded, project, reference, NullProgressIndicator.INSTANCE);
    }

    internal void OnReferenceRemoved(IProject project, IModuleReference reference)
    {
      EventUtil.RaiseEventAndHandleExceptions(ReferenceRemoved, project, reference);
    }

    public override ISolution[] GetSolutions()
    {
      // The current solution; none when no solution is current.
      return myCurrentSolution == null ? new ISolution[0] : new ISolution[] {myCurrentSolution};
    }

    public override ISolution GetCurrentSolution()
    {
      return myCurrentSolution;
    }

    /// <summary>
    /// The manager subscribes to the new solution so its item and project events reach this
    /// manager's listeners. CloseSolution removes both subscriptions.
    /// </summary>
    public override ISolution CreateSolution(string solutionFilePath)
    {
      myCurrentSolution = new TestSolution(solutionFilePath);
      myCurrentSolution.ItemAdded += new ItemAddedEventHandler(myCurrentSolution_ItemAdded);
      myCurrentSolution.ProjectAdded += new ProjectAddedEventHandler(myCurrentSolution_ProjectAdded);
      return myCurrentSolution;
    }

    public override ISolution OpenSolution(string solutionFilePath)
    {
      return null;
    }

    /// <summary>
    /// This acts on the current solution whatever is passed in. With no current solution it throws
    /// NullReferenceException.
    /// </summary>
    public override void CloseSolution(ISolution solution)
    {
      myCurrentSolution.CloseSolution();
      myCurrentSolution.ItemAdded -= new ItemAddedEventHandler(myCurrentSolution_ItemAdded);
      myCurrentSolution.ProjectAdded -= new ProjectAddedEventHandler(myCurrentSolution_ProjectAdded);
      myCurrentSolution = null;
    }

    #region Implementation of ISolutionViewer

    private void myCurrentSolution_ProjectAdded(IProject prj, ISolutionVisitor projectVisitor)
    {
      EventUtil.RaiseEventAndHandleExceptions(ProjectAdded, prj, projectVisitor);
    }

    private void myCurrentSolution_ItemAdded(IProjectItem prjItem)
    {
      EventUtil.RaiseEventAndHandleExceptions(ItemAdded, prjItem);
    }

    #endregion

    #region ISolutionLoader Members

    public override void OnShellStartup()
    {}

    public override void Init()
    {}

    public override void Dispose()
    {}

    #endregion
  }

}
