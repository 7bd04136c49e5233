/*
 * Opens the solution that SolutionFiles writes into a fresh temporary directory through
 * SolutionManager in the unit-test shell. It checks projects, items, references, PSI files,
 * caches, and the order in which solution and project components are called while the solution
 * opens and closes. The components at the end log each call into the shared static ourLog, and the
 * tests compare the positions of entries in it. The shell starts once for the fixture and loads
 * this assembly so the attributed components are found. Teardown releases the shell and deletes
 * the directory, and each test closes the solution it opened.
 */
using System.IO;
using System.Text;
using System.Xml;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;
using TheShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Services.Tests.ProjectModel
{
  /// <summary>
  /// A .sln on disk opened and closed through SolutionManager in the test shell, with solution and
  /// project components of this assembly loaded into the shell.
  /// </summary>
  [TestFixture]
  public class SolutionManagerTest
  {
    /// <summary>
    /// Static so components, which the shell creates rather than the tests, can append to it.
    /// </summary>
    internal static readonly StringBuilder ourLog = new StringBuilder();
    private string myDirectory;
    private string mySolutionPath;

    [OneTimeSetUp]
    public void SetUp()
    {
      TheShell.InitUnitTestModel();
      TheShell.Instance.Startup();
      // Loading this assembly is what lets the shell find the components declared below.
      TheShell.Instance.LoadAssemblies(typeof (SolutionManagerTest).Assembly);
      // A GUID-named directory, so every fixture run starts with fresh files.
      myDirectory = Path.Combine(Path.GetTempPath(), "solution-" + System.Guid.NewGuid().ToString("N"));
      mySolutionPath = SolutionFiles.Write(myDirectory);
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      TheShell.Release();
      Directory.Delete(myDirectory, true);
    }

    [Test]
    public void OpenedSolutionCallsOlderAndNewerComponentsInOrderAndClosesThem()
    {
      // Cleared first so entries from earlier tests do not disturb the position comparisons.
      ourLog.Length = 0;
      ISolution solution = SolutionManager.Instance.OpenSolution(new FileSystemPath(mySolutionPath), new SimpleTaskExecutor());

      IProject shapes = solution.GetProject("Shapes"), old = solution.GetProject("Old");
      Assert.AreEqual(2, solution.GetAllProjects().Length);
      Assert.IsNotNull(shapes.GetSubItem("Square.cs"));
      Assert.IsNotNull(old.GetSubItem("Shape.cs"));
      // Content files do not become items of the project.
      Assert.IsNull(old.GetSubItem("readme.txt"));
      // The last assembly reference of Old must resolve to a System.dll file, not just stay a
      // name.
      Assert.AreEqual("System.dll", Path.GetFileName(old.GetAssemblyReferences()[old.GetAssemblyReferences().Length - 1].Location));
      Assert.IsNotNull(PsiManager.GetInstance(solution).GetPsiFile(shapes.GetSubItem("Square.cs")));

      // The component of VSADDIN_UT is made under the test shell, the one of HOST_WITH_UI is not.
      Assert.IsNotNull(solution.GetComponent(typeof (NewerComponent)));
      // The configuration named in each component's attribute decides whether the test shell
      // creates it.
      Assert.IsNull(solution.GetComponent(typeof (UiComponent)));
      // Project components are created per project, so each project gets its own instance.
      Assert.AreNotSame(shapes.GetComponent(typeof (LoggingProjectComponent)), old.GetComponent(typeof (LoggingProjectComponent)));

      string log = ourLog.ToString();
      // IndexOf gives -1 when an entry is missing, so ">= 0" means present and ">" means logged
      // later. For example, older.visited must come after older.SolutionBeforeOpened, where its
      // handler is attached.
      Assert.That(log.IndexOf("older.SolutionBeforeOpened;"), Is.GreaterThanOrEqualTo(0), log);
      Assert.That(log.IndexOf("older.visited;"), Is.GreaterThan(log.IndexOf("older.SolutionBeforeOpened;")), log);
      Assert.That(log.IndexOf("newer.AfterSolutionOpened;"), Is.GreaterThan(log.IndexOf("older.visited;")), log);
      Assert.That(log.IndexOf("older.AfterSolutionOpened;"), Is.GreaterThan(log.IndexOf("older.visited;")), log);
      // Project opening is logged after the solution components have been told the solution
      // opened.
      Assert.That(log.IndexOf("Old.AfterProjectOpened;"), Is.GreaterThan(log.IndexOf("newer.AfterSolutionOpened;")), log);
      Assert.That(log.IndexOf("Shapes.AfterProjectOpened;"), Is.GreaterThanOrEqualTo(0), log);

      ourLog.Length = 0;
      SolutionManager.Instance.CloseSolution(solution);
      log = ourLog.ToString();
      Assert.That(log.IndexOf("Shapes.BeforeProjectClosed;"), Is.GreaterThanOrEqualTo(0), log);
      Assert.That(log.IndexOf("newer.BeforeSolutionClosed;"), Is.GreaterThan(log.IndexOf("Shapes.BeforeProjectClosed;")), log);
      // Closing runs project components before solution components.
      Assert.That(log.IndexOf("older.BeforeSolutionClosed;"), Is.GreaterThan(log.IndexOf("Old.BeforeProjectClosed;")), log);
      // Dispose comes after the close notification.
      Assert.That(log.IndexOf("newer.Dispose;"), Is.GreaterThan(log.IndexOf("newer.BeforeSolutionClosed;")), log);
      Assert.IsNull(SolutionManager.Instance.CurrentSolution);
    }

    /// <summary>
    /// A file that leaves its project takes its class out of the caches.
    /// </summary>
    [Test]
    public void RemovedFilesClassIsNoLongerFound()
    {
      ISolution solution = SolutionManager.Instance.OpenSolution(new FileSystemPath(mySolutionPath), new SimpleTaskExecutor());
      IDeclarationsCache cache = PsiManager.GetInstance(solution).GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(solution, false));
      Assert.IsNotNull(cache.GetTypeElementByCLRName("Sample.Square"));
      ((ProjectItemBase) solution.GetProject("Shapes").GetSubItem("Square.cs")).DoRemove();
      // The cache object taken before the removal already reflects it.
      Assert.IsNull(cache.GetTypeElementByCLRName("Sample.Square"));
      SolutionManager.Instance.CloseSolution(solution);
    }

    [Test]
    public void ExternalizableComponentIsSavedAndReadWithTheSolution()
    {
      ISolution solution = SolutionManager.Instance.OpenSolution(new FileSystemPath(mySolutionPath), new SimpleTaskExecutor());
      ((NewerComponent) solution.GetComponent(typeof (NewerComponent))).Value = "kept";
      solution.WriteToXml();
      SolutionManager.Instance.CloseSolution(solution);

      solution = SolutionManager.Instance.OpenSolution(new FileSystemPath(mySolutionPath), new SimpleTaskExecutor());
      NewerComponent component = (NewerComponent) solution.GetComponent(typeof (NewerComponent));
      // Reopening creates a new component whose Value stays null until ReadFromXml is called
      // explicitly.
      Assert.IsNull(component.Value);
      solution.ReadFromXml();
      Assert.AreEqual("kept", component.Value);
      SolutionManager.Instance.CloseSolution(solution);
    }
  }

  /// <summary>
  /// Created under the TEST configuration. It attaches its visited handler in SolutionBeforeOpened,
  /// so "older.visited" shows the visitor event fired later.
  /// </summary>
  [SolutionComponentInterface(ProgramConfigurations.TEST)]
  [SolutionComponentImplementation]
  public class OlderComponent : ISolutionVisitorComponent
  {
    public void Init() {}
    public void SolutionBeforeOpened(ISolutionVisitor solutionVisitor)
    {
      SolutionManagerTest.ourLog.Append("older.SolutionBeforeOpened;");
      solutionVisitor.AfterSolutionVisited += new SolutionVisitedHandler(OnVisited);
    }
    private void OnVisited() { SolutionManagerTest.ourLog.Append("older.visited;"); }
    public void AfterSolutionOpened() { SolutionManagerTest.ourLog.Append("older.AfterSolutionOpened;"); }
    public void BeforeSolutionClosed() { SolutionManagerTest.ourLog.Append("older.BeforeSolutionClosed;"); }
    public void Dispose() {}
  }

  /// <summary>
  /// Created under VSADDIN_UT. Its Value is stored in the "value" attribute of an element tagged
  /// Newer, in workspace scope.
  /// </summary>
  [SolutionComponentInterface(ProgramConfigurations.VSADDIN_UT)]
  [SolutionComponentImplementation]
  public class NewerComponent : IXmlExternalizableSolutionComponent
  {
    public string Value;
    public void Init() {}
    public void AfterSolutionOpened() { SolutionManagerTest.ourLog.Append("newer.AfterSolutionOpened;"); }
    public void BeforeSolutionClosed() { SolutionManagerTest.ourLog.Append("newer.BeforeSolutionClosed;"); }
    public void Dispose() { SolutionManagerTest.ourLog.Append("newer.Dispose;"); }
    public string TagName { get { return "Newer"; } }
    /// <summary>
    /// With nothing stored the element is null, and Value becomes null.
    /// </summary>
    public void ReadFromXml(XmlElement element) { Value = element == null ? null : element.GetAttribute("value"); }
    public bool WriteToXml(XmlElement element) { element.SetAttribute("value", Value); return true; }
    public SolutionComponentExternalizationScope ExternalizationScope { get { return SolutionComponentExternalizationScope.WORKSPACE; } }
    public event ComponentEventHandler ContentsChanged;
  }

  /// <summary>
  /// Created under HOST_WITH_UI, which the test shell must not create.
  /// </summary>
  [SolutionComponentInterface(ProgramConfigurations.HOST_WITH_UI)]
  [SolutionComponentImplementation]
  public class UiComponent : ISolutionComponent
  {
    public void Init() {}
    public void AfterSolutionOpened() {}
    public void BeforeSolutionClosed() {}
    public void Dispose() {}
  }

  /// <summary>
  /// The project name goes into each entry, so Shapes and Old entries can be told apart in the log.
  /// </summary>
  [ProjectComponentInterface(ProgramConfigurations.TEST)]
  [ProjectComponentImplementation]
  public class LoggingProjectComponent : IProjectComponent
  {
    private readonly IProject myProject;
    public LoggingProjectComponent(IProject project) { myProject = project; }
    public void Init() {}
    public void AfterProjectOpened() { SolutionManagerTest.ourLog.Append(myProject.Name + ".AfterProjectOpened;"); }
    public void BeforeProjectClosed() { SolutionManagerTest.ourLog.Append(myProject.Name + ".BeforeProjectClosed;"); }
    public void Dispose() {}
  }
}
