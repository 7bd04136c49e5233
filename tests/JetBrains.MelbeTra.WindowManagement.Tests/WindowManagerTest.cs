using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell.VS;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement.Impl;
using NUnit.Framework;
using IActionManager = JetBrains.MelbeTra.Actions.IActionManager;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.WindowManagement.Tests
{
  /// <summary>
  /// A tool the window manager reads from this assembly, as it reads those of the loaded assemblies.
  /// </summary>
  [ToolDescriptor(ProgramConfigurations.TEST)]
  public class AlphaDescriptor : IToolDescriptor
  {
    public string Id
    {
      get { return "Alpha"; }
    }

    public Image Image
    {
      get { return null; }
    }

    public string Name
    {
      get { return "Alpha"; }
    }

    public string ShortcutString
    {
      get { return ""; }
    }
  }

  /// <summary>
  /// The window manager in the add-in, behind the licence check the way tests/JetBrains.MelbeTra.Tests
  /// does it: the engine's test shell loads the newer assemblies (and this one), the add-in's action
  /// manager makes their actions host commands, and the host's main window holds the main form.
  /// Alpha is docked on the left, Beta tabbed beside it, Gamma floats.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class WindowManagerTest
  {
    private VisualStudio.Dte myDte;
    private VisualStudio.AddIn myAddIn;
    private Form myHostForm;
    private WindowManagerImpl myManager;
    private ToolContent myAlpha;
    private ToolContent myBeta;
    private ToolContent myGamma;

    private class HostTestShell : JetBrains.MelbeTra.Shell.Test.TestShell
    {
      public override bool IsWriteAccessAllowed
      {
        get { return false; }
      }
    }

    [SetUp]
    public void SetUp()
    {
      myDte = new VisualStudio.Dte();
      myHostForm = new Form();
      myHostForm.StartPosition = FormStartPosition.Manual;
      myHostForm.Bounds = new Rectangle(0, 0, 800, 600);
      myDte.MainForm = myHostForm;
      myHostForm.Show();
      myAddIn = new VisualStudio.AddIn(myDte, "MelbeTra", "MelbeTra.Connect");
      myAddIn.Object = new global::MelbeTra.Connect();

      new HostTestShell();
      VSConnectivity.Init(myDte, myAddIn);
      MelbeTraShell.Instance.LoadAssemblies(typeof (ActionManager).Assembly, typeof (TabControl.TabControlX).Assembly,
        typeof (WindowManager).Assembly, typeof (WindowManagerTest).Assembly);

      Type type = typeof (global::MelbeTra.Connect).Assembly.GetType("MelbeTra.VSActionManager");
      IActionManager manager = (IActionManager) Activator.CreateInstance(type, new object[] {MelbeTraShell.Instance});
      XmlDocument actions = new XmlDocument();
      actions.Load(ResourceLoader.GetFileAsStream("Actions.xml"));
      ((IXmlConfigurable) manager).ConfigureFromXml(actions.DocumentElement);
      typeof (ComponentContainer).GetMethod("SetInstance", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(MelbeTraShell.Instance, new object[] {typeof (IActionManager), manager});
      type.GetMethod("OnShellStartup").Invoke(manager, null);

      myManager = WindowManagerImpl.Instance;
      myAlpha = new ToolContent("Alpha", true, null, new ListBox());
      myBeta = new ToolContent(myManager.RegisterTemporaryTool("Beta", null), true, null, new ListBox());
      myGamma = new ToolContent(myManager.RegisterTemporaryTool("Gamma", null), true, null, new ListBox());
      myManager.AddTool(myAlpha, new OnSideLayout(ESide.LEFT, new SingleToolContentLayout("Alpha"), 1.0, Point.Empty, new Size(250, 0)));
      myManager.AddTool(myBeta, new NextTabLayout("Alpha", new SingleToolContentLayout(myBeta.Id), false));
      myManager.AddTool(myGamma, new FloatingLayout(new SingleToolContentLayout(myGamma.Id), 0.7, new Point(500, 150), new Size(250, 200)));
      Application.DoEvents();
    }

    [TearDown]
    public void TearDown()
    {
      ((IDisposable) WindowManager.Instance).Dispose();
      ((IDisposable) ActionManager.Instance).Dispose();
      MelbeTraShell.Release();
      VSConnectivity.Clear();
      myHostForm.Dispose();
    }

    private EnvDTE.vsCommandStatus QueryStatus(string command)
    {
      EnvDTE.vsCommandStatus status = 0;
      object text = null;
      ((EnvDTE.IDTCommandTarget) myAddIn.Object).QueryStatus(command, EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
      return status;
    }

    private bool Exec(string command)
    {
      object varIn = null, varOut = null;
      bool handled = false;
      ((EnvDTE.IDTCommandTarget) myAddIn.Object).Exec(command, EnvDTE.vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
      Application.DoEvents();
      return handled;
    }

    private XmlElement WriteLayout()
    {
      XmlElement root = new XmlDocument().CreateElement("WindowManagerImpl");
      myManager.WriteToXml(root);
      return root;
    }

    private static string Ids(XmlElement window)
    {
      string ids = "";
      foreach (XmlElement content in window.SelectNodes(".//SingleToolContentLayout"))
        ids += (ids.Length == 0 ? "" : " ") + content.GetAttribute("myToolContentId");
      return ids;
    }

    private static TabControl.TabControlX TabsOf(Control control)
    {
      for (Control c = control; c != null; c = c.Parent)
      {
        if (c is TabControl.TabControlX)
          return (TabControl.TabControlX) c;
      }
      return null;
    }

    /// <summary>
    /// The two tools on the left are tabs of one window in the host's main window; the third floats
    /// in a form of its own where its layout says.
    /// </summary>
    [Test]
    public void ToolsDockTabAndFloat()
    {
      Assert.AreSame(myHostForm, myManager.MainForm.Parent);
      Assert.AreSame(myHostForm, myAlpha.Control.TopLevelControl);
      Assert.IsNotNull(TabsOf(myAlpha.Control));
      Assert.AreSame(TabsOf(myAlpha.Control), TabsOf(myBeta.Control));
      Assert.Less(myAlpha.Control.RectangleToScreen(myAlpha.Control.ClientRectangle).Right, 400, "on the left");

      Form floating = (Form) myGamma.Control.TopLevelControl;
      Assert.AreNotSame(myHostForm, floating);
      Assert.AreSame(myHostForm, floating.Owner);
      Assert.AreEqual(new Rectangle(500, 150, 250, 200), floating.Bounds);

      XmlElement layout = WriteLayout();
      Assert.AreEqual(2, layout.ChildNodes.Count, layout.OuterXml);
      XmlElement left = (XmlElement) layout.ChildNodes[0];
      Assert.AreEqual("OnSideLayout", left.Name);
      Assert.AreEqual("LEFT", left.GetAttribute("mySide"));
      Assert.IsNotNull(left.SelectSingleNode("myInternalAbsoluteLayout/TabbedLayout"), left.OuterXml);
      Assert.AreEqual("Alpha " + myBeta.Id, Ids(left));
      Assert.AreEqual("FloatingLayout", layout.ChildNodes[1].Name);
      Assert.AreEqual(myGamma.Id, Ids((XmlElement) layout.ChildNodes[1]));
    }

    /// <summary>
    /// The host commands: ActivateTool.Alpha (the tool the descriptor names) makes Alpha the recent
    /// tool, then Gamma is activated; CloseRecentTool closes Gamma; with Beta's tab in front,
    /// ActivateRecentTool brings Alpha's back.
    /// </summary>
    [Test]
    public void RecentToolCommandsActOnTheToolUsedLast()
    {
      Assert.AreEqual(EnvDTE.vsCommandStatus.vsCommandStatusSupported, QueryStatus("MelbeTra.WindowManager.CloseRecentTool"), "no tool used yet");
      Assert.IsTrue(Exec("MelbeTra.ActivateTool.Alpha"));
      myManager.ActivateTool(myGamma);
      bool gammaClosed = false;
      myGamma.ToolClosed += delegate { gammaClosed = true; };

      Assert.AreEqual(EnvDTE.vsCommandStatus.vsCommandStatusSupported | EnvDTE.vsCommandStatus.vsCommandStatusEnabled, QueryStatus("MelbeTra.WindowManager.CloseRecentTool"));
      Assert.IsTrue(Exec("MelbeTra.WindowManager.CloseRecentTool"));
      Assert.IsTrue(gammaClosed);
      Assert.IsNull(myManager.GetToolWindowFrame(myGamma.Id));
      Assert.IsNotNull(myManager.GetToolWindowFrame("Alpha"));

      myManager.ShowTool(myBeta);
      Application.DoEvents();
      Assert.IsTrue(myBeta.Control.Visible);
      Assert.IsFalse(myAlpha.Control.Visible);
      Assert.IsTrue(Exec("MelbeTra.WindowManager.ActivateRecentTool"));
      Assert.IsTrue(myAlpha.Control.Visible);
      Assert.IsFalse(myBeta.Control.Visible);
    }

    /// <summary>
    /// The layout read back from its XML puts the windows back as they were (here after reading an
    /// empty layout, which leaves every tool floating on its own).
    /// </summary>
    [Test]
    public void LayoutReadBackFromXmlIsTheSame()
    {
      Form floating = (Form) myGamma.Control.TopLevelControl;
      string written = WriteLayout().OuterXml;

      myManager.ReadFromXml(new XmlDocument().CreateElement("WindowManagerImpl"));
      Application.DoEvents();
      Assert.AreEqual(3, WriteLayout().SelectNodes("FloatingLayout").Count);
      Assert.AreNotSame(myHostForm, myAlpha.Control.TopLevelControl);

      XmlDocument document = new XmlDocument();
      document.LoadXml(written);
      myManager.ReadFromXml(document.DocumentElement);
      Application.DoEvents();
      Assert.AreEqual(written, WriteLayout().OuterXml);
      Assert.AreSame(myHostForm, myAlpha.Control.TopLevelControl);
      Assert.AreSame(TabsOf(myAlpha.Control), TabsOf(myBeta.Control));
      Assert.AreNotSame(floating, myGamma.Control.TopLevelControl);
      Assert.AreEqual(floating.Bounds, ((Form) myGamma.Control.TopLevelControl).Bounds);
    }

    /// <summary>
    /// A container docked with no tool in it (as a results window waits for its first results)
    /// stays out of sight; its first tab shows it, closing the last tab hides it again.
    /// </summary>
    [Test]
    public void EmptyContainerIsHiddenUntilItHoldsATool()
    {
      ToolContainer results = new ToolContainer("Results", false, true, true);
      myManager.AddTool(results, new OnSideLayout(ESide.BOTTOM, new ContainerLayout("Results", new TabbedLayout()), 1.0, Point.Empty, new Size(0, 150)));
      Application.DoEvents();
      Assert.IsFalse(results.Visible);

      ToolContent found = new ToolContent(myManager.RegisterTemporaryTool("Found", null), true, null, new ListBox());
      myManager.AddTool(found, new InTabbedLayout("Results", false, new SingleToolContentLayout(found.Id)));
      Application.DoEvents();
      Assert.IsTrue(results.Visible);
      Assert.IsTrue(found.Control.Visible);

      bool closed = false;
      found.ToolClosed += delegate { closed = true; };
      myManager.RemoveTool(found);
      Application.DoEvents();
      Assert.IsTrue(closed);
      Assert.IsFalse(results.Visible);
      Assert.IsTrue(myAlpha.Control.Visible || myBeta.Control.Visible, "the other windows stay");
    }
  }
}
