using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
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

    /// <summary>
    /// The rows the tree shows, one a line, indented by their depth.
    /// </summary>
    private string Rows
    {
      get
      {
        StringBuilder rows = new StringBuilder();
        for (TreeListNode node = myTree.Nodes[0]; node != null; node = node.NextVisibleNode)
          rows.Append(new string(' ', 2 * node.Level)).Append(((DevExpressTreeNode) node).RichText.Text).Append('\n');
        return rows.ToString();
      }
    }

    private TreeListNode Row(string text)
    {
      for (TreeListNode node = myTree.Nodes[0]; node != null; node = node.NextVisibleNode)
        if (((DevExpressTreeNode) node).RichText.Text == text)
          return node;
      throw new ArgumentException(text + " not shown:\n" + Rows);
    }

    private void Expand(string text)
    {
      Row(text).Expanded = true;
      Application.DoEvents();
    }

    private string Focused
    {
      get { return myTree.FocusedNode == null ? null : ((DevExpressTreeNode) myTree.FocusedNode).RichText.Text; }
    }

    private object Data(IDataConstant constant)
    {
      return ((IDataProvider) myExplorer).GetData(constant);
    }

    private static void Type(Control control, string text)
    {
      foreach (char c in text)
        typeof (Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] {new KeyPressEventArgs(c)});
      Application.DoEvents();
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
      Expand("Project");
      Expand("References");
      Expand("Figures");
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
      Expand("Project");
      Expand("Figures");
      foreach (string row in new string[] {"Circle.cs", "Figures"})
      {
        Rectangle bounds = myTree.ViewInfo.RowsInfo[Row(row)].DataRect;
        Point point = new Point(bounds.Left + 20, bounds.Top + bounds.Height / 2);
        Cursor.Position = myTree.PointToScreen(point);
        Raise(myTree, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 2, point.X, point.Y, 0));
        Raise(myTree, "OnDoubleClick", EventArgs.Empty);
        Application.DoEvents();
      }
      Assert.AreEqual(myHost.PathOf("Figures/Circle.cs"), myHost.Dte.ActiveDocument.FullName);
      Assert.AreEqual(1, myHost.Dte.RunningDocuments.Documents.Count, "the folder opened nothing");
    }
  }
}
