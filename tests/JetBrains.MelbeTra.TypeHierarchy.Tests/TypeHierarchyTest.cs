using System;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Tests;
using JetBrains.MelbeTra.TypeHierarchy.UI;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using JetBrains.MelbeTra.WindowManagement;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.TypeHierarchy.Tests
{
  /// <summary>
  /// The type hierarchy in the add-in, behind the licence check as tests/JetBrains.MelbeTra.Tests runs the add-in's
  /// commands: the host has a solution of C# files open, the add-in's shell has loaded the newer assemblies of its
  /// list, and the host runs MelbeTra.TypeHierarchy.Show on the type at the caret. The user runs the other handlers
  /// from the panel's toolbar and from its tree's context menu. The tree's root is not shown: the class line starts
  /// below Object, and the tab names the type whose supertypes or subtypes are listed.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class TypeHierarchyTest
  {
    private const string ISHAPE = "namespace Geo\n{\n    public interface IShape\n    {\n        int Area();\n    }\n}\n";
    private const string SHAPE = "namespace Geo\n{\n    public abstract class Shape : IShape\n    {\n        public abstract int Area();\n    }\n}\n";
    private const string CIRCLE = "namespace Geo\n{\n    public class Circle : Shape\n    {\n        public override int Area()\n        {\n            return 3;\n        }\n    }\n}\n";
    private const string SQUARE = "namespace Geo\n{\n    public class Square : Shape\n    {\n        public override int Area()\n        {\n            Circle circle = new Circle();\n            return circle.Area() + 1;\n        }\n    }\n}\n";

    private AddInHost myHost;
    private HostUser myUser;

    [OneTimeSetUp]
    public void SetUp()
    {
      // The tree list shows its trial notice once per process; a user closes it.
      DevExpress.Utils.About.AboutProductsEx.DialogShown += delegate(object sender, EventArgs e)
      {
        ((DevExpress.Utils.About.AboutProductsEx) sender).OkButton.PerformClick();
      };
      myHost = new AddInHost(new Assembly[] {typeof (ActionManager).Assembly, typeof (TabControl.TabControlX).Assembly, typeof (WindowManager).Assembly, typeof (TypeHierarchyPanel).Assembly},
        "IShape.cs", ISHAPE, "Shape.cs", SHAPE, "Circle.cs", CIRCLE, "Square.cs", SQUARE);
      myUser = new HostUser();
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      myUser.Dispose();
      myHost.Dispose();
    }

    [TearDown]
    public void NoWindowWasCancelled()
    {
      CollectionAssert.IsEmpty(myUser.Cancelled);
    }

    /// <summary>
    /// The user opens the hierarchy of what the caret is on: its panel is in front in the tool window.
    /// </summary>
    private TypeHierarchyPanel Show(string file, string caretBefore)
    {
      myHost.Open(file, caretBefore);
      Assert.IsTrue(myHost.Exec("TypeHierarchy.Show"));
      Wait();
      return (TypeHierarchyPanel) Find(WindowManager.Instance.MainForm, typeof (TypeHierarchyPanel));
    }

    /// <summary>
    /// The panel's alarms (the start element's focus) run.
    /// </summary>
    private static void Wait()
    {
      DateTime end = DateTime.Now.AddMilliseconds(300);
      while (DateTime.Now < end)
        Application.DoEvents();
    }

    private static Control Find(Control control, Type type)
    {
      if (type.IsInstanceOfType(control) && control.Visible)
        return control;
      foreach (Control child in control.Controls)
      {
        Control found = Find(child, type);
        if (found != null)
          return found;
      }
      return null;
    }

    private static SimpleTreeControl Tree(TypeHierarchyPanel panel)
    {
      return (SimpleTreeControl) panel.Control;
    }

    /// <summary>
    /// The rows the tree shows, one a line, indented by level.
    /// </summary>
    private static string Rows(TypeHierarchyPanel panel)
    {
      StringBuilder rows = new StringBuilder();
      AddRows(Tree(panel).Nodes, "", rows);
      return rows.ToString();
    }

    private static void AddRows(TreeListNodes nodes, string indent, StringBuilder rows)
    {
      foreach (DevExpressTreeNode node in nodes)
      {
        rows.Append(indent + node.RichText.Text + "\n");
        if (node.Expanded)
          AddRows(node.Nodes, indent + "  ", rows);
      }
    }

    private static DevExpressTreeNode Node(TypeHierarchyPanel panel, string text)
    {
      foreach (TreeListNode node in Tree(panel).Nodes)
      {
        if (((DevExpressTreeNode) node).RichText.Text == text)
          return (DevExpressTreeNode) node;
        foreach (TreeListNode child in node.Nodes)
          if (((DevExpressTreeNode) child).RichText.Text == text)
            return (DevExpressTreeNode) child;
      }
      return null;
    }

    private static string TabTitle(TypeHierarchyPanel panel)
    {
      Control page = panel;
      while (!(page is TabControl.ITabPage))
        page = page.Parent;
      return ((TabControl.ITabPage) page).TabCaption.Control.Text;
    }

    /// <summary>
    /// The toolbar's button, as the action manager's periodic update (which the engine's test shell does not run)
    /// shows it.
    /// </summary>
    private static ToolBarButton Button(TypeHierarchyPanel panel, string text)
    {
      typeof (ActionManagerBase).GetMethod("UpdateToolbars", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ActionManager.Instance, new object[] {null});
      foreach (ToolBarButton button in ((ToolBar) Find(panel, typeof (ToolBar))).Buttons)
        if (button.Text == text)
          return button;
      return null;
    }

    /// <summary>
    /// The user clicks the button of the panel's toolbar.
    /// </summary>
    private static void Click(TypeHierarchyPanel panel, string text)
    {
      ToolBarButton button = Button(panel, text);
      Assert.IsTrue(button.Enabled, text);
      typeof (ToolBar).GetMethod("OnButtonClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button.Parent, new object[] {new ToolBarButtonClickEventArgs(button)});
      Wait();
    }

    /// <summary>
    /// The user selects the node and opens the tree's context menu (the menu key, as the add-in's action manager
    /// shows it for the control that holds the focus); answers its item whose text starts so.
    /// </summary>
    private static ToolStripItem ContextMenu(TypeHierarchyPanel panel, string node, string item)
    {
      Tree(panel).FocusedNode = Node(panel, node);
      IDataContext context = new DataContextImpl(Tree(panel), new DataRuleCollection());
      IContextMenuProvider provider = context.GetData(ActionManager.CONTEXT_MENU_ID_DATA_CONSTANT);
      Point point;
      IActionContextMenu menu = ActionManager.Instance.ActionBarManager.CreateActionContextMenu(provider.GetContextMenuId(out point), provider.Control);
      menu.Update(context);
      foreach (ToolStripItem menuItem in ((ToolStrip) menu).Items)
        if (menuItem.Text.StartsWith(item))
          return menuItem;
      return null;
    }

    private void AssertCaretAt(string file, string before)
    {
      IEditor editor = MelbeTraShell.Instance.EditorManager.GetActiveEditor();
      Assert.AreEqual(myHost.PathOf(file), editor.Document.ProjectItem.Location);
      Assert.AreEqual(editor.Document.GetText().IndexOf(before), editor.CaretModel.GetOffset());
    }

    /// <summary>
    /// On a class (here where Circle names its base), the class line down to the type and the type's subtypes, the
    /// type focused; on an interface, its subtypes; on a variable, or a constructor's call, the hierarchy of its
    /// class. On no type the command is not available.
    /// </summary>
    [Test, Order(1)]
    public void ShowOpensTheHierarchyOfTheTypeAtTheCaret()
    {
      TypeHierarchyPanel panel = Show("Circle.cs", "Shape\n");
      Assert.AreEqual("Hierarchy for Shape", TabTitle(panel));
      Assert.AreEqual("Shape in Geo\n  Circle in Geo\n  Square in Geo\n", Rows(panel));
      Assert.AreSame(Node(panel, "Shape in Geo"), Tree(panel).FocusedNode);

      panel = Show("Shape.cs", "IShape\n");
      Assert.AreEqual("Subtypes of IShape", TabTitle(panel));
      Assert.AreEqual("Shape in Geo\n", Rows(panel));

      Assert.AreEqual("Hierarchy for Circle", TabTitle(Show("Square.cs", "circle.Area")));
      Assert.AreEqual("Hierarchy for Circle", TabTitle(Show("Square.cs", "Circle()")));

      myHost.Open("Circle.cs", "3;");
      Assert.IsFalse(myHost.Exec("TypeHierarchy.Show"));
    }

    /// <summary>
    /// The toolbar's view buttons show the supertypes, the subtypes and the class line of the same type, the one
    /// shown pushed; an interface has no class line.
    /// </summary>
    [Test, Order(2)]
    public void ToolbarSwitchesBetweenSupertypesSubtypesAndClassLine()
    {
      TypeHierarchyPanel panel = Show("Circle.cs", "Shape\n");
      Assert.IsTrue(Button(panel, "Class Hierarchy").Pushed);
      Click(panel, "Supertypes");
      Assert.AreEqual("Supertypes of Shape", TabTitle(panel));
      Assert.AreEqual("IShape in Geo\nObject in System\n", Rows(panel));
      Assert.IsTrue(Button(panel, "Supertypes").Pushed);
      Assert.IsFalse(Button(panel, "Class Hierarchy").Pushed);
      Click(panel, "Subtypes");
      Assert.AreEqual("Circle in Geo\nSquare in Geo\n", Rows(panel));
      Click(panel, "Class Hierarchy");
      Assert.AreEqual("Shape in Geo\n  Circle in Geo\n  Square in Geo\n", Rows(panel));

      panel = Show("Shape.cs", "IShape\n");
      Assert.IsTrue(Button(panel, "Subtypes").Pushed);
      Assert.IsFalse(Button(panel, "Class Hierarchy").Enabled);
    }

    /// <summary>
    /// Expand All opens every level, Collapse All closes the levels below the type's own.
    /// </summary>
    [Test, Order(3)]
    public void ExpandAllAndCollapseAll()
    {
      TypeHierarchyPanel panel = Show("Shape.cs", "IShape\n");
      Click(panel, "Expand All");
      Assert.AreEqual("Shape in Geo\n  Circle in Geo\n  Square in Geo\n", Rows(panel));
      Click(panel, "Collapse All");
      Assert.AreEqual("Shape in Geo\n", Rows(panel));
    }

    /// <summary>
    /// From the tree's context menu: Go to Declaration shows the selected type's declaration in the editor; Base on
    /// names the selected type and makes it the hierarchy's type.
    /// </summary>
    [Test, Order(4)]
    public void ContextMenuGoesToTheDeclarationAndBasesTheHierarchyOnTheSelectedType()
    {
      TypeHierarchyPanel panel = Show("Shape.cs", "Shape :");
      ContextMenu(panel, "Square in Geo", "Go to Declaration").PerformClick();
      AssertCaretAt("Square.cs", "Square :");

      ToolStripItem baseOn = ContextMenu(panel, "Circle in Geo", "Base on");
      Assert.AreEqual("Base on Class Geo.Circle", baseOn.Text);
      baseOn.PerformClick();
      Wait();
      Assert.AreEqual("Hierarchy for Circle", TabTitle(panel));
      Assert.AreEqual("Shape in Geo\n  Circle in Geo\n", Rows(panel));
      Assert.IsFalse(ContextMenu(panel, "Circle in Geo", "Base on").Enabled, "the hierarchy's own type");
    }

    /// <summary>
    /// With Autoscroll to Source on, the editor follows the tree's selection (the tree keeps the focus); off, it
    /// stays.
    /// </summary>
    [Test, Order(5)]
    public void AutoscrollShowsTheSelectedTypesSource()
    {
      TypeHierarchyPanel panel = Show("Circle.cs", "Shape\n");
      Click(panel, "Autoscroll to Source");
      Assert.IsTrue(Button(panel, "Autoscroll to Source").Pushed);
      Tree(panel).FocusedNode = Node(panel, "Square in Geo");
      AssertCaretAt("Square.cs", "Square :");
      Assert.IsTrue(Tree(panel).Focused);

      Click(panel, "Autoscroll to Source");
      Tree(panel).FocusedNode = Node(panel, "Circle in Geo");
      AssertCaretAt("Square.cs", "Square :");
    }

    /// <summary>
    /// Last, as it changes the code: Refresh searches the code again: a class added since the hierarchy was opened shows up.
    /// </summary>
    [Test, Order(6)]
    public void RefreshShowsTheCodeAsItIsNow()
    {
      TypeHierarchyPanel panel = Show("Circle.cs", "Shape\n");
      IEditor editor = myHost.Open("Square.cs", "}\n}");
      ((VisualStudio.TextView) myHost.MainForm.ActiveControl).Buffer.Replace(editor.CaretModel.GetOffset() + 2, 0, "\n    public class Oval : Shape\n    {\n        public override int Area()\n        {\n            return 2;\n        }\n    }\n");
      IProjectItem item = editor.Document.ProjectItem;
      AddInHost.WaitFor(delegate { return PsiManager.GetInstance(item.GetSolution()).IsCommitted(item); });
      AddInHost.WaitFor(delegate
      {
        Click(panel, "Refresh");
        return Rows(panel).Contains("Oval");
      });
      Assert.AreEqual("Shape in Geo\n  Circle in Geo\n  Oval in Geo\n  Square in Geo\n", Rows(panel));
    }
  }
}
