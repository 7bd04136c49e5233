using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Tests;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.Vcs.SCI;
using JetBrains.MelbeTra.WindowManagement;
using NUnit.Framework;
using DataConstants = JetBrains.MelbeTra.DataConstants;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.SolutionExplorer.Tests
{
  /// <summary>
  /// The newer solution explorer, behind the licence check as tests/JetBrains.MelbeTra.Tests tries the add-in's
  /// commands: the engine's shell (TEST, a configuration where the program holds the solution itself, HOST_SOLUTION)
  /// in internal mode loads the newer assemblies of the add-in's list, and the explorer, a component of the solution
  /// opened, docks its tool window in the host's window.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class SolutionExplorerTest
  {
    private AddInHost myHost;
    private HostUser myUser;
    private Control myExplorer;
    private SimpleTreeControl myTree;

    [OneTimeSetUp]
    public void SetUpHost()
    {
      myHost = new AddInHost(true, null, "Square.cs", "class Square {}\n", "Rect.cs", "class Rect {}\n");
      // The add-in loads its list at its start, before a solution opens: the solution is closed meanwhile. It opens
      // again with a folder of the project, Figures, holding Circle.cs, and a file on disk that no project holds.
      string solution = myHost.Dte.Solution.FullName;
      myHost.Dte.Solution.Close(false);
      MelbeTraShell.Instance.LoadAssemblies(typeof (ActionManager).Assembly, typeof (TabControl.TabControlX).Assembly,
        typeof (WindowManager).Assembly, typeof (VcsManager).Assembly, typeof (SolutionExplorer).Assembly);
      Directory.CreateDirectory(myHost.PathOf("Figures"));
      File.WriteAllText(myHost.PathOf("Figures/Circle.cs"), "class Circle {}\n");
      File.WriteAllText(myHost.PathOf("Notes.txt"), "to do\n");
      string project = myHost.PathOf("Project.csproj");
      File.WriteAllText(project, File.ReadAllText(project).Replace("<ItemGroup>", "<ItemGroup><Compile Include=\"Figures\\Circle.cs\"/>"));
      // The tree-list control shows its trial notice once (a modal window), which the user closes.
      // The user leaves the solution's progress window alone.
      myUser = new HostUser();
      myUser.Answer(typeof (Progress.ProgressWindow), delegate { });
      myHost.Dte.Solution.Open(solution);
      FindExplorer();
    }

    /// <summary>
    /// The explorer's tool window and its tree, as the solution open shows them.
    /// </summary>
    private void FindExplorer()
    {
      myExplorer = ((ToolContent) WindowManagerBase.Instance.FindToolItem(SolutionExplorerDescriptor.ID).Tool).Control;
      myTree = (SimpleTreeControl) myExplorer.GetType().GetProperty("SolutionTree").GetValue(myExplorer, null);
    }

    /// <summary>
    /// Each test starts from the projects folded.
    /// </summary>
    [SetUp]
    public void Fold()
    {
      foreach (TreeListNode node in myTree.Nodes[0].Nodes)
        node.Expanded = false;
      Application.DoEvents();
    }

    [OneTimeTearDown]
    public void TearDownHost()
    {
      myUser.Dispose();
      myHost.Dispose();
    }

    private static ISolution Solution
    {
      get { return MelbeTraShell.Instance.ProjectManager.GetCurrentSolution(); }
    }

    private string Rows
    {
      get { return TreeRows.Rows(myTree); }
    }

    private object Data(IDataConstant constant)
    {
      return ((IDataProvider) myExplorer).GetData(constant);
    }

    private static void Raise(Control control, string method, EventArgs e)
    {
      control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] {e.GetType()}, null).Invoke(control, new object[] {e});
    }

    /// <summary>
    /// The explorer's tool window stands in the host's window: the solution, its projects (the host's placeholder
    /// project too, whose language has no tree builder), and in a project its references first, then its folders,
    /// then its files, each by name.
    /// </summary>
    [Test, Order(1)]
    public void ShowsTheSolutionsProjectsFoldersAndFilesAsATree()
    {
      Assert.AreSame(myHost.MainForm, myExplorer.TopLevelControl);
      Assert.IsTrue(myExplorer.Visible);
      Assert.AreEqual("Solution 'Solution'\n  Project\n  VSDummy project (Unknown language)\n", Rows);
      TreeRows.Expand(myTree, "Project");
      TreeRows.Expand(myTree, "References");
      TreeRows.Expand(myTree, "Figures");
      Assert.AreEqual("Solution 'Solution'\n  Project\n    References\n      mscorlib\n    Figures\n      Circle.cs\n    Rect.cs\n    Square.cs\n" +
        "  VSDummy project (Unknown language)\n", Rows);
      HostUser.Screenshot();
    }

    /// <summary>
    /// A double click on a file opens it in the host's editor; on a folder it opens nothing.
    /// </summary>
    [Test, Order(2)]
    public void DoubleClickOpensTheFile()
    {
      TreeRows.Expand(myTree, "Project");
      TreeRows.Expand(myTree, "Figures");
      foreach (string row in new string[] {"Circle.cs", "Figures"})
      {
        Rectangle bounds = myTree.ViewInfo.RowsInfo[TreeRows.Row(myTree, row)].DataRect;
        Point point = new Point(bounds.Left + 20, bounds.Top + bounds.Height / 2);
        Cursor.Position = myTree.PointToScreen(point);
        Raise(myTree, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 2, point.X, point.Y, 0));
        Raise(myTree, "OnDoubleClick", EventArgs.Empty);
        Application.DoEvents();
      }
      Assert.AreEqual(myHost.PathOf("Figures/Circle.cs"), myHost.Dte.ActiveDocument.FullName);
      Assert.AreEqual(1, myHost.Dte.RunningDocuments.Documents.Count, "the folder opened nothing");
    }

    /// <summary>
    /// The explorer hands its selection to the commands of its context: the project items selected (a References
    /// node is none), the item focused, the solution; nothing once the solution has closed (Valid).
    /// </summary>
    [Test, Order(3)]
    public void SelectionIsTheContextOfTheCommands()
    {
      TreeRows.Expand(myTree, "Project");
      myTree.Selection.Set(new TreeListNode[] {TreeRows.Row(myTree, "References"), TreeRows.Row(myTree, "Square.cs"), TreeRows.Row(myTree, "Figures")});
      myTree.FocusedNode = TreeRows.Row(myTree, "Figures");
      IProjectModelElement[] elements = (IProjectModelElement[]) Data(DataConstants.PROJECT_MODEL_ELEMENTS);
      Assert.AreEqual(new string[] {"Square.cs", "Figures"}, Array.ConvertAll(elements, delegate(IProjectModelElement e) { return ((IProjectItem) e).Name; }));
      Assert.AreEqual("Figures", ((IProjectItem) Data(DataConstants.PROJECT_MODEL_ELEMENT)).Name);
      Assert.AreSame(Solution, Data(DataConstants.SOLUTION));
      Assert.IsNotNull(Data(DataConstants.SOLUTION_EXPLORER));
      myTree.FocusedNode = TreeRows.Row(myTree, "References");
      Assert.IsNull(Data(DataConstants.PROJECT_MODEL_ELEMENT));

      SolutionExplorer explorer = SolutionExplorer.GetInstance(Solution);
      ((ISolutionComponent) explorer).BeforeSolutionClosed();
      try
      {
        Assert.IsFalse(explorer.Valid);
        Assert.IsNull(Data(DataConstants.SOLUTION));
      }
      finally
      {
        ((ISolutionComponent) explorer).AfterSolutionOpened();
        FindExplorer();
      }
    }

    /// <summary>
    /// Typing in the tree goes to the next row that starts with the text; a References node is never one.
    /// </summary>
    [Test, Order(4)]
    public void SpeedSearchPassesOverTheReferences()
    {
      TreeRows.Expand(myTree, "Project");
      myTree.Focus();
      myTree.FocusedNode = TreeRows.Row(myTree, "Project");
      TreeRows.Type(myTree, "re");
      Assert.AreEqual("Rect.cs", TreeRows.Focused(myTree));
      TreeRows.Key(myTree, Keys.Escape);
    }

    /// <summary>
    /// A file added to the project and one removed from it: the tree follows the project model at once.
    /// </summary>
    [Test, Order(5)]
    public void FileAddedToTheProjectAppears()
    {
      File.WriteAllText(myHost.PathOf("Figures/Triangle.cs"), "class Triangle {}\n");
      EnvDTE.ProjectItems figures = myHost.Dte.Solution.Projects.Item(1).ProjectItems.Item("Figures").ProjectItems;
      figures.AddFromFile(myHost.PathOf("Figures/Triangle.cs"));
      Application.DoEvents();
      TreeRows.Expand(myTree, "Project");
      TreeRows.Expand(myTree, "Figures");
      StringAssert.Contains("    Figures\n      Circle.cs\n      Triangle.cs\n    Rect.cs\n", Rows);

      figures.Item("Circle.cs").Remove();
      Application.DoEvents();
      StringAssert.Contains("    Figures\n      Triangle.cs\n    Rect.cs\n", Rows);
    }

    /// <summary>
    /// The toolbar's button shows the files and folders on disk that the project does not hold (Notes.txt, Circle.cs
    /// removed from the project above; the project file is the project), folders first, by name; a file made on disk shows once
    /// the program is active again (the main form synchronizes with the file system); the button again hides them.
    /// </summary>
    [Test, Order(6)]
    public void ShowsTheFilesOnDiskThatNoProjectHolds()
    {
      ToolBar toolBar = (ToolBar) myExplorer.Controls[0].Controls[0].Controls[0];
      MethodInfo click = typeof (ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic);
      toolBar.Buttons[0].Pushed = true;
      click.Invoke(toolBar, new object[] {new ToolBarButtonClickEventArgs(toolBar.Buttons[0])});
      Application.DoEvents();
      TreeRows.Expand(myTree, "Project");
      TreeRows.Expand(myTree, "Figures");
      StringAssert.Contains("    Figures\n      Circle.cs\n      Triangle.cs\n    Notes.txt\n    Rect.cs\n    Square.cs\n  VSDummy", Rows);

      File.WriteAllText(myHost.PathOf("Later.txt"), "");
      Form mainForm = myExplorer.FindForm();
      AddInHost.WaitFor(delegate
      {
        Message activated = Message.Create(mainForm.Handle, 28, (IntPtr) 1, IntPtr.Zero);
        typeof (Form).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(mainForm, new object[] {activated});
        Application.DoEvents();
        return Rows.Contains("    Later.txt\n");
      });
      StringAssert.Contains("    Later.txt\n    Notes.txt\n", Rows);

      toolBar.Buttons[0].Pushed = false;
      click.Invoke(toolBar, new object[] {new ToolBarButtonClickEventArgs(toolBar.Buttons[0])});
      Application.DoEvents();
      StringAssert.Contains("    Figures\n      Triangle.cs\n    Rect.cs\n    Square.cs\n  VSDummy", Rows);
    }

    /// <summary>
    /// With the files on disk shown, a project folder that is gone from the disk (renamed outside the program, before it
    /// is active again) still expands to the files the project holds in it.
    /// </summary>
    [Test, Order(7)]
    public void ProjectFolderMissingOnDiskStillExpands()
    {
      ToolBar toolBar = (ToolBar) myExplorer.Controls[0].Controls[0].Controls[0];
      MethodInfo click = typeof (ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic);
      Directory.Move(myHost.PathOf("Figures"), myHost.PathOf("Moved"));
      try
      {
        toolBar.Buttons[0].Pushed = true;
        click.Invoke(toolBar, new object[] {new ToolBarButtonClickEventArgs(toolBar.Buttons[0])});
        Application.DoEvents();
        TreeRows.Expand(myTree, "Project");
        TreeRows.Expand(myTree, "Figures");
        StringAssert.Contains("    Figures\n      Triangle.cs\n", Rows);
      }
      finally
      {
        Directory.Move(myHost.PathOf("Moved"), myHost.PathOf("Figures"));
        toolBar.Buttons[0].Pushed = false;
        click.Invoke(toolBar, new object[] {new ToolBarButtonClickEventArgs(toolBar.Buttons[0])});
      }
    }
  }
  /// <summary>
  /// The add-in (VS_ADDIN) leaves the solution to the host's own explorer: its shell, loading the assembly, makes the
  /// tool's host command ActivateTool.SolutionExplorer, which stays disabled, and no explorer for the host's solution.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class SolutionExplorerInTheAddInTest
  {
    [Test]
    public void TheAddInHasTheToolsCommandAndTheHostsExplorer()
    {
      AddInHost.Configuration = Component.ProgramConfigurations.VS_ADDIN;
      AddInHost host = new AddInHost(new Assembly[] {typeof (ActionManager).Assembly, typeof (TabControl.TabControlX).Assembly,
        typeof (WindowManager).Assembly, typeof (VcsManager).Assembly, typeof (SolutionExplorer).Assembly}, "Square.cs", "class Square {}\n");
      try
      {
        EnvDTE.vsCommandStatus status = 0;
        object text = null;
        object addIn = ((VisualStudio.AddIn) HostUser.Member(host, "myAddIn")).Object;
        ((EnvDTE.IDTCommandTarget) addIn).QueryStatus("MelbeTra.ActivateTool.SolutionExplorer", EnvDTE.vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
        Assert.AreEqual(EnvDTE.vsCommandStatus.vsCommandStatusSupported, status);
        Assert.IsNull(MelbeTraShell.Instance.ProjectManager.GetCurrentSolution().GetComponent(typeof (SolutionExplorer)));
      }
      finally
      {
        host.Dispose();
        AddInHost.Configuration = Component.ProgramConfigurations.TEST;
      }
    }
  }
}
