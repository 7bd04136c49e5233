using System.Collections;
using JetBrains.MelbeTra.Editor;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// Quick fixes and intentions on files with faults the highlighter knows: its errors and warnings
  /// in the editor, the light bulb's list at the caret (ShowIntentionActions) and a fix picked from
  /// it, as the document's text shows.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class QuickFixTest
  {
    private const string FAULTS = "namespace Shop\n{\n  public interface IThing\n  {\n    void Do();\n  }\n\n  public class Faults : IThing\n  {\n    public void Run(object o)\n    {\n      int count;\n      Hashtable table = null;\n      string s = null;\n      s = o;\n    }\n  }\n}\n";

    // Without the unresolved type, whose import fix pops up on its own and goes first.
    private const string FIXES = "namespace Shop\n{\n  public class Fixes\n  {\n    public void Run(object o)\n    {\n      int count;\n      string s = null;\n      s = o;\n    }\n  }\n}\n";

    // A condition of && and || and a field-like event, where the highlighter once stopped half-way.
    private const string CONDITIONS = "namespace Shop\n{\n  public class Conditions\n  {\n    public event System.EventHandler Changed;\n\n    public void Run(bool a, bool b)\n    {\n      int count;\n      if (a && b || a) Changed(this, null);\n    }\n  }\n}\n";

    // A for loop that assigns its variable, one that never ends; a foreach loop whose body assigns a local.
    private const string FOR = "namespace Shop\n{\n  public class For\n  {\n    public int Count()\n    {\n      int total;\n      for (total = 0; total < 3; total++)\n      {\n      }\n      return total;\n    }\n\n    public int Spin()\n    {\n      for (;;)\n      {\n      }\n      return 0;\n    }\n  }\n}\n";
    private const string FOREACH = "namespace Shop\n{\n  public class Foreach\n  {\n    public void Run(int[] items)\n    {\n      int last;\n      foreach (int item in items)\n        last = item;\n    }\n  }\n}\n";

    private const string READONLY = "namespace Shop\n{\n  public class Readonly\n  {\n    private readonly int myCount = 0;\n\n    public int Reset()\n    {\n      myCount = 1;\n      return myCount;\n    }\n  }\n}\n";

    private const string ABSTRACT = "namespace Shop\n{\n  public class Shape\n  {\n    public virtual int Area() { return 0; }\n  }\n\n  public abstract class Square : Shape\n  {\n    public override int Area();\n  }\n}\n";

    private HostUser myUser;
    private AddInHost myHost;

    [OneTimeSetUp]
    public void SetUp()
    {
      myUser = new HostUser();
      myUser.Answer(typeof (JetBrains.MelbeTra.Progress.ProgressWindow), delegate {});
      myHost = new AddInHost("Faults.cs", FAULTS, "Unused.cs", FIXES, "Import.cs", FAULTS, "Cast.cs", FIXES, "Conditions.cs", CONDITIONS,
        "For.cs", FOR, "Foreach.cs", FOREACH, "Readonly.cs", READONLY, "Abstract.cs", ABSTRACT);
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
    /// The errors, warnings and dead code the highlighter marks in the file opened (the caret before the text), each
    /// as its kind, its text and its tooltip, sorted.
    /// </summary>
    private ArrayList Warnings(string file, string caret)
    {
      IEditor editor = myHost.Open(file, caret);
      Editing.Highlighted(editor);
      ArrayList found = new ArrayList();
      foreach (IRangeHighlighter highlighter in editor.HighlightModel.GetAllHighlighters())
        if (highlighter.HighlightInfoType <= HighlightInfoType.STRICT_WARNING || highlighter.HighlightInfoType == HighlightInfoType.DEADCODE)
          found.Add(highlighter.HighlightInfoType + " " + editor.Document.GetText(highlighter.Range) + ": " + highlighter.ToolTipText);
      found.Sort();
      return found;
    }

    /// <summary>
    /// The unresolved type, the interface member not implemented and the assignment that needs a
    /// cast are errors; the locals never read are dead code.
    /// </summary>
    [Test]
    public void HighlighterMarksTheErrorsAndWarnings()
    {
      ArrayList found = Warnings("Faults.cs", "count");
      CollectionAssert.AreEqual(new string[]
        {
          "DEADCODE count: Local variable 'count' is never used",
          "DEADCODE s: Local variable 's' is assigned but never accessed",
          "DEADCODE table: Local variable 'table' is assigned but never accessed",
          "ERROR Hashtable: Cannot resolve symbol 'Hashtable'",
          "ERROR_UNDERLINED class Faults : IThing: Interface member 'void Do()' is not implemented",
          "ERROR_UNDERLINED s = o: Cannot convert source type 'object' to target type 'string'"
        }, found);
    }

    /// <summary>
    /// The for loop's initializer assigns its variable; the code after a loop with no condition is
    /// never reached.
    /// </summary>
    [Test]
    public void HighlighterFollowsTheForLoop()
    {
      CollectionAssert.AreEqual(new string[] {"DEADCODE return 0;: Code is unreachable"}, Warnings("For.cs", "total"));
    }

    /// <summary>
    /// The foreach body reads the iteration variable and assigns the local, which is never read.
    /// </summary>
    [Test]
    public void HighlighterFollowsTheForeachLoop()
    {
      CollectionAssert.AreEqual(new string[] {"DEADCODE last: Local variable 'last' is assigned but never accessed"}, Warnings("Foreach.cs", "last"));
    }

    /// <summary>
    /// The light bulb's list holds the fixes of the fault at the caret; Enter runs the one selected.
    /// </summary>
    [Test]
    public void ShowIntentionActionsListsTheFixesAtTheCaretAndRunsOne()
    {
      IEditor editor = myHost.Open("Unused.cs", "count");
      Editing.Highlighted(editor);
      Assert.IsTrue(myHost.Exec("ShowIntentionActions"));
      global::MelbeTra.ListForm list = Editing.List("QuickFixListForm");
      CollectionAssert.AreEqual(new string[] {"Remove unused var: count"}, Editing.Items(list));
      HostUser.Press(list, System.Windows.Forms.Keys.Enter);
      StringAssert.DoesNotContain("count", editor.Document.GetText());
    }

    /// <summary>
    /// An assignment to a readonly field outside a constructor is an error; its fix takes readonly away.
    /// </summary>
    [Test]
    public void MakeNonReadonlyFixClearsReadonly()
    {
      IEditor editor = myHost.Open("Readonly.cs", "myCount = 1");
      Editing.Highlighted(editor);
      Assert.IsTrue(myHost.Exec("ShowIntentionActions"));
      global::MelbeTra.ListForm list = Editing.List("QuickFixListForm");
      CollectionAssert.AreEqual(new string[] {"Make myCount not readonly"}, Editing.Items(list));
      HostUser.Press(list, System.Windows.Forms.Keys.Enter);
      StringAssert.Contains("    private int myCount = 0;", editor.Document.GetText());
    }

    /// <summary>
    /// An override without a body is an error; its first fix makes it abstract, and it still overrides.
    /// </summary>
    [Test]
    public void MakeAbstractFixKeepsOverride()
    {
      IEditor editor = myHost.Open("Abstract.cs", "Area();");
      Editing.Highlighted(editor);
      Assert.IsTrue(myHost.Exec("ShowIntentionActions"));
      global::MelbeTra.ListForm list = Editing.List("QuickFixListForm");
      CollectionAssert.AreEqual(new string[] {"Make Area abstract", "Add body"}, Editing.Items(list));
      HostUser.Press(list, System.Windows.Forms.Keys.Enter);
      StringAssert.Contains("    public abstract override int Area();", editor.Document.GetText());
    }

    /// <summary>
    /// ImportType is no command of its own (never available); the import fix of an unresolved type
    /// runs it, and the using goes in.
    /// </summary>
    [Test]
    public void ImportTypeAddsTheUsingOfAnUnresolvedType()
    {
      IEditor editor = myHost.Open("Import.cs", "Hashtable");
      Assert.IsFalse(myHost.Exec("ImportType"));
      Editing.Highlighted(editor);
      Assert.IsTrue(myHost.Exec("ShowIntentionActions"));
      StringAssert.StartsWith("using System.Collections;\r\n\r\nnamespace Shop", editor.Document.GetText());
      StringAssert.Contains("      Hashtable table = null;", editor.Document.GetText());
    }

    /// <summary>
    /// Cast is no command of its own either; the assignment's fixes cast the source or change the
    /// variable's type, and the first casts.
    /// </summary>
    [Test]
    public void CastFixCastsTheAssignedValue()
    {
      IEditor editor = myHost.Open("Cast.cs", "s = o");
      Assert.IsFalse(myHost.Exec("Cast"));
      Editing.Highlighted(editor);
      Assert.IsTrue(myHost.Exec("ShowIntentionActions"));
      global::MelbeTra.ListForm list = Editing.List("QuickFixListForm");
      CollectionAssert.AreEqual(new string[] {"Cast in assignment: string", "Change type of s to object"}, Editing.Items(list));
      HostUser.Press(list, System.Windows.Forms.Keys.Enter);
      StringAssert.Contains("      s = (string)o;", editor.Document.GetText());
    }

    /// <summary>
    /// A file with a conditional and, a conditional or and an event is highlighted to the end, so
    /// the light bulb offers the fix of its unused local.
    /// </summary>
    [Test]
    public void FixesOfferedInAFileWithConditionsAndEvents()
    {
      IEditor editor = myHost.Open("Conditions.cs", "count");
      Editing.Highlighted(editor);
      Assert.IsTrue(myHost.Exec("ShowIntentionActions"));
      CollectionAssert.AreEqual(new string[] {"Remove unused var: count"}, Editing.Items(Editing.List("QuickFixListForm")));
    }
  }
}
