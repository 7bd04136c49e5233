using System.Collections;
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

    private AddInHost myHost;

    [OneTimeSetUp]
    public void SetUp()
    {
      myHost = new AddInHost("Basket.cs", BASKET, "Item.cs", ITEM);
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      myHost.Dispose();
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
    /// selected.
    /// </summary>
    [Test]
    public void GotoTypeListsTheMatchingTypesAndGoesToThePickedOne()
    {
      myHost.Open("Basket.cs", "Total");
      Assert.IsTrue(myHost.Exec("GotoType"));
      System.Windows.Forms.Form popup = HostUser.Find(typeof (global::MelbeTra.GotoByNameForm));
      HostUser.Type(popup, "It");
      global::MelbeTra.ListForm list = (global::MelbeTra.ListForm) HostUser.Find(typeof (global::MelbeTra.ByNameListForm));
      ArrayList items = new ArrayList();
      for (int i = 0; i < list.ItemCount; i++)
        items.Add(((global::MelbeTra.IListItemDescriptor) list.ElementByIndex(i)).SearchText);
      CollectionAssert.AreEqual(new string[] {"Item"}, items);
      HostUser.Press(popup, System.Windows.Forms.Keys.Enter);
      AssertCaretAt("Item.cs", ITEM.IndexOf("Item"));
    }
  }
}
