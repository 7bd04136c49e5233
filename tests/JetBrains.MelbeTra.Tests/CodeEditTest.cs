using System.Collections;
using System.IO;
using System.Windows.Forms;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Tests
{
  /// <summary>
  /// The code edits, each on a file of its own: the document's text, selection and caret after the
  /// command, its lists and dialogs answered as a user does.
  /// </summary>
  [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
  public class CodeEditTest
  {
    private const string USINGS = "using System;\nusing System.Collections;\nusing System.IO;\n\nnamespace Shop\n{\n  public class Usings\n  {\n    public Hashtable Table() { return null; }\n  }\n}\n";
    private const string FORMAT = "namespace Shop{\npublic class Format{public int Twice(int x){return x*2;}}}\n";
    private const string EACH = "namespace Shop{\npublic class Each{public void Run(int[] items){foreach(int item in items){Run(items);}}}}\n";
    private const string BASES = "namespace Shop\n{\n  public abstract class Base\n  {\n    public abstract void Run();\n    public virtual int Size() { return 0; }\n  }\n\n  public interface IThing\n  {\n    void Do();\n  }\n}\n";
    private const string WIDGET = "namespace Shop\n{\n  public class Widget : Base, IThing\n  {\n    private int myCount;\n    private string myName;\n  }\n}\n";
    private const string BODY = "namespace Shop\n{\n  public class Body\n  {\n    public int Twice(int x)\n    {\n      Go();\n      return x * 2;\n    }\n\n    public void Go()\n    {\n      \n    }\n  }\n}\n";
    private const string COMPACT = "namespace Shop\n{\n  public class Compact {private int myCount;}\n}\n";
    private const string DONE = "namespace Shop\n{\n  public class Done : IThing, System.ICloneable\n  {\n    public void Do() {}\n  }\n}\n";
    private const string STRINGS = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root>\n  <data name=\"IDS_HELLO\"><value>Hello</value></data>\n  <data name=\"IDS_FILE_NOT_FOUND\"><value>File {0} not found</value></data>\n</root>\n";

    private HostUser myUser;
    private AddInHost myHost;

    [OneTimeSetUp]
    public void SetUp()
    {
      myUser = new HostUser();
      myUser.Answer(typeof (JetBrains.MelbeTra.Progress.ProgressWindow), delegate {});
      myUser.Answer(typeof (JetBrains.MelbeTra.Progress.SyncProgressWindow), delegate {});
      myHost = new AddInHost("Usings.cs", USINGS, "Format.cs", FORMAT, "Shifted.cs", FORMAT.Replace("Format", "Shifted"), "Each.cs", EACH, "Bases.cs", BASES,
        "Constructor.cs", WIDGET.Replace("Widget", "Constructor"), "Properties.cs", WIDGET.Replace("Widget", "Properties"),
        "Overrides.cs", WIDGET.Replace("Widget", "Overrides"), "Implement.cs", WIDGET.Replace("Widget", "Implement"),
        "Strings.resx", STRINGS, "Surround.cs", BODY.Replace("Body", "Surround"), "Template.cs", BODY.Replace("Body", "Template"),
        "LineComment.cs", BODY.Replace("Body", "LineComment"), "BlockComment.cs", BODY.Replace("Body", "BlockComment"),
        "Duplicate.cs", BODY.Replace("Body", "Duplicate"), "Select.cs", BODY.Replace("Body", "Select"), "Typing.cs", BODY.Replace("Body", "Typing"), "Compact.cs", COMPACT, "Done.cs", DONE);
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

    private static void Accept(Form form)
    {
      ((Button) form.AcceptButton).PerformClick();
    }

    /// <summary>
    /// The dialog answered OK: the usings nothing needs go, the one the file uses stays.
    /// </summary>
    [Test]
    public void OptimizeUsingsRemovesTheUnusedUsings()
    {
      IEditor editor = myHost.Open("Usings.cs", "Table");
      myUser.Answer(typeof (global::MelbeTra.OptimizeUsingsDialog), new HostUser.FormAnswer(Accept));
      Assert.IsTrue(myHost.Exec("OptimizeUsings"));
      Assert.AreEqual(USINGS.Replace("using System;\n", "").Replace("using System.IO;\n", ""), editor.Document.GetText().Replace("\r\n", "\n"));
    }

    /// <summary>
    /// The dialog answered Reformat: the file is laid out by the formatter (its indent is four).
    /// </summary>
    [Test]
    public void ReFormatCodeLaysOutTheFile()
    {
      IEditor editor = myHost.Open("Format.cs", "Twice");
      myUser.Answer(typeof (global::MelbeTra.ReFormatCodeDialog), new HostUser.FormAnswer(Accept));
      Assert.IsTrue(myHost.Exec("ReFormatCode"));
      Assert.AreEqual("namespace Shop\n{\n    public class Format\n    {\n        public int Twice(int x)\n        {\n            return x * 2;\n        }\n    }\n}", editor.Document.GetText().Replace("\r\n", "\n"));
    }

    /// <summary>
    /// Method braces set apart from type braces (shifted, the body a step further in than the
    /// brace): the method body is indented by the method brace style.
    /// </summary>
    [Test]
    public void ReFormatCodeIndentsAMethodBodyByTheMethodBraceStyle()
    {
      IEditor editor = myHost.Open("Shifted.cs", "Twice");
      FormatSettings settings = CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings;
      settings.INVOCABLE_DECLARATION_BRACES = BraceFormatStyle.NEXT_LINE_SHIFTED_2;
      try
      {
        myUser.Answer(typeof (global::MelbeTra.ReFormatCodeDialog), new HostUser.FormAnswer(Accept));
        Assert.IsTrue(myHost.Exec("ReFormatCode"));
      }
      finally
      {
        settings.INVOCABLE_DECLARATION_BRACES = BraceFormatStyle.NEXT_LINE;
      }
      Assert.AreEqual("namespace Shop\n{\n    public class Shifted\n    {\n        public int Twice(int x)\n            {\n                return x * 2;\n            }\n    }\n}", editor.Document.GetText().Replace("\r\n", "\n"));
    }

    /// <summary>
    /// A foreach is laid out as a statement: a space before its parenthesis, its braces on lines of their own.
    /// </summary>
    [Test]
    public void ReFormatCodeLaysOutAForeachLoop()
    {
      IEditor editor = myHost.Open("Each.cs", "Run");
      myUser.Answer(typeof (global::MelbeTra.ReFormatCodeDialog), new HostUser.FormAnswer(Accept));
      Assert.IsTrue(myHost.Exec("ReFormatCode"));
      Assert.AreEqual("namespace Shop\n{\n    public class Each\n    {\n        public void Run(int[] items)\n        {\n            foreach (int item in items)\n            {\n                Run(items);\n            }\n        }\n    }\n}", editor.Document.GetText().Replace("\r\n", "\n"));
    }

    /// <summary>
    /// Generate's list, then its dialog: the choice at that index of the list, with the items the
    /// dialog answers for.
    /// </summary>
    private string Generate(string file, int choice, System.Type dialog, HostUser.FormAnswer answer)
    {
      return Generate(file, "  }\n}", choice, dialog, answer);
    }

    /// <summary>
    /// The same with the caret before the text.
    /// </summary>
    private string Generate(string file, string caret, int choice, System.Type dialog, HostUser.FormAnswer answer)
    {
      IEditor editor = myHost.Open(file, caret);
      Assert.IsTrue(myHost.Exec("Generate"));
      global::MelbeTra.ListForm list = Editing.List("SimpleListForm");
      CollectionAssert.AreEqual(new string[] {"Generate constructor", "Getter", "Setter", "Generate getterandsetter", "Generate implement", "Generate override", "Delegate members"}, Editing.Items(list));
      for (int i = 0; i < choice; i++)
        HostUser.Press(list, Keys.Down);
      myUser.Answer(dialog, answer);
      HostUser.Press(list, Keys.Enter);
      return editor.Document.GetText();
    }

    private static Control Find(Control parent, System.Type type)
    {
      foreach (Control control in parent.Controls)
      {
        Control found = type.IsInstanceOfType(control) ? control : Find(control, type);
        if (found != null)
          return found;
      }
      return null;
    }

    /// <summary>
    /// The constructor dialog lists the fields checked: all become parameters.
    /// </summary>
    [Test]
    public void GenerateConstructor()
    {
      string text = Generate("Constructor.cs", 0, typeof (global::MelbeTra.GenerateListViewForm), new HostUser.FormAnswer(Accept));
      StringAssert.Contains("public Constructor(int myCount, string myName)", text);
      StringAssert.Contains("this.myCount = myCount;", text);
      StringAssert.Contains("this.myName = myName;", text);
    }

    /// <summary>
    /// With the caret right after the class's opening brace the constructor goes inside the braces.
    /// </summary>
    [Test]
    public void GenerateConstructorAfterTheOpeningBrace()
    {
      string text = Generate("Compact.cs", "private int myCount", 0, typeof (global::MelbeTra.GenerateListViewForm), new HostUser.FormAnswer(Accept));
      StringAssert.Contains("public Compact(int myCount)", text);
      StringAssert.Contains("this.myCount = myCount;", text);
      StringAssert.Contains("private int myCount;}", text);
    }

    /// <summary>
    /// The properties dialog lists the fields; the one selected gets a property with both accessors.
    /// </summary>
    [Test]
    public void GeneratePropertiesWithGetterAndSetter()
    {
      string text = Generate("Properties.cs", 3, typeof (global::MelbeTra.GenerateListViewForm), delegate(Form form)
        {
          ((ListView) Find(form, typeof (ListView))).Items[0].Selected = true;
          Accept(form);
        });
      StringAssert.Contains("public int MyCount", text);
      StringAssert.DoesNotContain("MyName", text);
    }

    /// <summary>
    /// The implement dialog shows the interface with its members; the ones checked are implemented.
    /// </summary>
    [Test]
    public void GenerateInterfaceMembers()
    {
      string text = Generate("Implement.cs", 4, typeof (global::MelbeTra.GenerateOverridableListViewForm), delegate(Form form)
        {
          TreeView tree = (TreeView) Find(form, typeof (TreeView));
          Assert.AreEqual("IThing", tree.Nodes[0].Text);
          tree.Nodes[0].Checked = true;
          Accept(form);
        });
      StringAssert.Contains("public void Do()", text);
    }

    /// <summary>
    /// A member the class implements with a public method is not offered again.
    /// </summary>
    [Test]
    public void GenerateInterfaceMembersLeavesOutTheImplementedOnes()
    {
      ArrayList members = new ArrayList();
      Generate("Done.cs", 4, typeof (global::MelbeTra.GenerateOverridableListViewForm), delegate(Form form)
        {
          foreach (TreeNode type in ((TreeView) Find(form, typeof (TreeView))).Nodes)
            foreach (TreeNode member in type.Nodes)
              members.Add(type.Text + "." + member.Text);
          ((Button) form.CancelButton).PerformClick();
        });
      CollectionAssert.AreEqual(new string[] {"ICloneable.Clone() : object"}, members);
    }

    /// <summary>
    /// The override dialog shows the base classes with what can be overridden; the one checked is.
    /// </summary>
    [Test]
    public void GenerateOverrides()
    {
      string text = Generate("Overrides.cs", 5, typeof (global::MelbeTra.GenerateOverridableListViewForm), delegate(Form form)
        {
          TreeView tree = (TreeView) Find(form, typeof (TreeView));
          ArrayList members = new ArrayList();
          foreach (TreeNode type in tree.Nodes)
            foreach (TreeNode member in type.Nodes)
            {
              members.Add(type.Text + "." + member.Text);
              member.Checked = member.Text.StartsWith("Size");
            }
          CollectionAssert.AreEqual(new string[] {"Base.Run() : void", "Base.Size() : int", "Object.Equals(object) : bool", "Object.GetHashCode() : int", "Object.ToString() : string"}, members);
          Accept(form);
        });
      StringAssert.Contains("public override int Size()", text);
    }

    /// <summary>
    /// On a resource file: an accessor class beside it (named after its folder), a method a string.
    /// </summary>
    [Test]
    public void GenerateResourceAccessorsWritesTheAccessorClass()
    {
      myHost.Open("Strings.resx", "IDS_HELLO");
      Assert.IsTrue(myHost.Exec("GenerateResourceAccessors"));
      string text = File.ReadAllText(myHost.PathOf("ProjectMessages.cs"));
      StringAssert.Contains("public sealed class ProjectMessages", text);
      StringAssert.Contains("public static string GetHello()", text);
      StringAssert.Contains("return ourResourceManager.GetString(\"IDS_HELLO\");", text);
      StringAssert.Contains("public static string GetFileNotFound(object param0)", text);
    }

    /// <summary>
    /// The surround list offers the surround templates; "if" puts the selected statement in its
    /// block, and the condition is the hotspot the user types.
    /// </summary>
    [Test]
    public void SurroundPutsTheSelectionInAnIf()
    {
      IEditor editor = myHost.Open("Surround.cs", "Go();");
      editor.SelectionModel.SelectText(new TextRange(editor.CaretModel.GetOffset(), editor.CaretModel.GetOffset() + "Go();".Length));
      Assert.IsTrue(myHost.Exec("Surround"));
      global::MelbeTra.ListForm list = Editing.List("SurroundForm");
      CollectionAssert.AreEqual(new string[] {"if", "try / finally", "#region"}, Editing.Items(list));
      HostUser.Press(list, Keys.Enter);
      Editing.Type(myHost, editor, "x > 0\n");
      StringAssert.Contains("        if (x > 0)\n        {\n            Go();\n        }\n", editor.Document.GetText().Replace("\r\n", "\n"));
    }

    /// <summary>
    /// The list holds the live templates; "for" goes in with its hotspots, the index (suggested "i")
    /// and the bound, each typed over and left with Enter.
    /// </summary>
    [Test]
    public void InsertLiveTemplateFillsItsHotspots()
    {
      IEditor editor = myHost.Open("Template.cs", "\n    }\n  }");
      Assert.IsTrue(myHost.Exec("InsertLiveTemplate"));
      CollectionAssert.AreEqual(new string[] {"for", "ifn"}, Editing.LookupItems());
      Editing.Type(myHost, editor, "\n");
      StringAssert.Contains("for (int i = 0; i < UPPER; i++)", editor.Document.GetText());
      Editing.Type(myHost, editor, "j\nx\n");
      Assert.AreEqual(BODY.Replace("Body", "Template").Replace("    {\n      \n", "    {\n        for (int j = 0; j < x; j++)\n        {\n            \n        }\n"), editor.Document.GetText().Replace("\r\n", "\n"));
      // The character that held the end's place while the template was laid out is gone again.
      foreach (string line in editor.Document.GetText().Split('\n'))
        Assert.AreNotEqual("a", line.Trim());
    }

    /// <summary>
    /// The caret's line is commented and the caret goes down a line; on a commented line the
    /// comment goes.
    /// </summary>
    [Test]
    public void SmartLineCommentCommentsAndUncommentsTheLine()
    {
      IEditor editor = myHost.Open("LineComment.cs", "Go();");
      int line = editor.Document.GetCoordsByOffset(editor.CaretModel.GetOffset()).Line;
      Assert.IsTrue(myHost.Exec("SmartLineComment"));
      StringAssert.Contains("\n//      Go();\n", editor.Document.GetText());
      Assert.AreEqual(line + 1, editor.Document.GetCoordsByOffset(editor.CaretModel.GetOffset()).Line);
      editor.CaretModel.MoveToOffset(editor.Document.GetText().IndexOf("//"));
      Editing.Pause();
      Assert.IsTrue(myHost.Exec("SmartLineComment"));
      Assert.AreEqual(BODY.Replace("Body", "LineComment"), editor.Document.GetText());
    }

    /// <summary>
    /// The selection goes inside a block comment.
    /// </summary>
    [Test]
    public void SmartBlockCommentCommentsTheSelection()
    {
      IEditor editor = myHost.Open("BlockComment.cs", "x * 2");
      editor.SelectionModel.SelectText(new TextRange(editor.CaretModel.GetOffset(), editor.CaretModel.GetOffset() + 5));
      Assert.IsTrue(myHost.Exec("SmartBlockComment"));
      StringAssert.Contains("return /*x * 2*/;", editor.Document.GetText());
    }

    /// <summary>
    /// Without a selection the caret's line is repeated below it; a selection is repeated after
    /// itself and the copy selected.
    /// </summary>
    [Test]
    public void DuplicateRepeatsTheLineOrTheSelection()
    {
      IEditor editor = myHost.Open("Duplicate.cs", "Go();");
      Assert.IsTrue(myHost.Exec("Duplicate"));
      StringAssert.Contains("      Go();\n      Go();\n", editor.Document.GetText());
      int start = editor.Document.GetText().IndexOf("x * 2");
      editor.SelectionModel.SelectText(new TextRange(start, start + 1));
      Assert.IsTrue(myHost.Exec("Duplicate"));
      StringAssert.Contains("return xx * 2;", editor.Document.GetText());
      Assert.AreEqual(new TextRange(start + 1, start + 2), editor.SelectionModel.GetSelection());
    }

    /// <summary>
    /// Each SelectEmbracingConstruct selects the next construct around the selection (the name,
    /// the product, the statement); UnselectEmbracingConstruct goes back one. VSSelectEmbracingConstruct
    /// runs the add-in's selection.
    /// </summary>
    [Test]
    public void SelectEmbracingConstructWidensAndUnselectNarrows()
    {
      IEditor editor = myHost.Open("Select.cs", "x * 2");
      int start = editor.CaretModel.GetOffset();
      Assert.IsTrue(myHost.Exec("SelectEmbracingConstruct"));
      Assert.AreEqual(new TextRange(start, start + 1), editor.SelectionModel.GetSelection());
      Assert.IsTrue(myHost.Exec("SelectEmbracingConstruct"));
      Assert.AreEqual(new TextRange(start, start + 5), editor.SelectionModel.GetSelection());
      Assert.IsTrue(myHost.Exec("SelectEmbracingConstruct"));
      Assert.AreEqual("      return x * 2;\n", editor.Document.GetText(editor.SelectionModel.GetSelection()));
      Assert.IsTrue(myHost.Exec("UnselectEmbracingConstruct"));
      Assert.AreEqual(new TextRange(start, start + 5), editor.SelectionModel.GetSelection());
      editor.CaretModel.MoveToOffset(start);
      Assert.IsTrue(myHost.Exec("VSSelectEmbracingConstruct"));
      Assert.AreEqual(new TextRange(start, start + 1), editor.SelectionModel.GetSelection());
    }

    /// <summary>
    /// The editor's typing handlers: a parenthesis and a brace get their closing pair, a closing
    /// parenthesis typed steps over the one there, and Enter between braces opens a line inside.
    /// </summary>
    [Test]
    public void TypingClosesBracketsAndOpensBraces()
    {
      IEditor editor = myHost.Open("Typing.cs", "\n    }\n  }");
      Editing.Type(myHost, editor, "Go(");
      StringAssert.Contains("      Go()\n", editor.Document.GetText());
      Editing.Type(myHost, editor, ");\nif (x > 0) {");
      StringAssert.Contains("      Go();\nif (x > 0) {}\n", editor.Document.GetText());
      Editing.Type(myHost, editor, "\n");
      StringAssert.Contains("      Go();\nif (x > 0)\n{\n    \n}", editor.Document.GetText().Replace("\r\n", "\n"));
      DocumentCoords caret = editor.Document.GetCoordsByOffset(editor.CaretModel.GetOffset());
      Assert.AreEqual("    ", editor.Document.GetLine(caret.Line));
      Assert.AreEqual(4, caret.Column);
    }
  }
}
