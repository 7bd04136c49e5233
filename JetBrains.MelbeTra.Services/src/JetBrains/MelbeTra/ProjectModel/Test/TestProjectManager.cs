/*
 * Stands in for the project manager in tests. It holds at most one TestSolution, builds it either
 * empty or from a .sln file and its C# project files, and passes that solution's item and project
 * events on through the manager's own events. CreateSolution makes a solution current and
 * subscribes to it; CloseSolution closes it, unsubscribes, disposes it and clears it, so the two
 * are used in pairs. OpenSolution reads the .sln line by line and creates every project, then
 * reads each project file with ReadProjectFile so that project references can resolve to projects
 * listed later, and only then opens the solution. Listeners attach through AddListener, and
 * OnSolutionOpened and OnSolutionClosed run the solution's open and close steps around the events
 * they raise.
 */
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util.Events;

namespace JetBrains.MelbeTra.ProjectModel.Test
{
  /// <summary>
  /// Project manager whose only state is the single current TestSolution; variables, project path
  /// creation and the shell lifecycle calls do no work.
  /// </summary>
  public class TestProjectManager : ProjectManager
  {
    /// <summary>
    /// Set by CreateSolution and cleared by CloseSolution; it is null when no solution is current,
    /// and GetSolutions and GetCurrentSolution both read it.
    /// </summary>
    private TestSolution myCurrentSolution;
    
    /// <summary>
    /// The shell argument is not kept.
    /// </summary>
    public TestProjectManager(IShell shell)
    {
    }

    #region IProjectManager Members

    /// <summary>
    /// Returns null for any path, and no folders or items are created.
    /// </summary>
    public override IProjectItem EnsureProjectPathExists(string[] projPath)
    {
      return null;
    }

    /// <summary>
    /// Only these seven listener handlers are wired. Project removal, rename, move, external-change
    /// and output-change events reach no listener through this method.
    /// </summary>
    public override void AddListener(ProjectEventListener listener)
    {
      ProjectAdded += new ProjectAddedEventHandler(listener.OnProjectAdded);
      ItemAdded += new ItemAddedEventHandler(listener.OnItemAdded);
      ItemRemoved += new ItemRemovedEventHandler(listener.OnItemRemoved);
      ReferenceAdded += new ReferenceAddedEventHandler(listener.OnReferenceAdded);
      ReferenceRemoved += new ReferenceRemovedEventHandler(listener.OnReferenceRemoved);
      SolutionOpened += new SolutionOpenedEventHandler(listener.OnSolutionOpened);
      SolutionBeforeClose += new SolutionBeforeCloseEventHandler(listener.OnSolutionBeforeClose);
    }

    /// <summary>
    /// Detaches the same seven handlers that AddListener attached. Delegate removal matches on
    /// target object and method, so a newly built delegate for the same listener method removes the
    /// earlier one.
    /// </summary>
    public override void RemoveListener(ProjectEventListener listener)
    {
      ProjectAdded -= new ProjectAddedEventHandler(listener.OnProjectAdded);
      ItemAdded -= new ItemAddedEventHandler(listener.OnItemAdded);
      ItemRemoved -= new ItemRemovedEventHandler(listener.OnItemRemoved);
      ReferenceAdded -= new ReferenceAddedEventHandler(listener.OnReferenceAdded);
      ReferenceRemoved -= new ReferenceRemovedEventHandler(listener.OnReferenceRemoved);
      SolutionOpened -= new SolutionOpenedEventHandler(listener.OnSolutionOpened);
      SolutionBeforeClose -= new SolutionBeforeCloseEventHandler(listener.OnSolutionBeforeClose);
    }

    /// <summary>
    /// Raised by OnSolutionOpened with the solution and the startup visitor.
    /// </summary>
    public override event SolutionOpenedEventHandler SolutionOpened;

    /// <summary>
    /// Raised by OnSolutionClosed before the solution runs its own close step.
    /// </summary>
    public override event SolutionBeforeCloseEventHandler SolutionBeforeClose;

