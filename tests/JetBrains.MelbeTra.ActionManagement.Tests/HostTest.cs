using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;
using IActionManager = JetBrains.MelbeTra.Actions.IActionManager;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.ActionManagement.Tests
{
  /// <summary>
  /// The newer actions in the add-in, as the host sees them, behind the licence check the way
  /// tests/JetBrains.MelbeTra.Tests does it: the engine's test shell (whose newer action manager is
  /// TestActionManager) loads the newer assemblies, and the add-in's action manager, made from its
  /// Actions.xml, starts.
  /// </summary>
  public abstract class HostTestBase
  {
    protected VisualStudio.Dte myDte;
    protected VisualStudio.AddIn myAddIn;

    private class HostTestShell : JetBrains.MelbeTra.Shell.Test.TestShell
    {
      public override bool IsWriteAccessAllowed
      {
        get { return false; }
      }
    }

    [SetUp]
    public virtual void SetUp()
    {
      myDte = new VisualStudio.Dte();
      myDte.MainForm = new Form();
      myAddIn = new VisualStudio.AddIn(myDte, "MelbeTra", "MelbeTra.Connect");
      myAddIn.Object = new global::MelbeTra.Connect();

      new HostTestShell();
      VSConnectivity.Init(myDte, myAddIn);
      MelbeTraShell.Instance.LoadAssemblies(typeof (ActionManager).Assembly, typeof (TabControl.TabControlX).Assembly);

      Type type = typeof (global::MelbeTra.Connect).Assembly.GetType("MelbeTra.VSActionManager");
      IActionManager manager = (IActionManager) Activator.CreateInstance(type, new object[] {MelbeTraShell.Instance});
      XmlDocument actions = new XmlDocument();
      actions.Load(ResourceLoader.GetFileAsStream("Actions.xml"));
      ((IXmlConfigurable) manager).ConfigureFromXml(actions.DocumentElement);
      typeof (ComponentContainer).GetMethod("SetInstance", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(MelbeTraShell.Instance, new object[] {typeof (IActionManager), manager});
      type.GetMethod("OnShellStartup").Invoke(manager, null);
    }

    [TearDown]
    public virtual void TearDown()
    {
      ((IDisposable) ActionManager.Instance).Dispose();
      MelbeTraShell.Release();
      VSConnectivity.Clear();
    }

    protected EnvDTE.vsCommandStatus QueryStatus(string command)
    {
      EnvDTE.vsCommandStatus status = 0;
      object text = null;
      ((EnvDTE.IDTCommandTarget) myAddIn.Object).QueryStatus(command, EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
      return status;
    }

    protected bool Exec(string command)
    {
      object varIn = null, varOut = null;
      bool handled = false;
      ((EnvDTE.IDTCommandTarget) myAddIn.Object).Exec(command, EnvDTE.vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
      return handled;
    }

    protected class Tree : IExpandCollapseProvider
    {
      public string Done = "";

      public void Expand()
      {
        Done += "expanded ";
      }

      public void Collapse()
      {
        Done += "collapsed ";
      }
    }

    /// <summary>
    /// The expand/collapse provider the context holds (as a tree control in focus would give it).
    /// </summary>
    protected Tree ProvideTree()
    {
      Tree tree = new Tree();
      ActionManager.Instance.AddDataRule(ActionManager.EXPAND_COLLAPSE_PROVIDER, delegate { return tree; });
      return tree;
    }
  }

  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class HostTest : HostTestBase
  {
    /// <summary>
    /// JetBrains.MelbeTra.ActionManagement's Expand (ExpandActionHandler) is a host command beside the add-in's own; the host's
    /// QueryStatus and Exec reach its handler, which acts on the provider of the context.
    /// </summary>
    [Test]
    public void NewerActionIsHostCommandAndExecRunsIt()
    {
      Assert.IsNotNull(myDte.Commands.Item("MelbeTra.Expand", -1));
      Assert.IsNotNull(myDte.Commands.Item("MelbeTra.TabControl.CloseTab", -1));
      Assert.IsNotNull(myDte.Commands.Item("MelbeTra.GotoType", -1));
      Assert.AreEqual(EnvDTE.vsCommandStatus.vsCommandStatusSupported, QueryStatus("MelbeTra.Expand"), "no tree in the context");

      Tree tree = ProvideTree();
      Assert.AreEqual(EnvDTE.vsCommandStatus.vsCommandStatusSupported | EnvDTE.vsCommandStatus.vsCommandStatusEnabled, QueryStatus("MelbeTra.Expand"));
      Assert.IsTrue(Exec("MelbeTra.Expand"));
      Assert.AreEqual("expanded ", tree.Done);
    }

    private const int WM_KEYDOWN = 0x0100;
    private const int WM_KEYUP = 0x0101;

    /// <summary>
    /// A key as the message loop hands it to the action manager's shortcut manager (which
    /// ActionManagerImpl does from its message filter); true when the shortcut manager takes it.
    /// </summary>
    private static bool Key(object shortcutManager, Control window, int message, Keys key)
    {
      object[] args = {Message.Create(window.Handle, message, (IntPtr) key, IntPtr.Zero)};
      return (bool) shortcutManager.GetType().GetMethod("ProcessMessage").Invoke(shortcutManager, args);
    }

    /// <summary>
    /// A two-key shortcut: the first key is held back, the second runs the action.
    /// </summary>
    [Test]
    public void TwoKeyChordReachesItsAction()
    {
      Tree tree = ProvideTree();
      ActionManager manager = ActionManager.Instance;
      IExecutableAction collapse = (IExecutableAction) manager.GetAction("Collapse");
      manager.AddShortcut(ShortcutUtil.ParseKeyboardShortcut("F7 F8"), collapse);
      Assert.AreEqual("F7 F8", manager.GetShortcutsString(collapse));

      object shortcutManager = typeof (ActionManagerBase).GetField("myShortcutManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
      using (Control window = new Control())
      {
        Assert.IsTrue(Key(shortcutManager, window, WM_KEYDOWN, Keys.F7));
        Assert.IsTrue(Key(shortcutManager, window, WM_KEYUP, Keys.F7));
        Assert.AreEqual("", tree.Done);
        Assert.IsTrue(Key(shortcutManager, window, WM_KEYDOWN, Keys.F8));
        Assert.AreEqual("collapsed ", tree.Done);
      }
    }
  }
}
