using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.PerformanceTests;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using NUnit.Framework;
using PerformanceTest;

namespace JetBrains.MelbeTra.PerformanceTest.Tests
{
  /// <summary>
  /// The performance fixtures run as their runner runs them: a shell for the run, the source archive
  /// unpacked by the configured command, the fixture's job on the test project. The archive is a small
  /// C# solution written here (test.sln, one project, a file of code and one of usings under Services/Psi).
  /// </summary>
  [TestFixture]
  public class PerformanceFixturesTest
  {
    private const string SOURCE =
      "namespace Psi\n{\n" +
      "  public interface IElement\n  {\n    object GetManager();\n  }\n" +
      "  public interface IDeclaredElement\n  {\n    string ShortName { get; }\n  }\n" +
      "  public interface IOverridableMember\n  {\n    object[] GetRootSuperMembers();\n  }\n" +
      "}\n" +
      "namespace Editor\n{\n  public interface IEditor\n  {\n  }\n}\n" +
      "public class BaseTest\n{\n}\n" +
      "public class Element : Psi.IElement, System.IDisposable, Editor.IEditor\n{\n" +
      "  public object GetManager()\n  {\n    return null;\n  }\n" +
      "  public void Dispose()\n  {\n  }\n}\n" +
      "public class User\n{\n  private int myCount;\n" +
      "  public static void Use(Element element, Psi.IDeclaredElement declared)\n  {\n" +
      "    element.GetManager();\n    element.Dispose();\n    string name = declared.ShortName;\n" +
      "    myCount = 1;\n    Missing missing = null;\n  }\n" +
      "  private static void Pointers(int value, int other)\n  {\n    System.Console.WriteLine(*&value);\n" +
      "    unsafe\n    {\n      System.Console.WriteLine(&other);\n    }\n  }\n}\n";

    private const string USINGS = "using System.Text;\nusing System.IO;\n\npublic class Usings\n{\n  private File myFile;\n}\n";

    private string myDirectory;
    private PerformanceTestRunner myRunner;

    [OneTimeSetUp]
    public void WriteArchive()
    {
      myDirectory = Path.Combine(Path.GetTempPath(), "performance-" + Guid.NewGuid().ToString("N"));
      string source = Path.Combine(myDirectory, "source");
      Directory.CreateDirectory(source);
      File.WriteAllText(Path.Combine(source, "test.sln"),
        "Microsoft Visual Studio Solution File, Format Version 9.00\n" +
        "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"TestProject\", \"TestProject.csproj\", \"{11111111-1111-1111-1111-111111111111}\"\nEndProject\n");
      File.WriteAllText(Path.Combine(source, "TestProject.csproj"),
        "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><ItemGroup>" +
        "<Compile Include=\"Code.cs\" /><Compile Include=\"Services\\Psi\\Usings.cs\" /></ItemGroup></Project>");
      File.WriteAllText(Path.Combine(source, "Code.cs"), SOURCE);
      Directory.CreateDirectory(Path.Combine(source, "Services/Psi"));
      File.WriteAllText(Path.Combine(source, "Services/Psi/Usings.cs"), USINGS);
      string archive = Path.Combine(myDirectory, "test.tar");
      Process tar = Process.Start(new ProcessStartInfo("tar", "-cf \"" + archive + "\" -C \"" + source + "\" .") {UseShellExecute = false});
      tar.WaitForExit();
      Assert.AreEqual(0, tar.ExitCode);

      XmlDocument configuration = new XmlDocument();
      configuration.LoadXml("<Config><UnpackCmd>tar -xf {0} -C {1}</UnpackCmd><Test><Source>" + archive + "</Source></Test></Config>");
      myRunner = new PerformanceTestRunner();
      myRunner.Initialize(configuration.DocumentElement, configuration.DocumentElement.SelectSingleNode("Test"));
    }

    [OneTimeTearDown]
    public void DeleteArchive()
    {
      Directory.Delete(myDirectory, true);
    }

    private static object Field(object owner, Type type, string name)
    {
      return type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic).GetValue(owner);
    }

    private static string Describe(object result)
    {
      IReference reference = result as IReference;
      if (reference != null)
        return "reference " + reference.GetName();
      IDeclaredElement element = result as IDeclaredElement;
      return element != null ? "element " + element.ShortName : result.ToString();
    }

    private static ArrayList Describe(FindResultConsumer consumer)
    {
      ArrayList found = new ArrayList();
      foreach (object result in consumer.GetResults())
        found.Add(Describe(result));
      found.Sort();
      return found;
    }

    /// <summary>
    /// The find-usages fixture looks its types up by qualified name in the project and its libraries
    /// (System.IDisposable in mscorlib), then finds the usages of the members and types, with the
    /// implementations of the overridable members.
    /// </summary>
    [Test]
    public void FindUsagesFixtureSearchesTheTypesItNames()
    {
      FindUsagesTest usages = new FindUsagesTest();
      myRunner.RunTest(usages);
      ArrayList found = Describe((FindResultConsumer) Field(usages, typeof (FindUsagesTest), "myFindResultConsumer"));
      // The calls go through Element, not the interfaces: they are usages of Element's members. The
      // implementations of IDisposable.Dispose are Element's and mscorlib's.
      Assert.AreEqual(new string[] {"element Dispose", "element GetManager", "reference IDeclaredElement", "reference IEditor"},
        found.ToArray().Distinct().ToArray());
      Assert.That(found.ToArray().Count(x => (string) x == "element Dispose"), Is.GreaterThan(1));
    }