    /// <summary>
    /// Raised when the current solution reports a new project, through
    /// myCurrentSolution_ProjectAdded.
    /// </summary>
    public override event ProjectAddedEventHandler ProjectAdded;

    public override event ProjectRemovedEventHandler ProjectRemoved;

    public override event ProjectRenamedEventHandler ProjectRenamed;

    /// <summary>
    /// Raised both from OnItemAdded and from the current solution's ItemAdded, through
    /// myCurrentSolution_ItemAdded.
    /// </summary>
    public override event ItemAddedEventHandler ItemAdded;

    public override event ItemRemovedEventHandler ItemRemoved;

    public override event ItemRenamedEventHandler ItemRenamed;

    public override event ReferenceAddedEventHandler ReferenceAdded;

    public override event ReferenceRemovedEventHandler ReferenceRemoved;

    public override event ExternalChangeEventHandler ExternalChange;

    public override event ItemMovedEventHandler ItemMoved;

    public override event ProjectOutputChangedHandler ProjectOutputChanged;

    /// <summary>
    /// No variables are stored: every name yields null, and SetVariableValue below discards its
    /// value.
    /// </summary>
    public override string GetVariableValue(string varName)
    {
      return null;
    }

    public override void SetVariableValue(string varName, string varValue)
    {}

    #endregion

    /// <summary>
    /// The solution prepares the startup visitor before listeners receive it with SolutionOpened.
    /// The walk with Accept comes after both, so it runs only once listeners have had the visitor.
    /// The null progress indicator means the walk reports no progress.
    /// </summary>
    public void OnSolutionOpened(TestSolution solution)
    {
      StartupSolutionVisitor startupVisitor = new StartupSolutionVisitor();
      startupVisitor.ProgressIndicator = NullProgressIndicator.INSTANCE;
      solution.SolutionBeforeOpened(startupVisitor);
      EventUtil.RaiseEventAndHandleExceptions(SolutionOpened, solution, startupVisitor);
      solution.Accept(startupVisitor);
      solution.AfterSolutionOpened();
    }

    /// <summary>
    /// Listeners hear SolutionBeforeClose before the solution runs BeforeSolutionClosed.
    /// </summary>
    public void OnSolutionClosed(TestSolution solution)
    {
      EventUtil.RaiseEventAndHandleExceptions(SolutionBeforeClose, solution);

      solution.BeforeSolutionClosed();
    }

    /// <summary>
    /// Lets code in this assembly raise ItemAdded directly, besides the events passed on from the
    /// current solution.
    /// </summary>
    internal void OnItemAdded(IProjectItem prjItem)
    {
      EventUtil.RaiseEventAndHandleExceptions(ItemAdded, prjItem);
    }

    /// <summary>
    /// The event carries the null progress indicator, so handlers that report progress report
    /// nothing.
    /// </summary>
    internal void OnReferenceAdded(IProject project, IModuleReference reference)
    {
      EventUtil.RaiseEventAndHandleExceptions(ReferenceAdded, project, reference, NullProgressIndicator.INSTANCE);
    }

    /// <summary>
    /// Same as OnReferenceAdded, but the event is raised without a progress indicator argument.
    /// </summary>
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
    /// manager's listeners. CloseSolution removes the subscriptions.
    /// </summary>
    public override ISolution CreateSolution(string solutionFilePath)
    {
      // The TestSolution constructor registers the solution's components, so the new solution can
      // be used before any project is added.
      myCurrentSolution = new TestSolution(solutionFilePath);
      myCurrentSolution.ItemAdded += new ItemAddedEventHandler(myCurrentSolution_ItemAdded);
      myCurrentSolution.ItemRemoved += new ItemRemovedEventHandler(myCurrentSolution_ItemRemoved);
      myCurrentSolution.ProjectAdded += new ProjectAddedEventHandler(myCurrentSolution_ProjectAdded);
      return myCurrentSolution;
    }

