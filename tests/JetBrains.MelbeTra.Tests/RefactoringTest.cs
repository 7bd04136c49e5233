using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using NUnit.Framework;
using MelbeTraShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// The refactorings, run by the host on a document open in its editor with the caret on a name;
  /// the user fills in the refactoring's dialog and presses OK. The files' text afterwards is what
  /// the refactoring implies, and the engine parses it with no errors and resolves every reference.
  /// Each test works on files of its own in the fixture's one solution.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class RefactoringTest
  {
    private const string ITEM = "namespace Shop\n{\n  public class Item\n  {\n    public int Price(int count)\n    {\n      int total = count * 10;\n      return total;\n    }\n  }\n}\n";
    private const string BASKET = "namespace Shop\n{\n  public class Basket\n  {\n    private Item myItem = new Item();\n\n    public int Total()\n    {\n      return myItem.Price(2);\n    }\n  }\n}\n";

    private AddInHost myHost;
    private HostUser myUser;

    [OneTimeSetUp]
    public void SetUp()
    {
      myHost = new AddInHost("Item.cs", ITEM, "Basket.cs", BASKET);
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      myHost.Dispose();
    }

    [SetUp]
    public void NewUser()
    {
      myUser = new HostUser();
    }

    [TearDown]
    public void UserLeaves()
    {
      myUser.Dispose();
    }

    /// <summary>
    /// The document's text in the engine, after checking that the engine parses it with no
    /// errors and resolves each of its references.
    /// </summary>
    private string Text(string file)
    {
      ISolution solution = MelbeTraShell.Instance.ProjectManager.GetCurrentSolution();
      IProjectItem item = solution.FindProjectItem(myHost.PathOf(file));
      using (ReadLockCookie.Create())
      {
        IFile psiFile = PsiManager.GetInstance(solution).GetPsiFile(item);
        Checker checker = new Checker();
        psiFile.ProcessDescendants(checker);
        Assert.IsEmpty(checker.Faults, file);
        return MelbeTraShell.Instance.DocumentManager.GetDocument(item).GetText();
      }
    }

    private class Checker : IRecursiveElementProcessor
    {
      public ArrayList Faults = new ArrayList();

      public bool InteriorShouldBeProcessed(IElement element) { return true; }
      public bool ProcessingIsFinished { get { return false; } }
      public void ProcessAfterInterior(IElement element) { }

      public void ProcessBeforeInterior(IElement element)
      {
        if (element.ToTreeNode() is IErrorElementNode)
          Faults.Add("error at " + element.ToTreeNode().GetText());
        foreach (IReference reference in element.GetReferences())
          if (reference.Resolve() == null)
            Faults.Add(reference.GetName() + " unresolved at " + reference.GetRange());
      }
    }

    /// <summary>
    /// The user types the text into the window's text box held in the field, and presses OK.
    /// </summary>
    private static void TypeAndOK(Form form, string textBox, string text)
    {
      HostUser.Field(form, textBox).Text = text;
      ((Button) HostUser.Field(form, "myOKButton")).PerformClick();
    }

    [Test]
    public void RenameMethodUsedInTwoFiles()
    {
      myHost.Open("Item.cs", "Price");
      myUser.Answer(typeof (global::MelbeTra.RenameDialog), delegate(Form form) { TypeAndOK(form, "myNameTextBox", "Cost"); });
      Assert.IsTrue(myHost.Exec("Rename"));
      StringAssert.Contains("public int Cost(int count)", Text("Item.cs"));
      StringAssert.Contains("return myItem.Cost(2);", Text("Basket.cs"));
    }
  }
}