    /// <summary>
    /// The resolve fixture resolves every reference of the project's files and counts the errors by
    /// kind: the unknown type, the field used from a static method.
    /// </summary>
    [Test]
    public void ResolveErrorFixtureCountsTheErrorsByKind()
    {
      Type finder = typeof (ResolveErrorFinder);
      int references = (int) Field(null, finder, "myReferenceCounter");
      int unresolved = (int) Field(null, finder, "myUnresolvedReferenceCounter");
      int statics = (int) Field(null, finder, "myStaticErrorCounter");
      myRunner.RunTest(new ResolveErrorTest());
      Assert.AreEqual(1, (int) Field(null, finder, "myUnresolvedReferenceCounter") - unresolved);
      Assert.AreEqual(1, (int) Field(null, finder, "myStaticErrorCounter") - statics);
      Assert.That((int) Field(null, finder, "myReferenceCounter") - references, Is.GreaterThanOrEqualTo(10));
    }

    /// <summary>
    /// The restart fixtures open the unpacked test.sln, close it and open it again with the caches
    /// stored on disk; the solution open at the end holds the project and its file.
    /// </summary>
    [Test]
    public void ReStartupFixtureOpensTheSolutionAgain()
    {
      ReStartup test = new ReStartup();
      myRunner.RunTest(test);
      Assert.AreEqual(new string[] {"TestProject/Code.cs"}, test.Opened);
    }

    private class ReStartup : ReStartupTest
    {
      public string[] Opened;

      protected override void DoTestSolutionLevelActivity()
      {
        base.DoTestSolutionLevelActivity();
        ISolution solution = SolutionManager.Instance.CurrentSolution;
        IProject project = solution.GetProject("TestProject");
        Opened = new string[] {project.Name + "/" + project.GetSubItems()[0].Name};
      }
    }

    /// <summary>
    /// The optimize-usings fixture edits the files under Services/Psi: the using that nothing needs
    /// goes.
    /// </summary>
    [Test]
    public void OptimizeUsingsFixtureRemovesTheUnusedUsing()
    {
      OptimizeUsings test = new OptimizeUsings();
      myRunner.RunTest(test);
      Assert.AreEqual(USINGS.Replace("using System.Text;\n", ""), test.Text.Replace("\r\n", "\n"));
    }

    private class OptimizeUsings : OptimizeUsingsTest
    {
      public string Text;

      protected override void Run(IProject testProject)
      {
        base.Run(testProject);
        IProjectItem file = FindItemByName(testProject, "Usings.cs");
        Text = PsiManager.GetInstance(testProject.GetSolution()).GetPsiFile(file).ToTreeNode().GetText();
      }
    }

    /// <summary>
    /// The highlighting fixture runs a daemon pass with every stage on each file: the unresolved
    /// type, the field used from a static method, the private method never called, the pointer
    /// operation outside an unsafe context (the one in the unsafe block is fine), the locals never
    /// read and, in the other file, the field never used are marked.
    /// </summary>
    [Test]
    public void HighlightingFixtureMarksTheFaultsOfEachFile()
    {
      Highlighting test = new Highlighting();
      myRunner.RunTest(test);
      string[] marks = test.Found.Cast<string>().Where(mark => mark.IndexOf("IdentifierHighlighterStage") < 0).ToArray();
      Assert.AreEqual(new string[]
        {
          "UnusedMembersStage DEADCODE myCount", "UnusedMembersStage DEADCODE Pointers",
          "GlobalErrorStage IMPLEMENTS GetManager", "GlobalErrorStage IMPLEMENTS Dispose",
          "TypeMemberErrorStage DEADCODE name", "TypeMemberErrorStage ERROR_UNDERLINED myCount",
          "TypeMemberErrorStage ERROR Missing", "TypeMemberErrorStage DEADCODE missing",
          "UnsafeContextCheckingStage ERROR_UNDERLINED &value", "UnusedMembersStage DEADCODE myFile",
        }, marks);
      Assert.That(test.Found, Has.Member("TypeMemberIdentifierHighlighterStage FIELD myCount"));
      Assert.That(test.Found, Has.Member("GlobalIdentifierHighlighterStage TYPE IElement"));
    }

    private class Highlighting : RealErrorHighlightingTest
    {
      public readonly ArrayList Found = new ArrayList();

      protected override IDaemonStage[] Stages
      {
        get { return base.Stages.Select(stage => (IDaemonStage) new RecordingStage(stage, Found)).ToArray(); }
      }
    }

    /// <summary>
    /// Hands on to the stage, and notes what its process found: the stage, the kind and the text.
    /// </summary>
    private class RecordingStage : IDaemonStage, IDaemonStageProcess
    {
      private readonly IDaemonStage myStage;
      private readonly ArrayList myFound;
      private IDaemonStageProcess myProcess;
      private string myText;

      public RecordingStage(IDaemonStage stage, ArrayList found)
      {
        myStage = stage;
        myFound = found;
      }

      public JetBrains.MelbeTra.Util.Key Key { get { return myStage.Key; } }
      public JetBrains.MelbeTra.Util.Key[] StagesBefore { get { return myStage.StagesBefore; } }
      public JetBrains.MelbeTra.Util.Key[] StagesAfter { get { return myStage.StagesAfter; } }
      public bool CanProduceErrors { get { return myStage.CanProduceErrors; } }

      public IDaemonStageProcess CreateProcess(IDaemonProcess process)
      {
        myProcess = myStage.CreateProcess(process);
        myText = PsiManager.PsiFile(process.ProjectFile).ToTreeNode().GetText();
        return myProcess == null ? null : this;
      }

      public DaemonStageProcessResult Execute()
      {
        DaemonStageProcessResult result = myProcess.Execute();
        if (result != null && result.Highlightings != null)
          foreach (IHighlightInfo info in result.Highlightings)
            myFound.Add(myStage.GetType().Name + " " + info.Type + " " + myText.Substring(info.OriginalRange.StartOffset, info.OriginalRange.Length));
        return result;
      }
    }
  }
}