    /// <summary>
    /// Reads a .sln and its C# projects (MSBuild or Visual Studio .NET 2003 project files): each
    /// project gets its compiled files, its assembly references and its references to the other
    /// projects, then the solution is opened.
    /// </summary>
    public override ISolution OpenSolution(string solutionFilePath)
    {
      // Project paths in the .sln are relative to the solution file's folder, so that folder is
      // made absolute first.
      string directory = Path.GetDirectoryName(Path.GetFullPath(solutionFilePath));
      TestSolution solution = (TestSolution) CreateSolution(solutionFilePath);
      // Maps each created TestProject to its project file path. A Hashtable gives no set order
      // when enumerated, and the two passes below do not depend on one.
      Hashtable projects = new Hashtable();
      using (StreamReader reader = new StreamReader(solutionFilePath))
      {
        for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
        {
          // Project("{type}") = "Name", "Folder\Name.csproj", "{guid}"
          string[] parts = line.Split('"');
          // Splitting the example line above on quotes gives nine parts: Project(, {type}, ") = ",
          // Name, ", ", Folder\Name.csproj, ", ", {guid} and an empty one. The name is part 3 and
          // the path is part 5. Other lines, lines with fewer than six parts and paths that don't
          // end in .csproj (in any case) are skipped.
          if (!line.StartsWith("Project(") || parts.Length < 6 || !parts[5].ToLower().EndsWith(".csproj"))
            continue;
          // Backslashes become the platform's separator so that Path.Combine builds a usable path
          // on systems that don't use backslash.
          string projectFilePath = Path.Combine(directory, parts[5].Replace('\\', Path.DirectorySeparatorChar));
          // CreateSolution subscribed to this solution, so each project created here raises the
          // solution's ProjectAdded, which reaches the manager's ProjectAdded.
          projects[solution.CreateProject(parts[3])] = projectFilePath;
        }
      }
      // All projects first, so a project reference finds a project listed later.
      foreach (DictionaryEntry project in projects)
        ReadProjectFile((TestProject) project.Key, (string) project.Value);
      // Opening comes after every project has its files and references, so the opening walk and
      // the change notice include them.
      solution.OpenSolution();
      return solution;
    }

    /// <summary>
    /// Adds the compiled files, the files of a registered project file type and the assembly
    /// references of a project file. A reference is found by its hint path, else in the runtime's
    /// folder.
    /// </summary>
    internal static void ReadProjectFile(TestProject project, string projectFilePath)
    {
      // The project records its file path; relative paths inside the file are resolved against the
      // file's own folder.
      project.myProjectFilePath = projectFilePath;
      string directory = Path.GetDirectoryName(projectFilePath);
      XmlDocument document = new XmlDocument();
      document.Load(projectFilePath);
      // GetElementsByTagName("*") lists every element at any depth in document order. Compile and
      // Reference items nested in MSBuild groups and the File and Reference elements of a 2003
      // file are therefore all found without walking the schema.
      foreach (XmlElement element in document.GetElementsByTagName("*"))
      {
        // GetAttribute returns an empty string, not null, for a missing attribute, so the Length
        // tests below need no null check.
        string include = element.GetAttribute("Include");
        // The branches are tried in order and the first match wins: compiled file, file of a
        // language-service type, assembly reference, project reference.
        if (element.LocalName == "Compile" || (element.LocalName == "File" && element.GetAttribute("BuildAction") == "Compile"))
          project.CreateProjectFile(ProjectPath(directory, element.LocalName == "File" ? element.GetAttribute("RelPath") : include));
        // A file of a type that a project file language service gives (XAML pages, ...).
        else if (include.Length > 0 && ProjectFileLanguageServiceManager.GetLanguageType(include, null) != null)
          project.CreateProjectFile(ProjectPath(directory, include));
        else if (element.LocalName == "Reference" && element.GetAttribute("Project").Length == 0)
        {
          // Null when the reference has no hint path in either form.
          string hintPath = HintPath(element);
          // The name is the text before the first comma of Include, so "System.Xml,
          // Culture=neutral" gives System.Xml; a 2003 file gives the name in AssemblyName.
          string name = include.Length > 0 ? include.Split(',')[0] : element.GetAttribute("AssemblyName");
          // Without a hint path the assembly is looked for beside the runtime's own core library;
          // System.Xml becomes System.Xml.dll in that folder.
          string path = hintPath != null ? ProjectPath(directory, hintPath)
            : Path.Combine(Path.GetDirectoryName(typeof (object).Assembly.Location), name + ".dll");
          // A reference whose file is not found adds nothing, and mscorlib is never added here.
          if (File.Exists(path) && name != "mscorlib")
            project.AddAssemblyReference(path);
        }
        else if (element.LocalName == "ProjectReference" || element.GetAttribute("Project").Length > 0)
        {
          // A project of the solution, by its project file's name.
          string name = include.Length > 0 ? Path.GetFileNameWithoutExtension(include.Replace('\\', '/')) : element.GetAttribute("Name");
          // Every other project of the solution with that name is added. Two projects sharing the
          // name both become references, and an unknown name adds none.
          foreach (IProject referenced in project.GetSolution().GetAllProjects())
            if (referenced != project && referenced.Name == name)
              project.AddProjectReference(referenced);
        }
      }
    }

