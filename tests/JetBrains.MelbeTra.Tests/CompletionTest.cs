using System.Windows.Forms;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// Completion and help, run by the host on a document open in its editor: the completion list's
  /// items, the text after an item is picked, and the parameter info popup's overloads.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class CompletionTest
  {
    private const string COUNTER = "namespace Shop\n{\n  public class Item\n  {\n    public int Price(int count) { return count * 10; }\n    public int Price(int count, int discount) { return count * 10 - discount; }\n  }\n\n  public class Counter\n  {\n    private int myCount;\n\n    public int Count() { return myCount; }\n\n    public void Run(int x, string name)\n    {\n      Item item = new Item();\n      item.Price(2);\n      Diet diet = Diet.Meat;\n      int n = ;\n      int m = ;\n    }\n  }\n\n  public enum Diet { Meat, Plants = 4 }\n}\n";
    private const string NEW = "namespace Shop\n{\n  public class Maker\n  {\n    public void Run()\n    {\n      Item item = new ;\n    }\n  }\n}\n";
    private const string LOOP = "namespace Shop\n{\n  public class Loop\n  {\n    public void Run(int x)\n    {\n      whi();\n    }\n  }\n}\n";
    private const string TILL = "namespace Shop\n{\n  public class Till\n  {\n    public int Run(Item item)\n    {\n      return item.Price(2, 3);\n    }\n  }\n}\n";
    private const string NAMES = "namespace Shop\n{\n  public class Names\n  {\n    public void Run()\n    {\n      Hashta\n    }\n  }\n}\n";

    private HostUser myUser;
    private AddInHost myHost;

    [OneTimeSetUp]
    public void SetUp()
    {
      myUser = new HostUser();
      // The caches are built behind a progress window, which the user leaves to finish.
      myUser.Answer(typeof (JetBrains.MelbeTra.Progress.ProgressWindow), delegate {});
      myHost = new AddInHost("Counter.cs", COUNTER, "Names.cs", NAMES, "New.cs", NEW, "Loop.cs", LOOP, "Till.cs", TILL);
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      myHost.Dispose();
      myUser.Dispose();
    }

    [TearDown]
    public void CloseWindows()
    {
      Editing.CloseWindows();
    }

    /// <summary>
    /// After a dot the list holds the members of the expression's type (an enum's: its members);
    /// VSCodeCompletion (the host's Complete Word) runs the add-in's completion the same way.
    /// </summary>
    [Test]
    public void CompleteCodeListsTheMembersAfterADot()
    {
      myHost.Open("Counter.cs", "Price(2)");
      Assert.IsTrue(myHost.Exec("CompleteCode"));
      string[] members = {"Equals", "GetHashCode", "GetType", "Price", "ToString"};
      CollectionAssert.AreEqual(members, Editing.LookupItems());
      LookupWindowManager.Instance.HideLookup();
      Assert.IsTrue(myHost.Exec("VSCodeCompletion"));
      CollectionAssert.AreEqual(members, Editing.LookupItems());
      LookupWindowManager.Instance.HideLookup();
      myHost.Open("Counter.cs", "Meat;");
      Assert.IsTrue(myHost.Exec("CompleteCode"));
      CollectionAssert.IsSubsetOf(new string[] {"Meat", "Plants"}, Editing.LookupItems());
    }

    /// <summary>
    /// Where an expression starts, the list holds the locals and parameters, the members, the types
    /// and the keywords (of four letters or more when nothing is typed); Enter puts the item typed
    /// for in the text.
    /// </summary>
    [Test]
    public void CompleteCodeListsLocalsMembersAndKeywords()
    {
      IEditor editor = myHost.Open("Counter.cs", ";\n      int m");
      Assert.IsTrue(myHost.Exec("CompleteCode"));
      CollectionAssert.IsSubsetOf(new string[] {"x", "name", "item", "myCount", "Count", "Counter", "this", "null", "string"}, Editing.LookupItems());
      Editing.Type(myHost, editor, "my\n");
      StringAssert.Contains("int n = myCount;", editor.Document.GetText());
    }

    /// <summary>
    /// A keyword that takes parentheses, picked where they already follow: they are kept, and the
    /// caret goes between them.
    /// </summary>
    [Test]
    public void CompleteCodeLeavesTheCaretWithinParenthesesThatFollow()
    {
      IEditor editor = myHost.Open("Loop.cs", "();");
      Assert.IsTrue(myHost.Exec("CompleteCode"));
      CollectionAssert.AreEqual(new string[] {"while"}, Editing.LookupItems());
      Editing.Type(myHost, editor, "\n");
      StringAssert.Contains("      while();\n", editor.Document.GetText());
      Assert.AreEqual(editor.Document.GetText().IndexOf("while(") + "while(".Length, editor.CaretModel.GetOffset());
    }

    /// <summary>
    /// Only what has the type the place expects (int): the parameter, the local, the field and the
    /// methods.
    /// </summary>
    [Test]
    public void SmartCompleteCodeListsItemsOfTheExpectedType()
    {
      myHost.Open("Counter.cs", ";\n    }");
      Assert.IsTrue(myHost.Exec("SmartCompleteCode"));
      CollectionAssert.AreEqual(new string[] {"Count", "GetHashCode", "myCount", "n", "x"}, Editing.LookupItems());
    }

    /// <summary>
    /// After "new" the construction of the type the place expects, the one item, goes in.
    /// </summary>
    [Test]
    public void SmartCompleteCodeAfterNewConstructsTheExpectedType()
    {
      IEditor editor = myHost.Open("New.cs", ";\n    }");
      Assert.IsTrue(myHost.Exec("SmartCompleteCode"));
      StringAssert.Contains("      Item item = new Item();\n", editor.Document.GetText());
    }

    [Test]
    public void TypeNameCompleteCodeAddsTheUsing()
    {
      IEditor editor = myHost.Open("Names.cs", "\n    }\n  }");
      Assert.IsTrue(myHost.Exec("TypeNameCompleteCode"));
      CollectionAssert.AreEqual(new string[] {"Hashtable (in System.Collections)"}, Editing.LookupItems());
      Editing.Type(myHost, editor, "\n");
      // The engine writes its own line breaks as the host's (CR LF).
      Assert.AreEqual("using System.Collections;\r\n\r\n" + NAMES.Replace("Hashta", "Hashtable"), editor.Document.GetText());
    }

    /// <summary>
    /// The popup shows the overloads of the call at the caret, the first one active; ParameterInfo
    /// again (and VSParameterInfo, the host's) goes to the next one, ShowPreviousSignature back.
    /// ShowQuickHelp is never available (the first commit's action is empty).
    /// </summary>
    [Test]
    public void ParameterInfoShowsTheOverloads()
    {
      IEditor editor = myHost.Open("Counter.cs", "2);");
      Assert.IsTrue(myHost.Exec("ParameterInfo"));
      global::MelbeTra.ParameterInfoControl popup = ParameterInfoPopup();
      Assert.AreEqual(2, popup.AvailableSignatures);
      Assert.AreEqual(0, popup.ActiveSignature);
      Assert.IsTrue(myHost.Exec("ParameterInfo"));
      Assert.AreEqual(1, popup.ActiveSignature);
      Assert.IsTrue(myHost.Exec("ShowPreviousSignature"));
      Assert.AreEqual(0, popup.ActiveSignature);
      Assert.IsTrue(myHost.Exec("VSParameterInfo"));
      Assert.AreEqual(1, popup.ActiveSignature);
      Assert.IsFalse(myHost.Exec("ShowQuickHelp"));
      Editing.Escape(myHost, editor);
      Assert.IsNull(ParameterInfoPopup());
    }

    /// <summary>
    /// At the second argument the overload with one parameter is filtered out; the signature
    /// chosen (as completion chooses one) is the one enabled row, active as the first.
    /// </summary>
    [Test]
    public void ParameterInfoSelectsASignatureAmongTheEnabledOnes()
    {
      IEditor editor = myHost.Open("Till.cs", "3);");
      Assert.IsTrue(myHost.Exec("ParameterInfo"));
      global::MelbeTra.ParameterInfoControl popup = ParameterInfoPopup();
      Assert.IsTrue(popup.Context.IsFilteredOut(0));
      ((global::MelbeTra.ParameterInfoPopupControllerImpl) ParameterInfoPopupController.Instance).SetSignature(popup.Context.Invocables[1]);
      Assert.AreEqual(0, popup.ActiveSignature);
      Editing.Escape(myHost, editor);
    }

    /// <summary>
    /// The highlight of an item's replace range, gone once the caret has passed the range's end,
    /// then removed: the tracker no longer follows the editor's caret.
    /// </summary>
    [Test]
    public void CompletionHighlightRemovedAfterTheCaretPassedItsRange()
    {
      IEditor editor = myHost.Open("Counter.cs", "myCount; }");
      TextRange range = new TextRange(editor.CaretModel.GetOffset(), editor.CaretModel.GetOffset() + "myCount".Length);
      TextLookupItem item = new TextLookupItem("myCount");
      item.VisualReplaceRangeMarker = editor.Document.CreateRangeMarker(range);
      global::MelbeTra.PrefixTracker prefix = new global::MelbeTra.PrefixTracker(editor, range);
      CodeCompletionHighlightingTracker tracker = new CodeCompletionHighlightingTracker(editor, item, prefix);
      tracker.AddHighlighter();
      editor.CaretModel.MoveToOffset(range.EndOffset + 2);
      tracker.RemoveHighlighter();
      prefix.Dispose();
      foreach (System.Delegate handler in ((System.Delegate) HostUser.Member(editor.CaretModel, "myCaretHandler")).GetInvocationList())
        Assert.AreNotSame(tracker, handler.Target);
    }

    private static global::MelbeTra.ParameterInfoControl ParameterInfoPopup()
    {
      foreach (Form form in Application.OpenForms)
        if (form.Visible && form.Controls.Count > 0 && form.Controls[0] is global::MelbeTra.ParameterInfoControl)
          return (global::MelbeTra.ParameterInfoControl) form.Controls[0];
      return null;
    }
  }
}
