using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.ContextActions.CSharp;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Tests;
using JetBrains.MelbeTra.TextControl;
using NUnit.Framework;

namespace JetBrains.MelbeTra.ContextActions.Tests
{
  /// <summary>
  /// The C# context actions in the add-in, behind the licence check: the shell loads their assembly
  /// as the add-in loads its list, and the light bulb (ShowIntentionActions) lists those available at
  /// the caret; the one picked changes the document.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class ContextActionsTest
  {
    private const string DECLARATIONS = "namespace Shop\n{\n  public class Declarations\n  {\n    public int Run(int a)\n    {\n      int x = a + 1;\n      int y;\n      y = a * 2;\n      int p = 1, q = 2;\n      return x + y + p + q;\n    }\n  }\n}\n";
    private const string EQUALITY = "namespace Shop\n{\n  public class Equality\n  {\n    public bool Run(string s, string t, object o)\n    {\n      bool a = s == t;\n      bool b = object.Equals(s, t);\n      bool c = Equals(o);\n      return a | b | c;\n    }\n  }\n}\n";
    private const string CONDITIONS = "namespace Shop\n{\n  public class Conditions\n  {\n    public int Run(int a, bool f)\n    {\n      int r;\n      if (a > 0) r = 1; else r = 2;\n      r = f ? 3 : 4;\n      if (f) { r = 5; }\n      if (a < 0) { r = 6; } else { r = 7; }\n      switch (a) { case 1: r = 8; break; default: r = 9; break; }\n      if (f || false) { r = 10; } else { r = 11; }\n      return r;\n    }\n  }\n}\n";
    private const string STATEMENTS = "namespace Shop\n{\n  public class Statements\n  {\n    public string Run(int[] items, string name)\n    {\n      int sum = 0;\n      foreach (int item in items) sum += item;\n      int x = 0;\n      sum = x;\n      return \"Name \" + name + \" has \" + sum;\n    }\n  }\n}\n";
    private const string MEMBERS = "namespace Shop\n{\n  public interface IThing\n  {\n    void Do();\n  }\n\n  public abstract class Base\n  {\n    public abstract void Run();\n    public virtual void Show() {}\n  }\n\n  public class Derived : Base, IThing\n  {\n    public void Do() {}\n    public override void Run() {}\n    public override void Show() {}\n    internal int Count() { return 0; }\n  }\n\n  public class Other : Base\n  {\n  }\n}\n";

    private const string SHAPES = "namespace Shop\n{\n  public interface IShape\n  {\n    int Area();\n  }\n\n  public class Square : IShape\n  {\n    public event System.EventHandler Changed;\n\n    public int Area()\n    {\n      return 1;\n    }\n\n    public int Run(bool a, bool b)\n    {\n      int r = 0;\n      if (a && b) r = 1;\n      return r;\n    }\n  }\n}\n";

    private const string SWITCHES = "namespace Shop\n{\n  public class Switches\n  {\n    public int Run(int a)\n    {\n      int r = 0;\n      switch (a) { default: r = 1; break; }\n      return r;\n    }\n  }\n}\n";

    private HostUser myUser;
    private AddInHost myHost;

    [OneTimeSetUp]
    public void SetUp()
    {
      myUser = new HostUser();
      myUser.Answer(typeof (JetBrains.MelbeTra.Progress.ProgressWindow), delegate {});
      myHost = new AddInHost("Declarations.cs", DECLARATIONS, "Equality.cs", EQUALITY, "Conditions.cs", CONDITIONS, "Statements.cs", STATEMENTS, "Members.cs", MEMBERS, "Shapes.cs", SHAPES, "Switches.cs", SWITCHES);
      JetBrains.MelbeTra.Shell.Shell.Instance.LoadAssemblies(typeof (CSharpContextActionTable).Assembly);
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
    /// The light bulb at the caret (before the first occurrence of the text) lists the item; Enter
    /// on it runs it. Answers the editor.
    /// </summary>
    private IEditor Apply(string file, string caretBefore, string item)
    {
      IEditor editor = myHost.Open(file, caretBefore);
      Editing.Highlighted(editor);
      Assert.IsTrue(myHost.Exec("ShowIntentionActions"), "nothing offered at " + caretBefore);
      global::MelbeTra.ListForm list = Editing.List("QuickFixListForm");
      string[] items = Editing.Items(list);
      int index = Array.IndexOf(items, item);
      Assert.GreaterOrEqual(index, 0, item + " not in " + string.Join(" | ", items));
      for (int i = 0; i < index; i++)
        HostUser.Press(list, Keys.Down);
      HostUser.Press(list, Keys.Enter);
      return editor;
    }

    /// <summary>
    /// A list of declarators goes into one declaration each; a declaration with a value becomes a
    /// declaration and an assignment, and an assignment joins the declaration before it.
    /// </summary>
    [Test]
    public void DeclarationsSplitAndJoin()
    {
      IEditor editor = Apply("Declarations.cs", "int p", "Split into separate declarations");
      StringAssert.Contains("int p = 1;", editor.Document.GetText());
      StringAssert.Contains("int q = 2;", editor.Document.GetText());
      Apply("Declarations.cs", "= a + 1", "Split declaration and assignment");
      StringAssert.IsMatch(@"int x;\s+x = a \+ 1;", editor.Document.GetText());
      Apply("Declarations.cs", "y = a", "Join declaration and assignment");
      StringAssert.Contains("int y = a * 2;", editor.Document.GetText());
      StringAssert.DoesNotContain("int y;", editor.Document.GetText());
    }

    /// <summary>
    /// == between references becomes a call of the static Equals, and back; the instance Equals of
    /// this becomes ==.
    /// </summary>
    [Test]
    public void EqualityOperatorAndEquals()
    {
      IEditor editor = Apply("Equality.cs", "== t", "Use Equals");
      StringAssert.Contains("bool a = Equals(s, t);", editor.Document.GetText());
      Apply("Equality.cs", "object.Equals", "Use equality operator");
      StringAssert.Contains("bool b = s == t;", editor.Document.GetText());
      Apply("Equality.cs", "Equals(o)", "Use equality operator");
      StringAssert.Contains("bool c = this == o;", editor.Document.GetText());
    }

    /// <summary>
    /// An if that assigns in both branches becomes a conditional, a conditional becomes an if, the
    /// braces of one statement go, an if is inverted with its branches swapped, and a switch becomes
    /// an if-else chain; a literal in an inverted condition becomes its opposite.
    /// </summary>
    [Test]
    public void Conditions()
    {
      IEditor editor = Apply("Conditions.cs", "if (a > 0)", "Convert to conditional operator");
      StringAssert.Contains("r = a > 0 ? 1 : 2;", editor.Document.GetText());
      Apply("Conditions.cs", "? 3", "Convert to if-statement");
      StringAssert.IsMatch(@"if \(f\) r = 3;\s+else r = 4;", editor.Document.GetText());
      Apply("Conditions.cs", "{ r = 5", "Remove braces");
      StringAssert.Contains("if (f) r = 5;", editor.Document.GetText());
      Apply("Conditions.cs", "if (a < 0)", "Invert if");
      StringAssert.IsMatch(@"if \(a >= 0\)\s+\{\s+r = 7;\s+\}\s+else\s+\{\s+r = 6;", editor.Document.GetText());
      Apply("Conditions.cs", "switch", "To if-else");
      StringAssert.IsMatch(@"if \(a == 1\)\s+\{\s+r = 8;\s+\}\s+else\s+\{\s+r = 9;", editor.Document.GetText());
      StringAssert.DoesNotContain("switch", editor.Document.GetText());
      Apply("Conditions.cs", "if (f || false)", "Invert if");
      StringAssert.IsMatch(@"if \(!f && true\)\s+\{\s+r = 11;\s+\}\s+else\s+\{\s+r = 10;", editor.Document.GetText());
    }

    /// <summary>
    /// A foreach over an array becomes a for over its indices, an assignment is reversed, and a
    /// concatenation becomes a format string.
    /// </summary>
    [Test]
    public void LoopAssignmentAndFormatString()
    {
      IEditor editor = Apply("Statements.cs", "foreach", "Convert to for");
      StringAssert.IsMatch(@"for \(int i = 0; i < items.Length; i\+\+\)\s+\{\s+int item = items\[i\];\s+sum \+= item;", editor.Document.GetText());
      Apply("Statements.cs", "= x", "Reverse assignment");
      StringAssert.Contains("x = sum;", editor.Document.GetText());
      Apply("Statements.cs", "\"Name", "Use format string");
      StringAssert.Contains("return string.Format(\"Name {0} has {1}\", name, sum);", editor.Document.GetText());
    }

    /// <summary>
    /// A member's access changes; on a base type in the list of a class, the caret goes to the first
    /// member of the class that overrides one of it; an abstract member is implemented in the class
    /// that lacks it.
    /// </summary>
    [Test]
    public void MemberAccessAndOverridingMembers()
    {
      IEditor editor = Apply("Members.cs", "internal", "To public");
      StringAssert.Contains("public int Count() { return 0; }", editor.Document.GetText());
      Apply("Members.cs", "Base, IThing", "Navigate to overriding members");
      StringAssert.StartsWith("Run() {}", editor.Document.GetText().Substring(editor.CaretModel.GetOffset()));
      Apply("Members.cs", "Run();", "Implement member");
      StringAssert.IsMatch(@"class Other : Base\s+\{\s+public override void Run\(\)\s+\{\s+throw new System.NotImplementedException\(\);", editor.Document.GetText());
    }

    /// <summary>
    /// An if on a &amp;&amp; b becomes an if on a around an if on b; a field-like event gets its add
    /// and remove accessors; a public member implementing an interface's becomes its explicit
    /// implementation, with no access modifier.
    /// </summary>
    [Test]
    public void SplitIfEventAccessorsAndExplicitImplementation()
    {
      IEditor editor = Apply("Shapes.cs", "&& b", "Split into 2 if's");
      StringAssert.Contains("if (a) if (b) r = 1;", editor.Document.GetText());
      Apply("Shapes.cs", "Changed;", "Create custom event implementation");
      StringAssert.IsMatch(@"event System.EventHandler Changed\s+\{\s+add \{ throw new System.NotImplementedException\(\); \}\s+remove \{ throw new System.NotImplementedException\(\); \}\s+\}", editor.Document.GetText());
      Apply("Shapes.cs", "Area()\n    {", "To explicit implementation");
      StringAssert.IsMatch(@"\}\s+int Shop.IShape.Area\(\)\s+\{\s+return 1;", editor.Document.GetText());
    }

    /// <summary>
    /// A switch of only a default section has no case to open an if with: To if-else is not offered.
    /// </summary>
    [Test]
    public void NoIfElseForASwitchOfOnlyDefault()
    {
      IEditor editor = myHost.Open("Switches.cs", "switch");
      Editing.Highlighted(editor);
      if (myHost.Exec("ShowIntentionActions"))
        CollectionAssert.DoesNotContain(Editing.Items(Editing.List("QuickFixListForm")), "To if-else");
    }

    /// <summary>
    /// Where no action's code finds its construct (on a return of a plain name) and no error is,
    /// the light bulb has nothing.
    /// </summary>
    [Test]
    public void NothingOfferedWithoutTheConstruct()
    {
      IEditor editor = myHost.Open("Conditions.cs", "return r");
      Editing.Highlighted(editor);
      Assert.IsFalse(myHost.Exec("ShowIntentionActions"));
    }
  }
}
