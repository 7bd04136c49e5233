using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.Editor;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// The navigation commands, run by the host on a document open in its editor: the caret and the
  /// active document afterwards are where the command leads. They change no file, so the tests
  /// share one host.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class NavigationTest
  {
    private const string BASKET = "namespace Shop\n{\n  public class Basket\n  {\n    private Item myItem = new Item();\n\n    public int Total()\n    {\n      return myItem.Price(2);\n    }\n  }\n}\n";
    private const string ITEM = "namespace Shop\n{\n  public class Item\n  {\n    public int Price(int count)\n    {\n      return count * 10;\n    }\n  }\n}\n";

    internal const string SHAPES = "namespace Geo\n{\n  public abstract class Shape\n  {\n    public abstract int Area();\n\n    public int Twice()\n    {\n      return Area() * 2;\n    }\n  }\n\n  public class Circle : Shape\n  {\n    public override int Area()\n    {\n      return 3;\n    }\n  }\n\n  public class Square : Shape\n  {\n    public override int Area()\n    {\n      return 4;\n    }\n  }\n}\n";
    internal const string USE = "namespace Geo\n{\n  public class Use\n  {\n    public int Run()\n    {\n      Shape shape = new Circle();\n      string label = \"area\";\n      return shape.Area() + label.Length;\n    }\n  }\n}\n";
    internal const string BROKEN = "namespace Geo\n{\n  public class Broken\n  {\n    public void Go()\n    {\n      Missing one = null;\n      int two = Unknown;\n    }\n  }\n}\n";

    private AddInHost myHost;
    private HostUser myUser;

    [OneTimeSetUp]
    public void SetUp()
    {
      myHost = new AddInHost("Basket.cs", BASKET, "Item.cs", ITEM, "Shapes.cs", SHAPES, "Use.cs", USE, "Broken.cs", BROKEN);
      myUser = new HostUser();
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      myUser.Dispose();
      myHost.Dispose();
    }

    /// <summary>
    /// No window came up that the test did not expect (such as a message that nothing was found).
    /// </summary>
    [TearDown]
    public void NoWindowWasCancelled()
    {
      ArrayList cancelled = new ArrayList(myUser.Cancelled);
      myUser.Cancelled.Clear();
      CollectionAssert.IsEmpty(cancelled);
    }

    private void AssertCaretAt(string file, int offset)
    {
      IEditor editor = MelbeTraShell.Instance.EditorManager.GetActiveEditor();
      Assert.AreEqual(myHost.PathOf(file), editor.Document.ProjectItem.Location);
      Assert.AreEqual(offset, editor.CaretModel.GetOffset());
    }

    [Test]
    public void GotoDeclarationGoesToTheMethod()
    {
      myHost.Open("Basket.cs", "Price(2)");
      Assert.IsTrue(myHost.Exec("GotoDeclaration"));
      AssertCaretAt("Item.cs", ITEM.IndexOf("Price"));
    }

    [Test]
    public void GotoTypeDeclarationGoesToTheFieldsType()
    {
      myHost.Open("Basket.cs", "myItem.Price");
      Assert.IsTrue(myHost.Exec("GotoTypeDeclaration"));
      AssertCaretAt("Item.cs", ITEM.IndexOf("Item"));
    }

    /// <summary>
    /// The popup lists the types whose names match what the user types; Enter goes to the one
    /// selected. It runs before GotoFile: under Mono, the shared list's wide file entries leave its
    /// list box in a state whose next layout fails (ListBox.LastVisibleItem).
    /// </summary>
    [Test, Order(1)]
    public void GotoTypeListsTheMatchingTypesAndGoesToThePickedOne()
    {
      myHost.Open("Basket.cs", "Total");
      Assert.IsTrue(myHost.Exec("GotoType"));
      AddInHost.WaitFor(delegate { return HostUser.Find(typeof (global::MelbeTra.GotoByNameForm)) != null; });
      System.Windows.Forms.Form popup = HostUser.Find(typeof (global::MelbeTra.GotoByNameForm));
      HostUser.Type(popup, "It");
      CollectionAssert.AreEqual(new string[] {"Item"}, Listed());
      HostUser.Press(popup, System.Windows.Forms.Keys.Enter);
      AssertCaretAt("Item.cs", ITEM.IndexOf("Item"));
    }

    /// <summary>
    /// The search texts of the popup list that is shown (a popup by name fills it on a timer).
    /// </summary>
    private static ArrayList Listed()
    {
      ArrayList items = new ArrayList();
      AddInHost.WaitFor(delegate { return HostUser.Find(typeof (global::MelbeTra.ListForm)) != null; });
      global::MelbeTra.ListForm list = (global::MelbeTra.ListForm) HostUser.Find(typeof (global::MelbeTra.ListForm));
      for (int i = 0; i < list.ItemCount; i++)
        items.Add(((global::MelbeTra.IListItemDescriptor) list.ElementByIndex(i)).SearchText.Trim());
      return items;
    }

    [Test]
    public void GotoFileListsTheMatchingFilesAndOpensThePickedOne()
    {
      myHost.Open("Use.cs", "Run");
      Assert.IsTrue(myHost.Exec("GotoFile"));
      AddInHost.WaitFor(delegate { return HostUser.Find(typeof (global::MelbeTra.GotoByNameForm)) != null; });
      Form popup = HostUser.Find(typeof (global::MelbeTra.GotoByNameForm));
      HostUser.Type(popup, "Sha");
      CollectionAssert.AreEqual(new string[] {"Shapes.cs"}, Listed());
      HostUser.Press(popup, Keys.Enter);
      Assert.AreEqual(myHost.PathOf("Shapes.cs"), MelbeTraShell.Instance.EditorManager.GetActiveEditor().Document.ProjectItem.Location);
    }

    /// <summary>
    /// The popup lists the files opened before the current one; what the user types picks the
    /// first that starts with it.
    /// </summary>
    [Test]
    public void GotoRecentFilesListsTheFilesOpenedBeforeAndNarrowsThemByTypedText()
    {
      myHost.Open("Broken.cs", "Go");
      myHost.Open("Item.cs", "Price");
      myHost.Open("Use.cs", "Run");
      Assert.IsTrue(myHost.Exec("GotoRecentFiles"));
      CollectionAssert.IsSubsetOf(new string[] {"Broken.cs", "Item.cs"}, Listed());
      CollectionAssert.DoesNotContain(Listed(), "Use.cs");
      Form list = HostUser.Find(typeof (global::MelbeTra.ListForm));
      HostUser.TypeKeys(list, "Bro");
      Assert.AreEqual("Broken.cs", ((global::MelbeTra.IListItemDescriptor) ((global::MelbeTra.ListForm) list).SelectedItem).SearchText.Trim());
      HostUser.Press(list, Keys.Enter);
      AssertCaretAt("Broken.cs", BROKEN.IndexOf("Go"));
    }

    [Test]
    public void GotoBaseGoesFromTheOverrideToTheAbstractMethod()
    {
      myHost.Open("Shapes.cs", "Area()\n    {\n      return 3");
      Assert.IsTrue(myHost.Exec("GotoBase"));
      AssertCaretAt("Shapes.cs", SHAPES.IndexOf("Area"));
    }

    [Test]
    public void GotoInheritorsListsTheSubclassesAndGoesToThePickedOne()
    {
      myHost.Open("Shapes.cs", "Shape\n");
      Assert.IsTrue(myHost.Exec("GotoInheritors"));
      CollectionAssert.AreEqual(new string[] {"Circle", "Square"}, Listed());
      HostUser.Press(HostUser.Find(typeof (global::MelbeTra.ListForm)), Keys.Enter);
      AssertCaretAt("Shapes.cs", SHAPES.IndexOf("Circle"));
    }

    [Test]
    public void GotoUsageListsTheUsagesAndGoesToThePickedOne()
    {
      myHost.Open("Shapes.cs", "Area();");
      Assert.IsTrue(myHost.Exec("GotoUsage"));
      CollectionAssert.AreEqual(new string[] {"Geo.Shape.Twice: Line 9", "Geo.Use.Run: Line 9"}, Listed());
      HostUser.Press(HostUser.Find(typeof (global::MelbeTra.ListForm)), Keys.Enter);
      AssertCaretAt("Shapes.cs", SHAPES.IndexOf("Area() * 2"));
    }

    /// <summary>
    /// The user edits one file and moves on to another; the command goes back to the edit.
    /// </summary>
    [Test]
    public void GotoLastEditLocationGoesBackToTheEdit()
    {
      myHost.Open("Item.cs", "return count");
      // The host's buffer takes the edit (as its paste would); typed keys go first to the completion's key handler.
      ((VisualStudio.TextView) myHost.MainForm.ActiveControl).Buffer.Replace(ITEM.IndexOf("return count"), 0, " ");
      myHost.Open("Use.cs", "Run");
      Assert.IsTrue(myHost.Exec("GotoLastEditLocation"));
      AssertCaretAt("Item.cs", ITEM.IndexOf("return count"));
    }

    /// <summary>
    /// The stops are the members and the closing brace of each type.
    /// </summary>
    [Test]
    public void GotoNextAndPreviousMethodStepThroughTheMembers()
    {
      myHost.Open("Shapes.cs", "return Area() * 2");
      Assert.IsTrue(myHost.Exec("GotoNextMethod"));
      AssertCaretAt("Shapes.cs", SHAPES.IndexOf("}\n\n  public class Circle"));
      Assert.IsTrue(myHost.Exec("GotoPreviousMethod"));
      AssertCaretAt("Shapes.cs", SHAPES.IndexOf("Twice"));
    }

    /// <summary>
    /// The highlighter marks the unknown type, the unused variable and the unknown name; the
    /// commands step through the marks.
    /// </summary>
    [Test]
    public void GotoNextAndPreviousErrorStepThroughTheMarkedProblems()
    {
      IEditor editor = myHost.Open("Broken.cs", "Go");
      AddInHost.WaitFor(delegate
      {
        foreach (IRangeHighlighter highlighter in editor.Document.HighlightModel.GetAllHighlighters())
          if (highlighter.HighlightInfoType == HighlightInfoType.ERROR)
            return true;
        return false;
      });
      Assert.IsTrue(myHost.Exec("GotoNextError"));
      AssertCaretAt("Broken.cs", BROKEN.IndexOf("Missing"));
      Assert.IsTrue(myHost.Exec("GotoNextError"));
      AssertCaretAt("Broken.cs", BROKEN.IndexOf("one"));
      Assert.IsTrue(myHost.Exec("GotoPreviousError"));
      AssertCaretAt("Broken.cs", BROKEN.IndexOf("Missing"));
    }

    /// <summary>
    /// The popup (a modal list) lists the members of the class at the caret; the user picks one
    /// and Enter goes to it.
    /// </summary>
    [Test]
    public void FileStructurePopupListsTheMembersAndGoesToThePickedOne()
    {
      ArrayList listed = new ArrayList();
      myHost.Open("Use.cs", "  }\n}");
      myUser.Answer(typeof (global::MelbeTra.FileStructurePopupForm), delegate(Form popup)
      {
        foreach (Control control in popup.Controls)
          if (control is ListView)
            foreach (ListViewItem item in ((ListView) control).Items)
            {
              listed.Add(item.Text);
              item.Selected = item.Text.StartsWith("Run");
            }
        HostUser.PressOnWindow(popup, Keys.Enter);
      });
      Assert.IsTrue(myHost.Exec("FileStructurePopup"));
      CollectionAssert.AreEqual(new string[] {"...", "Run() : int"}, listed);
      AssertCaretAt("Use.cs", USE.IndexOf("Run"));
    }
  }
}