    /// <summary>
    /// With directory /src/A and relative path ..\lib\x.dll, the backslash becomes the separator,
    /// Combine gives /src/A/../lib/x.dll and GetFullPath resolves it to /src/lib/x.dll.
    /// </summary>
    private static string ProjectPath(string directory, string relativePath)
    {
      return Path.GetFullPath(Path.Combine(directory, relativePath.Replace('\\', Path.DirectorySeparatorChar)));
    }

    /// <summary>
    /// The attribute of a 2003 project file, or the child element of an MSBuild one; null if none.
    /// </summary>
    private static string HintPath(XmlElement reference)
    {
      // An attribute that is present but empty counts as absent, and the child elements are
      // searched instead.
      if (reference.GetAttribute("HintPath").Length > 0)
        return reference.GetAttribute("HintPath");
      // Only direct children are searched; the first HintPath child wins and its text is returned
      // as it stands.
      foreach (XmlNode child in reference.ChildNodes)
        if (child.LocalName == "HintPath")
          return child.InnerText;
      return null;
    }

    /// <summary>
    /// Works on the current solution; the argument is not read. The solution closes while the
    /// manager is still subscribed, then the subscriptions are removed and the solution is
    /// disposed. The field is cleared last, so GetCurrentSolution returns null afterwards.
    /// </summary>
    public override void CloseSolution(ISolution solution)
    {
      myCurrentSolution.CloseSolution();
      myCurrentSolution.ItemAdded -= new ItemAddedEventHandler(myCurrentSolution_ItemAdded);
      myCurrentSolution.ItemRemoved -= new ItemRemovedEventHandler(myCurrentSolution_ItemRemoved);
      myCurrentSolution.ProjectAdded -= new ProjectAddedEventHandler(myCurrentSolution_ProjectAdded);
      // A closed solution's components are released, as the add-in's project manager does.
      myCurrentSolution.Dispose();
      myCurrentSolution = null;
    }

    #region Implementation of ISolutionViewer

    /// <summary>
    /// Passes the solution's project event on, with the visitor the solution supplied.
    /// </summary>
    private void myCurrentSolution_ProjectAdded(IProject prj, ISolutionVisitor projectVisitor)
    {
      EventUtil.RaiseEventAndHandleExceptions(ProjectAdded, prj, projectVisitor);
    }

    private void myCurrentSolution_ItemAdded(IProjectItem prjItem)
    {
      EventUtil.RaiseEventAndHandleExceptions(ItemAdded, prjItem);
    }

    private void myCurrentSolution_ItemRemoved(IProjectItem prjItem)
    {
      EventUtil.RaiseEventAndHandleExceptions(ItemRemoved, prjItem);
    }

    #endregion

    #region ISolutionLoader Members

    /// <summary>
    /// The shell lifecycle calls need no work in this manager.
    /// </summary>
    public override void OnShellStartup()
    {}

    public override void Init()
    {}

    public override void Dispose()
    {}

    #endregion
  }

}
