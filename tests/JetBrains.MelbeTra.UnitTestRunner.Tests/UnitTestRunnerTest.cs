using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Tests;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.UnitTestRunner.VSAddin;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.UnitTestRunner.Tests
{
  /// <summary>
  /// The unit test runner add-in: its own start in the host, which stops at the licence check.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class UnitTestRunnerTest
  {
    [Test]
    public void StartWithoutLicenceIsRefused()
    {
      VisualStudio.Dte dte = new VisualStudio.Dte();
      dte.MainForm = new Form();
      VisualStudio.AddIn addIn = new VisualStudio.AddIn(dte, "UnitTestRunnerAddIn", "UnitTestRunnerAddIn");
      addIn.Object = new UnitTestRunnerAddIn();
      string title = null;
      using (HostUser user = new HostUser())
      {
        user.Answer(typeof (JetBrains.MelbeTra.Shell.License.LicenseInformationForm), delegate(Form form)
        {
          title = form.Text;
          HostUser.Screenshot();
          form.DialogResult = DialogResult.Cancel;
        });
        addIn.Connect(Extensibility.ext_ConnectMode.ext_cm_Startup);
        CollectionAssert.IsEmpty(user.Faults);
      }
      StringAssert.Contains("MelbeTra UnitRun", title, "the licence of the add-in's own product");
      Assert.IsNull(MelbeTraShell.Instance, "the start refused");
      Assert.IsNull(VSConnectivity.ApplicationObject);
    }
  }

  /// <summary>
  /// The unit test runner add-in behind the licence check, as tests/JetBrains.MelbeTra.Tests tries the add-in's commands:
  /// its components and commands in the add-in's shell with the assemblies of its list loaded, over a solution whose
  /// project references NUnit. One host for the fixture, as the other add-in tests share theirs; the test that edits
  /// the file comes last.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class UnitTestRunnerInTheAddInTest
  {
    private const string TESTS =
      "using NUnit.Framework;\n\n" +
      "namespace Shop.Tests\n{\n" +
      "  [TestFixture]\n" +
      "  public class CartTest\n  {\n" +
      "    [Test]\n" +
      "    public void AddsItem()\n    {\n      Assert.AreEqual(1, 1);\n    }\n\n" +
      "    private int Helper()\n    {\n      return 0;\n    }\n  }\n\n" +
      "  public class Cart\n  {\n    public int Count()\n    {\n      return 0;\n    }\n  }\n}\n";

    private AddInHost myHost;

    [OneTimeSetUp]
    public void OpenHost()
    {
      myHost = new AddInHost(new Assembly[] {typeof (ActionManager).Assembly, typeof (WindowManager).Assembly, typeof (UnitTestRunnerAddIn).Assembly},
        "CartTest.cs", TESTS);
      // The project references NUnit: the host opens the solution again with the reference.
      string nunit = typeof (TestAttribute).Assembly.Location;
      string project = Path.Combine(Path.GetDirectoryName(myHost.PathOf("CartTest.cs")), "Project.csproj");
      File.WriteAllText(project, "<Project><ItemGroup><Compile Include=\"CartTest.cs\"/><Reference Include=\"nunit.framework\"><HintPath>" + nunit + "</HintPath></Reference></ItemGroup></Project>");
      string solution = myHost.Dte.Solution.FullName;
      myHost.Dte.Solution.Close(false);
      myHost.Dte.Solution.Open(solution);
    }

    [OneTimeTearDown]
    public void CloseHost()
    {
      myHost.Dispose();
    }

    /// <summary>
    /// ConfigurationComponent, a component of every configuration, turns off the persisted caches at the shell's start.
    /// </summary>
    [Test, Order(1)]
    public void ShellStartTurnsOffPersistedCaches()
    {
      Assert.IsFalse(PsiConfiguration.Instance.PersistCaches);
      Assert.IsFalse(PsiConfiguration.Instance.SymbolCacheEnabled);
    }

    private static string[] Marks(IDocument document)
    {
      Key key = (Key) typeof (UnitTestGutterMarkProcessor).GetField("ourKey", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
      ArrayList marks = new ArrayList();
      IEnumerator highlighters = DocumentMarkupManager.Instance.GetMarkupModel(document).GetHighlighterEnumerator(key);
      while (highlighters.MoveNext())
      {
        IHighlighter highlighter = (IHighlighter) highlighters.Current;
        IHighlighting highlighting = (IHighlighting) highlighter.UserData;
        int line = document.GetText().Substring(0, highlighting.Range.TextRange.StartOffset).Split('\n').Length;
        marks.Add(line + ": " + highlighting.ToolTip);
      }
      return (string[]) marks.ToArray(typeof (string));
    }

    /// <summary>
    /// The gutter marks: a file opened in the editor gets a mark at the declaration line of each test class and test
    /// method (the class's [TestFixture], the method's [Test]); an edit that adds a test marks it too.
    /// </summary>
    [Test, Order(3)]
    public void OpenedFileMarksItsTests()
    {
      IEditor editor = myHost.Open("CartTest.cs", "AddsItem");
      CollectionAssert.AreEquivalent(new string[] {"6: Test fixture Shop.Tests.CartTest", "9: Test Shop.Tests.CartTest.AddsItem"}, Marks(editor.Document));
      // The user adds a test in the editor: the host tells the changed line, and the marks are made again.
      VisualStudio.TextBuffer buffer = myHost.Dte.RunningDocuments.Find(myHost.PathOf("CartTest.cs")).Buffer;
      buffer.Replace(buffer.Text.IndexOf("    private int Helper"), 0, "    [Test]\n    public void RemovesItem()\n    {\n    }\n\n");
      CollectionAssert.AreEquivalent(new string[] {"6: Test fixture Shop.Tests.CartTest", "9: Test Shop.Tests.CartTest.AddsItem",
        "15: Test Shop.Tests.CartTest.RemovesItem"}, Marks(editor.Document));
      HostUser.Screenshot();
    }

    private static bool Enabled(AddInHost host, string command)
    {
      EnvDTE.vsCommandStatus status = 0;
      object text = null;
      host.Dte.Commands.Item("MelbeTra." + command, -1);
      ((EnvDTE.IDTCommandTarget) ((VisualStudio.AddIn) VSConnectivity.AddInInstance).Object).QueryStatus("MelbeTra." + command, EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
      return (status & EnvDTE.vsCommandStatus.vsCommandStatusEnabled) != 0;
    }

    /// <summary>
    /// Run and Debug, with an editor open, are there for the test method or test class under the caret only.
    /// </summary>
    [Test, Order(2)]
    public void RunIsEnabledOnTheTestUnderTheCaret()
    {
      myHost.Open("CartTest.cs", "Assert.AreEqual");
      Assert.IsTrue(Enabled(myHost, "UnitTestRunner.Run"), "in a test method");
      myHost.Open("CartTest.cs", "Helper");
      Assert.IsTrue(Enabled(myHost, "UnitTestRunner.Debug"), "in a test class");
      myHost.Open("CartTest.cs", "Count");
      Assert.IsFalse(Enabled(myHost, "UnitTestRunner.Run"), "in a class that is no test");
    }
  }
}
