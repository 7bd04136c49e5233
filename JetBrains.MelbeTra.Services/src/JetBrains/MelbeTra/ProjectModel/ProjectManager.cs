/*
 * Defines an abstract base for the project manager: solution creation, opening, closing and
 * lookup, project-path resolution, listeners, change events, named variables and startup,
 * initialization and disposal hooks. Every member is abstract, so a subclass supplies all behavior
 * and this type adds no state or call order of its own.
 */
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.ProjectModel
{
  /// <summary>
  /// Re-declares the members of both interfaces as abstract so callers can hold this base type
  /// while each subclass implements them.
  /// </summary>
  public abstract class ProjectManager : IProjectManager, ISessionPersistence
  {
    public abstract string GetVariableValue(string varName);
    public abstract ISolution[] GetSolutions();
    public abstract ISolution GetCurrentSolution();
    public abstract ISolution CreateSolution(string solutionFilePath);
    public abstract ISolution OpenSolution(string solutionFilePath);
    public abstract void CloseSolution(ISolution solution);
    /// <summary>
    /// Takes the project path as an array of segments rather than one string and returns the
    /// project item found for it.
    /// </summary>
    public abstract IProjectItem EnsureProjectPathExists(string[] projPath);
    public abstract void AddListener(ProjectEventListener listener);
    public abstract void RemoveListener(ProjectEventListener listener);
    public abstract event SolutionOpenedEventHandler SolutionOpened;
    public abstract event SolutionBeforeCloseEventHandler SolutionBeforeClose;
    public abstract event ProjectAddedEventHandler ProjectAdded;
    public abstract event ProjectRemovedEventHandler ProjectRemoved;
    public abstract event ProjectRenamedEventHandler ProjectRenamed;
    public abstract event ItemAddedEventHandler ItemAdded;
    public abstract event ItemRemovedEventHandler ItemRemoved;
    public abstract event ItemRenamedEventHandler ItemRenamed;
    public abstract event ItemMovedEventHandler ItemMoved;
    public abstract event ReferenceAddedEventHandler ReferenceAdded;
    public abstract event ReferenceRemovedEventHandler ReferenceRemoved;
    public abstract event ExternalChangeEventHandler ExternalChange;
    public abstract event ProjectOutputChangedHandler ProjectOutputChanged;
    public abstract void OnShellStartup();
    public abstract void Init();
    public abstract void Dispose();
    public abstract void SetVariableValue(string varName, string varValue);
  }
}
