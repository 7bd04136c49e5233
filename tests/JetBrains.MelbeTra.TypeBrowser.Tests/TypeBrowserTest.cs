using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Tests;
using static JetBrains.MelbeTra.Tests.TreeRows;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.WindowManagement;
using NUnit.Framework;
using DataConstants = JetBrains.MelbeTra.DataConstants;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.TypeBrowser.Tests
{
  /// <summary>
  /// The newer type browser in the add-in, behind the licence check as tests/JetBrains.MelbeTra.Tests tries the
  /// add-in's commands: the host has a solution of C# files open, the shell loads the newer assemblies of the add-in's
  /// list, and the browser is opened through its host command ShowTypeBrowser.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class TypeBrowserTest
  {
    private const string SHAPES =
      "namespace Shapes\n{\n" +
      "  /// <summary>A figure with an area.</summary>\n" +
      "  public interface IShape\n  {\n    double Area();\n  }\n\n" +
      "  public enum Kind\n  {\n    Round,\n    Angular = 4\n  }\n\n" +
      "  public class Circle : IShape\n  {\n    private double myRadius;\n\n" +
      "    public Circle(double radius)\n    {\n      myRadius = radius;\n    }\n\n" +
      "    /// <summary>The area inside the circle, as that of a <see cref=\"T:Shapes.Square\"/>.</summary>\n" +
      "    /// <returns>Pi times the radius squared.</returns>\n" +
      "    public double Area()\n    {\n      return 3.14 * myRadius * myRadius;\n    }\n\n" +
      "    public double Radius\n    {\n      get { return myRadius; }\n    }\n  }\n\n" +
      "  public class Square : IShape\n  {\n    public double Area()\n    {\n      return 1;\n    }\n  }\n}\n";

    private AddInHost myHost;
    private HostUser myUser;
    private TypeBrowserControl myBrowser;
    private SimpleTreeControl myTypes;
    private SimpleTreeControl myMembers;

    [OneTimeSetUp]
    public void SetUpHost()
    {
      myHost = new AddInHost(new Assembly[] {typeof (ActionManager).Assembly, typeof (TabControl.TabControlX).Assembly,
        typeof (WindowManager).Assembly, typeof (TypeBrowser).Assembly}, "Shapes.cs", SHAPES);
      // The tree-list control shows its trial notice once (a modal window), which the user closes.
      myUser = new HostUser();
      ShowBrowser();
    }

    private void ShowBrowser()
    {
      Assert.IsTrue(myHost.Exec("ShowTypeBrowser"));
      myBrowser = (TypeBrowserControl) ((ToolContent) WindowManagerBase.Instance.FindToolItem(TypeBrowserDescriptor.ID).Tool).Control;
      myTypes = (SimpleTreeControl) typeof (TypeBrowserControl).GetField("treeTypes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(myBrowser);
      myMembers = (SimpleTreeControl) typeof (TypeBrowserControl).GetField("treeMembers", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(myBrowser);
    }

    /// <summary>
    /// Each test starts from the top rows, folded (what is open below them stays open).
    /// </summary>
    [SetUp]
    public void Fold()
    {
      foreach (TreeListNode node in myTypes.Nodes)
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

    private static ITypeElement Type(string name)
    {
      IDeclarationsCache cache = PsiManager.GetInstance(Solution).GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(Solution, false));
      return (ITypeElement) cache[name].GetDeclaredElement();
    }

    /// <summary>
    /// The text of the documentation pane, as its browser shows the page.
    /// </summary>
    private string Documentation
    {
      get { return Browser.Controls[0].Text.Replace("\r\n", "\n"); }
    }

    private AxSHDocVw.AxWebBrowser Browser
    {
      get { return (AxSHDocVw.AxWebBrowser) Find(myBrowser, typeof (AxSHDocVw.AxWebBrowser)); }
    }

    private static Control Find(Control parent, Type type)
    {
      foreach (Control child in parent.Controls)
      {
        Control found = type.IsInstanceOfType(child) ? child : Find(child, type);
        if (found != null)
          return found;
      }
      return null;
    }

    /// <summary>
    /// The command shows the browser in the host's window: the solution's project and its library, the project's
    /// namespace with its types grouped by kind; the type chosen shows its members grouped by kind.
    /// </summary>
    [Test, Order(1)]
    public void CommandShowsTheSolutionsTypesAndTheirMembers()
    {
      Assert.AreSame(myHost.MainForm, myBrowser.TopLevelControl);
      Assert.IsTrue(myBrowser.Visible);
      Assert.AreEqual("Project\nVSDummy project\nmscorlib\n", Rows(myTypes));
      Expand(myTypes, "Project");
      Expand(myTypes, "Shapes");
      Assert.AreEqual("Project\n  Shapes\n    Classes\n      Circle\n      Square\n    Enums\n      Kind\n    Interfaces\n      IShape\nVSDummy project\nmscorlib\n", Rows(myTypes));

      myTypes.FocusedNode = Row(myTypes, "Circle");
      Application.DoEvents();
      Assert.AreEqual("Shapes.Circle\n  Constructors\n    Circle(double)\n  Fields\n    myRadius : double\n  Methods\n    Area() : double\n  Properties\n    Radius : double\n", Rows(myMembers));
      myTypes.FocusedNode = Row(myTypes, "Kind");
      Application.DoEvents();
      StringAssert.StartsWith("Shapes.Kind\n  Enum Members\n    Angular : Kind\n    Round : Kind\n  Operators\n", Rows(myMembers));
      HostUser.Screenshot();
    }

    /// <summary>
    /// Show (as the find results' library usages call it) goes to a member: its type is chosen, the member is
    /// focused and its documentation shown, and the browser hands the member on as its context's declared element;
    /// the documentation's link goes to the type it names.
    /// </summary>
    [Test, Order(2)]
    public void ShowGoesToAMemberWithItsDocumentation()
    {
      IDeclaredElement area = Type("Shapes.Circle").GetMembers("Area")[0];
      TypeBrowser.GetInstance(Solution).Show(area, true);
      Application.DoEvents();
      Assert.AreEqual("Circle", Focused(myTypes));
      Assert.AreEqual("Area() : double", Focused(myMembers));
      Assert.AreSame(area, myBrowser.GetData(DataConstants.DECLARED_ELEMENT));
      StringAssert.Contains("The area inside the circle, as that of a Shapes.Square.", Documentation);
      StringAssert.Contains("Returns:\nPi times the radius squared.", Documentation);

      // A click on the link: the browser navigates to its address, as Internet Explorer gives it.
      object none = null;
      Browser.Navigate("cref://T:Shapes.Square/", ref none, ref none, ref none, ref none);
      Application.DoEvents();
      Assert.AreEqual("Square", Focused(myTypes));
      Assert.AreEqual("Shapes.Square", Focused(myMembers));
      Assert.AreSame(Type("Shapes.Square"), myBrowser.GetData(DataConstants.DECLARED_ELEMENT));
    }

    /// <summary>
    /// Typing in a tree goes to the first row that starts with the text typed (in any case); Down goes to the next
    /// match, Escape ends the search; past the last row Down goes round to the first.
    /// </summary>
    [Test, Order(3)]
    public void SpeedSearchAndCyclicScrollInTheTree()
    {
      Expand(myTypes, "Project");
      Expand(myTypes, "Shapes");
      myTypes.Focus();
      myTypes.FocusedNode = Row(myTypes, "Project");
      TreeRows.Type(myTypes, "c");
      Assert.AreEqual("Classes", Focused(myTypes));
      TreeRows.Type(myTypes, "i");
      Assert.AreEqual("Circle", Focused(myTypes));
      Key(myTypes, Keys.Escape);
      TreeRows.Type(myTypes, "s");
      Assert.AreEqual("Square", Focused(myTypes), "a new search starts from the row focused");
      Key(myTypes, Keys.Down);
      Assert.AreEqual("Shapes", Focused(myTypes), "round to the next match");
      Key(myTypes, Keys.Escape);

      myTypes.FocusedNode = Row(myTypes, "mscorlib");
      Key(myTypes, Keys.Down);
      Assert.AreEqual("Project", Focused(myTypes));
      Key(myTypes, Keys.Up);
      Assert.AreEqual("mscorlib", Focused(myTypes));
    }

    /// <summary>
    /// The toolbar's buttons turn the grouping by kind off (and on again) in both trees.
    /// </summary>
    [Test, Order(4)]
    public void ToolbarTurnsTheGroupingOff()
    {
      Expand(myTypes, "Project");
      Expand(myTypes, "Shapes");
      myTypes.FocusedNode = Row(myTypes, "Square");
      ToolBar toolBar = (ToolBar) Find(myBrowser, typeof (ToolBar));
      MethodInfo click = typeof (ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic);
      try
      {
        click.Invoke(toolBar, new object[] {new ToolBarButtonClickEventArgs(toolBar.Buttons[0])});
        click.Invoke(toolBar, new object[] {new ToolBarButtonClickEventArgs(toolBar.Buttons[1])});
        Application.DoEvents();
        Assert.AreEqual("Project\n  Shapes\n    Circle\n    IShape\n    Kind\n    Square\nVSDummy project\nmscorlib\n", Rows(myTypes));
        Assert.AreEqual("Square", Focused(myTypes), "the type shown before");
        Assert.AreEqual("Shapes.Square\n  Area() : double\n", Rows(myMembers));
      }
      finally
      {
        click.Invoke(toolBar, new object[] {new ToolBarButtonClickEventArgs(toolBar.Buttons[0])});
        click.Invoke(toolBar, new object[] {new ToolBarButtonClickEventArgs(toolBar.Buttons[1])});
      }
      Assert.AreEqual("Shapes.Square\n  Methods\n    Area() : double\n", Rows(myMembers));
    }

    /// <summary>
    /// A file added to the project: once the caches have its types, the tree shows them (after the others, which
    /// see the project without it).
    /// </summary>
    [Test, Order(5)]
    public void FileAddedToTheProjectShowsItsTypes()
    {
      Expand(myTypes, "Project");
      File.WriteAllText(myHost.PathOf("Figures.cs"), "namespace Figures\n{\n  public struct Point\n  {\n  }\n}\n");
      myHost.Dte.Solution.Projects.Item(1).ProjectItems.AddFromFile(myHost.PathOf("Figures.cs"));
      Application.DoEvents();
      Expand(myTypes, "Figures");
      StringAssert.StartsWith("Project\n  Figures\n    Structs\n      Point\n  Shapes\n", Rows(myTypes));
    }

    /// <summary>
    /// The solution closed (the browser goes with it) and opened again: the command shows the browser anew, listing
    /// the types (the last test).
    /// </summary>
    [Test, Order(6)]
    public void BrowserShowsTheTypesOfTheSolutionOpenedAgain()
    {
      string solution = myHost.Dte.Solution.FullName;
      myHost.Dte.Solution.Close(false);
      // The user leaves the solution's progress window alone.
      myUser.Answer(typeof (Progress.ProgressWindow), delegate { });
      myHost.Dte.Solution.Open(solution);
      ShowBrowser();
      Expand(myTypes, "Project");
      Expand(myTypes, "Shapes");
      StringAssert.Contains("\n  Shapes\n    Classes\n      Circle\n      Square\n", Rows(myTypes));
    }
  }
}
