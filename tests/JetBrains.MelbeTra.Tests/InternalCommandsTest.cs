using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Xml;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Actions.Impl;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.Shell.VS;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// The add-in's internal commands, registered only in internal mode: one host in that mode.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class InternalCommandsTest
  {
    private const string ITEM = "namespace Shop\n{\n  public class Item\n  {\n  }\n}\n";

    private AddInHost myHost;

    [OneTimeSetUp]
    public void SetUp()
    {
      myHost = new AddInHost(true, null, "Item.cs", ITEM);
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      myHost.Dispose();
    }

    private string OutputPane(string name)
    {
      EnvDTE.OutputWindow output = (EnvDTE.OutputWindow) myHost.Dte.Windows.Item(EnvDTE.Constants.vsWindowKindOutput).Object;
      return ((VisualStudio.OutputWindowPane) output.OutputWindowPanes.Item(name)).Text;
    }

    /// <summary>
    /// The syntax tree of the file in the editor, one node a line, indented by depth, in the Debug
    /// pane of the host's Output window.
    /// </summary>
    [Test]
    public void ViewPsiDumpsTheTreeToTheOutput()
    {
      myHost.Open("Item.cs", "Item");
      Assert.IsTrue(myHost.Exec("ViewPsi"));
      string tree = OutputPane("Debug");
      StringAssert.StartsWith("IFile\n  IUsingList\n  INamespaceDeclaration\n    Token(0,9)(type:NAMESPACE_KEYWORD, text:namespace)\n", tree);
      StringAssert.Contains("\n      Class(qualifiedName:Shop.Item)\n", tree);
      StringAssert.Contains("\n        Identifier(32,4)(type:IDENTIFIER, text:Item)\n", tree);
    }

    /// <summary>
    /// The switch of the error stage that marks the parser's error elements: off, and on again.
    /// </summary>
    [Test]
    public void ErrorElementHighlightingSwitchesTheMarksOfErrorElements()
    {
      Assert.IsTrue(AbstractErrorStage.HighlightErrorElements);
      Assert.IsTrue(myHost.Exec("ErrorElementHighlighting"));
      Assert.IsFalse(AbstractErrorStage.HighlightErrorElements);
      Assert.IsTrue(myHost.Exec("ErrorElementHighlighting"));
      Assert.IsTrue(AbstractErrorStage.HighlightErrorElements);
    }

    /// <summary>
    /// The first commit's command does nothing yet: no window opens.
    /// </summary>
    [Test]
    public void TestEditorOpensNothing()
    {
      int forms = Application.OpenForms.Count;
      Assert.IsTrue(myHost.Exec("TestEditor"));
      Assert.AreEqual(forms, Application.OpenForms.Count);
    }

    /// <summary>
    /// After the collection the host's status bar is cleared.
    /// </summary>
    [Test]
    public void GCClearsTheStatusBar()
    {
      myHost.Dte.StatusBar.Text = "Ready";
      Assert.IsTrue(myHost.Exec("GC"));
      // In internal mode the memory tracker may already have reported the collection.
      StringAssert.IsMatch("^(|.* : full garbage collection detected)$", myHost.Dte.StatusBar.Text);
    }

    /// <summary>
    /// The dialog lists the host's commands in order; the user checks one and removes it from the
    /// host.
    /// </summary>
    [Test]
    public void EditCommandListRemovesTheCheckedCommand()
    {
      ArrayList listed = new ArrayList();
      using (HostUser user = new HostUser())
      {
        user.Answer(typeof (global::MelbeTra.Connect).Assembly.GetType("MelbeTra.EditCommandListAction+CommandListEditorForm"), delegate(Form form)
        {
          CheckedListBox list = (CheckedListBox) HostUser.Member(form, "myList");
          listed.AddRange(list.Items);
          list.SetItemChecked(list.Items.IndexOf("MelbeTra.TestEditor"), true);
          ((Button) HostUser.Member(form, "myRemoveButton")).PerformClick();
          Assert.IsFalse(list.Items.Contains("MelbeTra.TestEditor"), "gone from the list");
          form.DialogResult = DialogResult.OK;
        });
        Assert.IsTrue(myHost.Exec("EditCommandList"));
        CollectionAssert.IsEmpty(user.Faults);
      }
      ArrayList sorted = new ArrayList(VSConnectivity.GetAllCommands());
      sorted.Sort();
      sorted.Add("MelbeTra.TestEditor");
      sorted.Sort();
      CollectionAssert.AreEqual(sorted, listed);
      Assert.IsNull(VSConnectivity.GetCommandByName("MelbeTra.TestEditor"));
      Assert.IsNotNull(VSConnectivity.GetCommandByName("MelbeTra.GC"));
    }

    /// <summary>
    /// The host's QueryStatus of the add-in's command shows it checked.
    /// </summary>
    private bool Checked(string command)
    {
      EnvDTE.vsCommandStatus status = 0;
      object text = null;
      ((EnvDTE.IDTCommandTarget) myHost.Dte.AddInsList.Find("MelbeTra").Object).QueryStatus("MelbeTra." + command, EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
      return (status & EnvDTE.vsCommandStatus.vsCommandStatusLatched) != 0;
    }

    /// <summary>
    /// The switch of the solution's persistent caches, on at the start. Off: reopened, the solution stores no caches,
    /// and the command shows unchecked. On again: its dialog cancelled (a folder typed in) changes nothing; a folder
    /// chosen gets the caches (a folder of the solution's own, with its check file and the components' folders),
    /// now and when the solution opens, and the command shows checked.
    /// </summary>
    [Test]
    public void PersistenceFlagStoresTheCachesInTheFolderChosen()
    {
      string root = Path.GetDirectoryName(Path.GetDirectoryName(myHost.PathOf("Item.cs")));
      string chosen = Path.Combine(root, "caches");
      Directory.CreateDirectory(chosen);
      try
      {
        Assert.IsTrue(Checked("PersistenceFlag"));
        Assert.IsTrue(myHost.Exec("PersistenceFlag"));
        Assert.IsFalse(Checked("PersistenceFlag"));
        Directory.Delete(Path.Combine(root, "_MelbeTra.Solution"), true);
        myHost.Dte.Solution.Open(Path.Combine(root, "Solution.sln"));
        Assert.IsFalse(Directory.Exists(Path.Combine(root, "_MelbeTra.Solution")), "stored while off");

        foreach (DialogResult answer in new DialogResult[] {DialogResult.Cancel, DialogResult.OK})
          using (HostUser user = new HostUser())
          {
            user.Answer(typeof (global::MelbeTra.AddToProjectForm), delegate(Form form)
            {
              ((TextBox) HostUser.Member(form, "myPathTextBox")).Text = chosen;
              form.DialogResult = answer;
            });
            Assert.IsTrue(myHost.Exec("PersistenceFlag"));
            Assert.AreEqual(answer == DialogResult.OK, Checked("PersistenceFlag"));
            Assert.AreEqual(answer == DialogResult.OK ? 1 : 0, Directory.GetDirectories(chosen).Length);
          }
        string caches = Directory.GetDirectories(chosen)[0];
        StringAssert.EndsWith("Solution", caches);
        Assert.IsTrue(File.Exists(Path.Combine(caches, "__cachecheck")));
        Directory.Delete(caches, true);
        myHost.Dte.Solution.Open(Path.Combine(root, "Solution.sln"));
        Assert.IsTrue(File.Exists(Path.Combine(caches, "__cachecheck")), "stored at the open");
        Assert.Greater(Directory.GetDirectories(caches).Length, 1);
      }
      finally
      {
        JetBrains.MelbeTra.Psi.PsiConfiguration.Instance.PersistCaches = true;
      }
    }

    /// <summary>
    /// A file in the solution's caches that holds what the caches never write is not read when the solution opens.
    /// </summary>
    [Test]
    public void CachesReadOnlyWhatTheyWrite()
    {
      string root = Path.GetDirectoryName(Path.GetDirectoryName(myHost.PathOf("Item.cs")));
      string[] folders = Directory.GetDirectories(root, "IPersistenceManager", SearchOption.AllDirectories);
      Assert.IsNotEmpty(folders);
      foreach (string folder in folders)
        using (Stream file = File.Create(Path.Combine(folder, "0")))
          new BinaryFormatter().Serialize(file, new Note());
      myHost.Dte.Solution.Open(Path.Combine(root, "Solution.sln"));
      Assert.IsFalse(Note.Read);
    }

    [Serializable]
    private class Note
    {
      public static bool Read;

      [OnDeserialized]
      private void Deserialized(StreamingContext context)
      {
        Read = true;
      }
    }

    private class Configuration : IDataProvider
    {
      private readonly XmlElement myElement;

      public Configuration(XmlElement element)
      {
        myElement = element;
      }

      public object GetData(string dataID)
      {
        return dataID == JetBrains.MelbeTra.Actions.DataConstants.CONFIG_XML_ELEMENT ? myElement : null;
      }
    }

    /// <summary>
    /// Run by the program that drives the host unattended, through the action manager with the
    /// run's configuration (the host's command has none to give): the fixtures it lists run on the
    /// test data (here the solution open test, on a solution of one project), and the report is
    /// written out, then mailed (there is no mail server here).
    /// </summary>
    [Test]
    public void RunIntegrationTestsRunsTheListedTestsAndReports()
    {
      string root = Path.GetDirectoryName(Path.GetDirectoryName(myHost.PathOf("Item.cs")));
      Directory.CreateDirectory(Path.Combine(root, "data/OpenSolution/Shop"));
      File.WriteAllText(Path.Combine(root, "data/OpenSolution/Shop/Order.cs"), "class Order {}\n");
      File.WriteAllText(Path.Combine(root, "data/OpenSolution/Shop/Shop.csproj"), "<Project><ItemGroup><Compile Include=\"Order.cs\"/></ItemGroup></Project>");
      File.WriteAllText(Path.Combine(root, "data/OpenSolution/solution1.sln"), "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"Shop\", \"Shop\\Shop.csproj\", \"{1E3F1B2A-5C4D-4E8F-9A1B-2C3D4E5F6A7B}\"\nEndProject\n");
      File.WriteAllText(Path.Combine(root, "run.xml"), "<IntegrationTests><TestDataRoot>data</TestDataRoot>" +
        "<Tests><Test><Class>MelbeTra.IntegrationTests.OpenSolutionTest</Class></Test></Tests>" +
        "<EMailConfig smtpServer=\"mail.invalid\" from=\"tests@example.org\" to=\"team@example.org\" subject=\"Integration tests\"/></IntegrationTests>");
      XmlDocument configuration = new XmlDocument();
      configuration.Load(Path.Combine(root, "run.xml"));

      StringWriter report = new StringWriter();
      TextWriter console = Console.Out;
      Console.SetOut(report);
      myHost.AutomationMode = true;
      try
      {
        Exception mailing = Assert.Catch(delegate { ((IActionManager) JetBrains.MelbeTra.Shell.Shell.Instance.GetComponent(typeof (IActionManager))).ExecuteAction("RunIntegrationTests", new DataContext(new Configuration(configuration.DocumentElement))); });
        StringAssert.Contains("mail.invalid", mailing.ToString());
      }
      finally
      {
        myHost.AutomationMode = false;
        Console.SetOut(console);
        myHost.Dte.Solution.Open(Path.Combine(root, "Solution.sln"));
      }
      StringAssert.Contains("1)MelbeTra.IntegrationTests.OpenSolutionTest.testOpenCloseReopen..........OK\r\n\r\n1 passed, 0 failed", report.ToString());
    }
  }
}
