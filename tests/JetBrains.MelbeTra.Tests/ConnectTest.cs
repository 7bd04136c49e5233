using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using Microsoft.Office.Core;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// The add-in in the host stand-in: its start (which stops at the licence check, there being no
  /// licence) and, from inside the check's scope, its actions joined to the host's commands.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class ConnectTest
  {
    private VisualStudio.Dte myDte;
    private VisualStudio.AddIn myAddIn;

    [SetUp]
    public void SetUp()
    {
      myDte = new VisualStudio.Dte();
      myDte.MainForm = new Form();
      myAddIn = new VisualStudio.AddIn(myDte, "MelbeTra", "MelbeTra.Connect");
      myAddIn.Object = new global::MelbeTra.Connect();
    }

    [TearDown]
    public void TearDown()
    {
      MelbeTraShell.Release();
      VSConnectivity.Clear();
    }

    [Test]
    public void StartWithoutLicenceIsRefusedAndDisconnects()
    {
      using (HostUser user = new HostUser())
      {
        myAddIn.Connect(Extensibility.ext_ConnectMode.ext_cm_Startup);
        // Only the licence dialog: the release, which initialises every component against the
        // host's services, shows no error box.
        CollectionAssert.AreEqual(new string[] {"LicenseInformationForm"}, user.Cancelled);
      }
      Assert.IsNull(MelbeTraShell.Instance, "the shell is released");
      Assert.IsNull(VSConnectivity.ApplicationObject, "the host objects are cleared");
      // The disconnection leaves the add-in's menu in the host, disabled.
      CommandBarPopup menu = (CommandBarPopup) ((CommandBars) myDte.CommandBars)["MenuBar"].Controls["&MelbeTra"];
      Assert.IsFalse(menu.CommandBar.Enabled);
    }

    /// <summary>
    /// The engine's test shell as the host sees it between write actions: the test shell grants
    /// write access everywhere, and an action is not prepared while a write action runs.
    /// </summary>
    private class HostTestShell : JetBrains.MelbeTra.Shell.Test.TestShell
    {
      public override bool IsWriteAccessAllowed
      {
        get { return false; }
      }
    }

    private static void SetComponent(Type type, object component)
    {
      typeof (ComponentContainer).GetMethod("SetInstance", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(MelbeTraShell.Instance, new object[] {type, component});
    }

    /// <summary>
    /// The action manager as the shell makes it, over a test shell (whose start has no licence
    /// check), configured from the add-in's action XML.
    /// </summary>
    private IActionManager CreateActionManager()
    {
      new HostTestShell();
      VSConnectivity.Init(myDte, myAddIn);
      Type type = typeof (global::MelbeTra.Connect).Assembly.GetType("MelbeTra.VSActionManager");
      IActionManager manager = (IActionManager) Activator.CreateInstance(type, new object[] {MelbeTraShell.Instance});
      XmlDocument actions = new XmlDocument();
      actions.Load(ResourceLoader.GetFileAsStream("Actions.xml"));
      ((IXmlConfigurable) manager).ConfigureFromXml(actions.DocumentElement);
      SetComponent(typeof (IActionManager), manager);
      // Configured above, so the container must not configure it again on its first lookup.
      object initialized = typeof (ComponentContainer).GetField("myInitializedComponents", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MelbeTraShell.Instance);
      initialized.GetType().GetMethod("Add").Invoke(initialized, new object[] {manager});
      return manager;
    }

    [Test]
    public void ActionsBecomeCommandsWithMenusAndShortcuts()
    {
      IActionManager manager = CreateActionManager();
      XmlDocument actions = new XmlDocument();
      actions.Load(ResourceLoader.GetFileAsStream("Actions.xml"));
      foreach (XmlElement action in actions.SelectNodes("//action"))
        Assert.IsNotNull(myDte.Commands.Item("MelbeTra." + action.GetAttribute("ID"), -1));

      CommandBarPopup menu = (CommandBarPopup) ((CommandBars) myDte.CommandBars)["MenuBar"].Controls["&MelbeTra"];
      Assert.Less(menu.Index, ((CommandBars) myDte.CommandBars)["MenuBar"].Controls["&Tools"].Index, "placed before Tools");
      CommandBarPopup refactor = (CommandBarPopup) menu.CommandBar.Controls["&Refactor"];
      Assert.AreEqual(19, refactor.CommandBar.Controls.Count);

      manager.SetShortcuts();
      object[] bindings = (object[]) myDte.Commands.Item("MelbeTra.CompleteCode", -1).Bindings;
      Assert.AreEqual("Text Editor::Ctrl+Space", bindings[0]);
    }

    /// <summary>
    /// A start after a refused one finds the menu (directly before Tools) and the owned results
    /// popup that the first left in the host, and uses them again: one "MelbeTra Find Results"
    /// bar, the one the results' context menu opens.
    /// </summary>
    [Test]
    public void SecondStartReusesTheBarsLeftInTheHost()
    {
      using (new HostUser())
        myAddIn.Connect(Extensibility.ext_ConnectMode.ext_cm_Startup);
      IActionManager manager = CreateActionManager();
      CommandBar menuBar = ((CommandBars) myDte.CommandBars)["MenuBar"];
      Assert.AreEqual(menuBar.Controls["&Tools"].Index - 1, menuBar.Controls["&MelbeTra"].Index);
      int bars = 0;
      foreach (CommandBar bar in (CommandBars) myDte.CommandBars)
        if (bar.Name == "MelbeTra Find Results")
          bars++;
      Assert.AreEqual(1, bars);
      manager.GetType().GetMethod("ShowPopupMenu").Invoke(manager, new object[] {"FindResults", new System.Drawing.Point(7, 9)});
      Assert.AreEqual(7, ((CommandBars) myDte.CommandBars)["MelbeTra Find Results"].LastPopupX);
    }

    /// <summary>
    /// The host's QueryStatus and Exec of the command reach its action (GC: always available).
    /// </summary>
    [Test]
    public void HostCommandReachesItsAction()
    {
      CreateActionManager();
      EnvDTE.IDTCommandTarget connect = (EnvDTE.IDTCommandTarget) myAddIn.Object;
      EnvDTE.vsCommandStatus status = 0;
      object text = null;
      connect.QueryStatus("MelbeTra.GC", EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
      Assert.AreEqual(EnvDTE.vsCommandStatus.vsCommandStatusSupported | EnvDTE.vsCommandStatus.vsCommandStatusEnabled, status);
      object varIn = null, varOut = null;
      bool handled = false;
      connect.Exec("MelbeTra.GC", EnvDTE.vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
      Assert.IsTrue(handled);
    }

    /// <summary>
    /// DupCodeSearch's action, listed in the action XML, is a host command: Exec, with a solution of
    /// three files open, runs the search under its progress window (the UI as in DupCodeSearch.Tests)
    /// and writes the duplicate groups to c:\TEMP\DupCode.log (under Mono a path below the current folder).
    /// </summary>
    [Test]
    public void HostCommandSearchesDuplicateCode()
    {
      CreateActionManager();
      SetComponent(typeof (UIManager), new DupCodeSearch.Tests.HostUIManager());
      string data = Path.Combine(TestContext.CurrentContext.TestDirectory, "ThreeFiles");
      TestSolution solution = (TestSolution) MelbeTraShell.Instance.ProjectManager.CreateSolution(Path.Combine(data, "ThreeFiles.sln"));
      TestProject project = (TestProject) solution.CreateProject("ThreeFiles");
      foreach (string file in new string[] {"Orders.cs", "Invoices.cs", "OrderForm.cs"})
        project.CreateProjectFile(Path.Combine(data, file));
      solution.OpenSolution();

      string oldDirectory = Environment.CurrentDirectory;
      Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dupcode-" + Guid.NewGuid().ToString("N"))).FullName;
      string log;
      try
      {
        Directory.CreateDirectory("c:/TEMP");
        object varIn = null, varOut = null;
        bool handled = false;
        ((EnvDTE.IDTCommandTarget) myAddIn.Object).Exec("MelbeTra.SearchDupCode", EnvDTE.vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
        Assert.IsTrue(handled);
        log = File.ReadAllText(@"c:\TEMP\DupCode.log");
      }
      finally
      {
        Directory.Delete(Environment.CurrentDirectory, true);
        Environment.CurrentDirectory = oldDirectory;
        MelbeTraShell.Instance.ProjectManager.CloseSolution(solution);
      }
      StringAssert.StartsWith("found 2 duplicate groups", log);
      StringAssert.Contains(Path.Combine(data, "Orders.cs") + " lines 9-14", log);
      StringAssert.Contains(Path.Combine(data, "Invoices.cs") + " lines 13-18", log);
    }

    /// <summary>
    /// A command whose action the manager does not know is shown, disabled.
    /// </summary>
    [Test]
    public void UnknownCommandIsShownDisabled()
    {
      CreateActionManager();
      EnvDTE.vsCommandStatus status = 0;
      object text = null;
      ((EnvDTE.IDTCommandTarget) myAddIn.Object).QueryStatus("MelbeTra.NoSuchAction", EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
      Assert.AreEqual(EnvDTE.vsCommandStatus.vsCommandStatusSupported, status);
    }
  }
}
