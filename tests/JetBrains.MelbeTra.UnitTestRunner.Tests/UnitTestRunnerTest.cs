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

    private const string PRICE_TESTS =
      "using NUnit.Framework;\n\n" +
      "namespace Shop.Tests\n{\n" +
      "  [TestFixture]\n" +
      "  public class PriceTest\n  {\n" +
      "    [Test]\n    public void AddsTax()\n    {\n      Assert.AreEqual(12, 10 + 2);\n    }\n\n" +
      "    [Test]\n    public void Rounds()\n    {\n      Assert.AreEqual(3, 2, \"rounded down\");\n    }\n\n" +
      "    [Test, Ignore(\"no currencies yet\")]\n    public void Converts()\n    {\n    }\n  }\n}\n";

    private AddInHost myHost;

    [OneTimeSetUp]
    public void OpenHost()
    {
      myHost = new AddInHost(new Assembly[] {typeof (ActionManager).Assembly, typeof (WindowManager).Assembly, typeof (UnitTestRunnerAddIn).Assembly},
        "CartTest.cs", TESTS, "PriceTest.cs", PRICE_TESTS);
      // The project references NUnit: the host opens the solution again with the reference.
      string nunit = typeof (TestAttribute).Assembly.Location;
      string project = Path.Combine(Path.GetDirectoryName(myHost.PathOf("CartTest.cs")), "Project.csproj");
      File.WriteAllText(project, "<Project><ItemGroup><Compile Include=\"CartTest.cs\"/><Compile Include=\"PriceTest.cs\"/><Reference Include=\"nunit.framework\"><HintPath>" + nunit + "</HintPath></Reference></ItemGroup></Project>");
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

    /// <summary>
    /// The project built as its host builds it, where it is not: its files compiled against NUnit into its output
    /// (bin/Debug/Project.dll, which the host gives as the project's built assembly), NUnit beside it.
    /// </summary>
    private void Build()
    {
      string output = myHost.PathOf("bin/Debug/Project.dll");
      if (File.Exists(output))
        return;
      string nunit = typeof (TestAttribute).Assembly.Location;
      Directory.CreateDirectory(Path.GetDirectoryName(output));
      File.Copy(nunit, Path.Combine(Path.GetDirectoryName(output), "nunit.framework.dll"), true);
      System.Diagnostics.Process mcs = System.Diagnostics.Process.Start("mcs", "-target:library -r:\"" + nunit + "\" -out:\"" + output + "\" \"" +
        myHost.PathOf("CartTest.cs") + "\" \"" + myHost.PathOf("PriceTest.cs") + "\"");
      mcs.WaitForExit();
      Assert.AreEqual(0, mcs.ExitCode);
    }

    /// <summary>
    /// What the window UnitTestRunner shows: a line for each test (name | result | message), then the line below.
    /// </summary>
    private static string[] Window()
    {
      Control control = WindowManager.Instance.GetToolWindowFrame("UnitTestRunner").Content.Control;
      ArrayList lines = new ArrayList();
      foreach (ListViewItem item in ((ListView) control.Controls[0]).Items)
        lines.Add(item.SubItems[0].Text + " | " + item.SubItems[1].Text + " | " + item.SubItems[2].Text);
      lines.Add(control.Controls[1].Text);
      return (string[]) lines.ToArray(typeof (string));
    }

    /// <summary>
    /// Run on a test method: the console runner runs that test of the built project alone; the window lists it.
    /// </summary>
    [Test, Order(2)]
    public void RunOnATestMethodShowsItsResult()
    {
      Build();
      myHost.Open("CartTest.cs", "Assert.AreEqual");
      Assert.IsTrue(myHost.Exec("UnitTestRunner.Run"));
      CollectionAssert.AreEqual(new string[] {"Shop.Tests.CartTest.AddsItem | passed | ", "Tests: 1, passed: 1, failed: 0, ignored: 0"}, Window());
    }

    /// <summary>
    /// Run on a fixture: each of its tests with its result, the failure's message and the reason it is ignored.
    /// </summary>
    [Test, Order(2)]
    public void RunOnAFixtureShowsEachTestAndTheFailure()
    {
      Build();
      myHost.Open("PriceTest.cs", "public class PriceTest");
      Assert.IsTrue(myHost.Exec("UnitTestRunner.Run"));
      string[] window = Window();
      HostUser.Screenshot();
      Assert.AreEqual(4, window.Length);
      Assert.AreEqual("Shop.Tests.PriceTest.AddsTax | passed | ", window[0]);
      Assert.AreEqual("Shop.Tests.PriceTest.Converts | ignored | no currencies yet", window[1]);
      Assert.AreEqual("Shop.Tests.PriceTest.Rounds | failed | rounded down Expected: 3 But was: 2", window[2]);
      Assert.AreEqual("Tests: 3, passed: 1, failed: 1, ignored: 1", window[3]);
    }

    /// <summary>
    /// Run with the project selected in the solution explorer: all its tests.
    /// </summary>
    [Test, Order(2)]
    public void RunOnASelectedProjectRunsAllItsTests()
    {
      Build();
      ((VisualStudio.SelectedItems) myHost.Dte.SelectedItems).Select(myHost.Dte.Solution.Projects.Item(1));
      Assert.IsTrue(myHost.Exec("UnitTestRunner.Run"));
      Assert.AreEqual("Tests: 4, passed: 2, failed: 1, ignored: 1", Window()[4]);
    }

    /// <summary>
    /// Debug: the runner's process goes to the host's debugger (this host has none and says so), and the run goes on.
    /// </summary>
    [Test, Order(2)]
    public void DebugOnATestMethodHandsTheRunnerToTheDebugger()
    {
      Build();
      myHost.Open("CartTest.cs", "Assert.AreEqual");
      TextWriter console = Console.Out;
      StringWriter output = new StringWriter();
      Console.SetOut(output);
      try
      {
        Assert.IsTrue(myHost.Exec("UnitTestRunner.Debug"));
      }
      finally
      {
        Console.SetOut(console);
      }
      StringAssert.Contains("host: Debugger.Attach to process", output.ToString());
      CollectionAssert.AreEqual(new string[] {"Shop.Tests.CartTest.AddsItem | passed | ", "Tests: 1, passed: 1, failed: 0, ignored: 0"}, Window());
    }

    /// <summary>
    /// After a run, ActivateUnitTestRunner shows the window again once it is hidden.
    /// </summary>
    [Test, Order(2)]
    public void ActivateUnitTestRunnerShowsTheWindowAfterARun()
    {
      Build();
      myHost.Open("CartTest.cs", "Assert.AreEqual");
      Assert.IsTrue(myHost.Exec("UnitTestRunner.Run"));
      IToolWindowFrame frame = WindowManager.Instance.GetToolWindowFrame("UnitTestRunner");
      frame.Hide();
      Assert.IsFalse(frame.Content.Control.Visible);
      Assert.IsTrue(Enabled(myHost, "ActivateUnitTestRunner"));
      Assert.IsTrue(myHost.Exec("ActivateUnitTestRunner"));
      Assert.IsTrue(frame.Content.Control.Visible);
    }

    /// <summary>
    /// Run on a project that has not been built: the window says so.
    /// </summary>
    [Test, Order(2)]
    public void RunOnAProjectNotBuiltSaysSo()
    {
      File.Delete(myHost.PathOf("bin/Debug/Project.dll"));
      myHost.Open("CartTest.cs", "Assert.AreEqual");
      Assert.IsTrue(myHost.Exec("UnitTestRunner.Run"));
      CollectionAssert.AreEqual(new string[] {"The project Project is not built."}, Window());
    }
  }
}
