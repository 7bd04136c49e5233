using System.Collections;
using System.IO;
using System.Windows.Forms;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;
using TheShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.XamlSupport.Tests
{
  /// <summary>
  /// XAML support in a standalone program (ProgramConfigurations.STANDALONE: the engine's own project
  /// model reads the solution from disk), tried in the engine's test shell, which has no licence check,
  /// in that configuration; the shell loads the XAML support assembly as the program loads its list.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class XamlSupportTest
  {
    private string myDirectory;

    private class StandaloneTestShell : JetBrains.MelbeTra.Shell.Test.TestShell
    {
      public override ProgramConfigurations ProgramConfiguration
      {
        get { return ProgramConfigurations.STANDALONE; }
      }
    }

    [SetUp]
    public void SetUp()
    {
      new StandaloneTestShell();
      Invocator.Initialize();
      TheShell.Instance.Startup();
      TheShell.Instance.LoadAssemblies(typeof (XamlLanguageService).Assembly);
      myDirectory = Path.Combine(Path.GetTempPath(), "xaml-" + System.Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path.Combine(myDirectory, "Viewer/Views"));
      File.WriteAllText(Path.Combine(myDirectory, "Viewer.sln"),
        "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"Viewer\", \"Viewer\\Viewer.csproj\", \"{5B0E4E0C-3F7A-4C61-9D2B-6A1E8C9F0A11}\"\nEndProject\n");
      File.WriteAllText(Path.Combine(myDirectory, "Viewer/Viewer.csproj"),
        "<Project><ItemGroup><Compile Include=\"Views\\Main.xaml.cs\"/><Page Include=\"Views\\Main.xaml\"/><None Include=\"readme.txt\"/></ItemGroup></Project>");
      File.WriteAllText(Path.Combine(myDirectory, "Viewer/Views/Main.xaml"), "<Window x:Class=\"Viewer.Main\"/>");
      File.WriteAllText(Path.Combine(myDirectory, "Viewer/Views/Main.xaml.cs"), "namespace Viewer\n{\n  public partial class Main\n  {\n  }\n}\n");
      // The page's code as a build generates it.
      Directory.CreateDirectory(Path.Combine(myDirectory, "Viewer/obj/Debug/Views"));
      File.WriteAllText(Path.Combine(myDirectory, "Viewer/obj/Debug/Views/Main.g.cs"), "namespace Viewer\n{\n  public partial class Main\n  {\n    public void InitializeComponent()\n    {\n    }\n  }\n}\n");
    }

    [TearDown]
    public void TearDown()
    {
      TheShell.Release();
      Invocator.Terminate();
      Directory.Delete(myDirectory, true);
    }

    private static void DoEvents()
    {
      for (int i = 0; i < 5; i++)
        Application.DoEvents();
    }

    private static IProjectItem Find(IProject project, string name)
    {
      foreach (IProjectItem item in project.GetSubItems())
        if (item.Name == name)
          return item;
      return null;
    }

    /// <summary>
    /// The .xaml file joins the project with the file type of its language service; when the solution
    /// opens, the generated code file of the page, under obj/Debug as the page lies under the project,
    /// becomes an item of the project (its part of the page's class is read with the project), and goes
    /// when the page leaves it, its part out of the caches. A page added to the open solution gets one too.
    /// </summary>
    [Test]
    public void GeneratedFileFollowsThePage()
    {
      ISolution solution = SolutionManager.Instance.OpenSolution(new FileSystemPath(Path.Combine(myDirectory, "Viewer.sln")), new SimpleTaskExecutor());
      DoEvents();
      IProject project = solution.GetProject("Viewer");
      IProjectFile page = (IProjectFile) Find(project, "Main.xaml");
      Assert.AreSame(XamlLanguageService.XAML, page.LanguageType);
      Assert.AreSame(LanguageType.CSHARP, ((IProjectFile) Find(project, "Main.xaml.cs")).LanguageType);
      Assert.IsNull(Find(project, "readme.txt"));

      IProjectItem generated = Find(project, "Main.g.cs");
      Assert.IsNotNull(generated, "generated file of the page");
      Assert.AreEqual(new FileSystemPath(Path.Combine(myDirectory, "Viewer/obj/Debug/Views/Main.g.cs")), new FileSystemPath(generated.Location));
      // The page's class is declared by both parts, the code-behind and the generated code.
      CollectionAssert.AreEquivalent(new string[] {"Main.xaml.cs", "Main.g.cs"}, PartsOfMain(solution));

      project.CreateProjectFile(Path.Combine(myDirectory, "Viewer/Views/Other.xaml"));
      DoEvents();
      Assert.AreEqual(new FileSystemPath(Path.Combine(myDirectory, "Viewer/obj/Debug/Views/Other.g.cs")), new FileSystemPath(Find(project, "Other.g.cs").Location));

      ((ProjectItemBase) page).DoRemove();
      DoEvents();
      Assert.IsNull(Find(project, "Main.xaml"));
      Assert.IsNull(Find(project, "Main.g.cs"));
      CollectionAssert.AreEquivalent(new string[] {"Main.xaml.cs"}, PartsOfMain(solution), "the caches let the generated part go");
      SolutionManager.Instance.CloseSolution(solution);
    }

    /// <summary>
    /// The files whose parts declare the page's class, as the caches have it.
    /// </summary>
    private static ArrayList PartsOfMain(ISolution solution)
    {
      PsiManager psi = PsiManager.GetInstance(solution);
      IDeclaredElementInfo[] infos = psi.GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(solution, false)).GetElementsByShortName("Main");
      ArrayList parts = new ArrayList();
      foreach (IDeclaration declaration in ((ITypeElement) infos[0].GetDeclaredElement()).GetDeclarations())
        parts.Add(declaration.GetContainingFile().ProjectItem.Name);
      return parts;
    }
  }

  /// <summary>
  /// In the add-in (behind the licence check, as tests/JetBrains.MelbeTra.Tests tries its commands), the
  /// shell loads the XAML support assembly of its list: a .xaml file of the host's project has the XAML
  /// file type (the generated files are the host's own there).
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class XamlInTheAddInTest
  {
    [Test]
    public void HostProjectsXamlFileHasTheXamlType()
    {
      using (JetBrains.MelbeTra.Tests.AddInHost host = new JetBrains.MelbeTra.Tests.AddInHost("Main.xaml", "<Window x:Class=\"Viewer.Main\"/>", "Main.xaml.cs", "namespace Viewer\n{\n  public class Main\n  {\n  }\n}\n"))
      {
        TheShell.Instance.LoadAssemblies(typeof (XamlLanguageService).Assembly);
        ISolution solution = TheShell.Instance.ProjectManager.GetCurrentSolution();
        IProjectFile page = (IProjectFile) solution.FindProjectItem(host.PathOf("Main.xaml"));
        Assert.AreSame(XamlLanguageService.XAML, page.LanguageType);
        Assert.AreSame(LanguageType.CSHARP, ((IProjectFile) solution.FindProjectItem(host.PathOf("Main.xaml.cs"))).LanguageType);
      }
    }
  }
}
