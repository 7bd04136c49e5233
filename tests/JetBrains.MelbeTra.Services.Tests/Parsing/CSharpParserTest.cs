/*
 * Tests the C# parser on one sample that holds the C# 1 constructs, parsed fully and lazily, plus
 * a broken sample and single-construct snippets. Collect walks a tree depth-first and records one
 * node per element kind together with the error elements. Shape renders a tree as indented kinds
 * and leaf texts, so a lazy tree can be compared with a full one as plain strings. The remaining
 * tests cover the parser's direct entry points, two navigators that lead from a child back to its
 * parent, error recovery, and splicing a reparsed method body into a lazily parsed file.
 */
using System.Collections;
using System.Reflection;
using System.Text;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.Parsing
{
  /// <summary>
  /// The C# parser through its public entry points: ParserService, the language service's IParser,
  /// the lazy method bodies (ChameleonBlock) and their incremental reparse.
  /// </summary>
  [TestFixture]
  public class CSharpParserTest
  {
    /// <summary>Every construct of the C# 1 grammar that has a node kind.</summary>
    private const string Source =
      "#define DEBUG\n" +
      "// C# 1 sample\n" +
      "using System;\n" +
      "using Col = System.Collections;\n" +
      "[assembly: CLSCompliant(true)]\n" +
      "namespace Outer.Inner\n" +
      "{\n" +
      "  using System.Text;\n" +
      "  public delegate int Handler(object sender, ref int count, out string text, params object[] rest);\n" +
      "  public enum Color : byte { Red = 1, [Obsolete] Green, Blue, }\n" +
      "  public interface IShape : IDisposable\n" +
      "  {\n" +
      "    int Area { get; }\n" +
      "    string this[int index] { get; set; }\n" +
      "    event EventHandler Changed;\n" +
      "    void Draw(int x);\n" +
      "  }\n" +
      "  [Serializable]\n" +
      "  public struct Point\n" +
      "  {\n" +
      "    public int X, Y;\n" +
      "    public Point(int x, int y) { X = x; Y = y; }\n" +
      "    public static Point operator +(Point a, Point b) { return new Point(a.X + b.X, a.Y + b.Y); }\n" +
      "  }\n" +
      "  public abstract class Shape : Object, IShape\n" +
      "  {\n" +
      "    public const int Max = 10, Min = -1;\n" +
      "    private static readonly int[] ourTable = new int[] { 1, 2, 3 };\n" +
      "    [Obsolete(\"old\", false), Note(Name = \"n\")] protected string myName;\n" +
      "    public event EventHandler Changed;\n" +
      "    public event EventHandler Moved { add { } remove { } }\n" +
      "    static Shape() { }\n" +
      "    protected Shape() : this(\"shape\") { }\n" +
      "    protected Shape(string name) : base() { myName = name; }\n" +
      "    ~Shape() { }\n" +
      "    public abstract int Area { get; }\n" +
      "    public string this[int index] { get { return myName; } set { myName = value; } }\n" +
      "    int IShape.Area { get { return 0; } }\n" +
      "    /// <summary>Draws.</summary>\n" +
      "    public virtual void Draw(int x) { }\n" +
      "    void IDisposable.Dispose() { }\n" +
      "    public static implicit operator int(Shape s) { return s.Area; }\n" +
      "    public static explicit operator Shape(int i) { return null; }\n" +
      "    public static bool operator !(Shape s) { return false; }\n" +
      "    unsafe void Statements(int[] values, object o)\n" +
      "    {\n" +
      "      int i = 0, j;\n" +
      "      const double Pi = 3.14;\n" +
      "      string s = \"text\", t = @\"verbatim\";\n" +
      "      char c = 'c';\n" +
      "      int[,] grid = new int[2, 3];\n" +
      "      Col.ArrayList al = new Col.ArrayList();\n" +
      "      i++; --j; j = i += 2;\n" +
      "      if (i > 0) i = 1; else if (i < 0) i = -1; else { i = 0; }\n" +
      "      while (i < 10) i++;\n" +
      "      do { i--; } while (i > 0);\n" +
      "      for (i = 0, j = 1; i < 10; i++, j++) { continue; }\n" +
      "      for (int k = 0; k < 3; k++) ;\n" +
      "      for (;;) { break; }\n" +
      "      foreach (int v in values) { j += v; }\n" +
      "      switch (i) { case 0: case 1: goto case 2; case 2: goto default; default: break; }\n" +
      "    label:\n" +
      "      goto label;\n" +
      "      try { throw new Exception(\"x\"); }\n" +
      "      catch (ArgumentException e) { throw; }\n" +
      "      catch (Exception) { }\n" +
      "      catch { }\n" +
      "      finally { i = 0; }\n" +
      "      checked { i = i * 2; }\n" +
      "      unchecked { i = unchecked(i + 1); }\n" +
      "      j = checked(i * 2);\n" +
      "      lock (this) { }\n" +
      "      using (System.IO.StringReader r = null) { }\n" +
      "      fixed (int* p = &values[0]) { *p = 1; }\n" +
      "      unsafe { int* q = stackalloc int[4]; q->ToString(); }\n" +
      "      i = sizeof(int) + (int) 3.0 + (i << 2) % 3;\n" +
      "      bool b = o is string && !(o as string == null) || i != 2;\n" +
      "      Type tp = typeof(Shape);\n" +
      "      o = i > 2 ? (object) \"a\" : null;\n" +
      "      i = (i & 1) | (i ^ 2) >> 1;\n" +
      "      s = base.ToString() + this.myName + int.MaxValue.ToString() + values[0];\n" +
      "      Draw(i); return;\n" +
      "    }\n" +
      "  }\n" +
      "#if DEBUG\n" +
      "  internal sealed class Nested { public class Inner { } }\n" +
      "#endif\n" +
      "}\n";

    /// <summary>
    /// With full false the method bodies stay closed chameleon nodes until they are read, as the
    /// lazy test shows. With full true every body is built up front.
    /// </summary>
    private static IFileNode Parse(string text, bool full)
    {
      return ParserService.ParseFileEx(text.ToCharArray(), LanguageType.CSHARP, full);
    }

    /// <summary>Node kinds of the tree, and its error elements in source order.</summary>
    private static void Collect(ITreeNode node, Hashtable kinds, ArrayList errors)
    {
      // The key is the element type cast to short, and a later node of the same kind overwrites an
      // earlier one. The table therefore holds the last node of each kind in source order, which
      // is why the broken sample's CLASS_DECLARATION entry is "class B { }".
      kinds[(short) ((TreeElement) node).type] = node;
      if (node is IErrorElementNode)
        errors.Add(node);
      // Children are visited first to last before their own children are reached, so errors fill
      // in the order they appear in the text.
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
        Collect(child, kinds, errors);
    }

    /// <summary>Node kinds and leaf texts, indented; reading it opens every lazy body.</summary>
    private static string Shape(ITreeNode node)
    {
      StringBuilder builder = new StringBuilder();
      Shape(node, builder, 0);
      return builder.ToString();
    }

    private static void Shape(ITreeNode node, StringBuilder builder, int level)
    {
      // Indentation is two spaces per level, so a token at depth 2 starts with four spaces. Only
      // leaves, which have no FirstChild, get their text appended in quotes.
      builder.Append(' ', level * 2).Append(((TreeElement) node).type);
      if (node.FirstChild == null)
        builder.Append(" '").Append(node.GetText()).Append('\'');
      builder.Append('\n');
      for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
        Shape(child, builder, level + 1);
    }

    [Test]
    public void FullParse_BuildsEveryNodeKind_AndPrintsTheFileBack()
    {
      IFileNode file = Parse(Source, true);

      // GetText joins the leaf texts. Getting the exact source back shows that whitespace,
      // comments and preprocessor lines all stay in the tree.
      Assert.AreEqual(Source, file.GetText());
      Hashtable kinds = new Hashtable();
      ArrayList errors = new ArrayList();
      Collect(file, kinds, errors);
      Assert.AreEqual(0, errors.Count, "error elements");
      // Each public field of ElementType is read as a short kind. Values outside
      // FIRST_TYPE..LAST_TYPE are skipped, so only the kinds in that range must occur in the
      // sample.
      foreach (FieldInfo field in typeof(ElementType).GetFields())
      {
        short kind = (short) field.GetValue(null);
        // parseVariableInitializer reads '&' as an expression before it tries the fixed-pointer
        // initializer, so that kind is never built.
        if (kind < ElementType.FIRST_TYPE || kind > ElementType.LAST_TYPE || kind == ElementType.UNSAFE_CODE_FIXED_POINTER_INITIALIZER)
          continue;
        Assert.IsTrue(kinds.ContainsKey(kind), field.Name + " not built");
      }

      // The dump opens with the file node's own ToString and then an indented child line. More
      // than 1000 lines shows that it reaches deep into the tree.
      string dump = DebugUtil.PsiToString(file);
      StringAssert.StartsWith(file.ToString() + "\n  ", dump);
      Assert.Greater(dump.Split('\n').Length, 1000);
    }

    [Test]
    public void LazyParse_KeepsBodiesClosed_UntilRead_ThenMatchesTheFullParse()
    {
      IFileNode file = Parse(Source, false);
      // The offset falls inside the body of the Shape(string name) constructor. The zero-length
      // range at that offset selects the chameleon covering it.
      int inBody = Source.IndexOf("myName = name;");
      IChameleonNode body = ((TreeElement) file).FindChameleonAt(new TextRange(inBody, inBody));

      Assert.AreEqual(Source, file.GetText());
      Assert.IsNotNull(body);
      // GetText just above did not open the body. This assertion has to come before the Shape
      // call, because Shape reads FirstChild on every node and so opens the body.
      Assert.IsFalse(body.IsOpened);
      Assert.AreEqual(Shape(Parse(Source, true)), Shape(file));
      Assert.IsTrue(body.IsOpened);
    }

    [Test]
    public void EntryPoints_ParseBlockExpressionMemberAndStatement()
    {
      LanguageService service = LanguageService.GetLanguageService(LanguageType.CSHARP);
      string[] texts = { "{ int a = 1; a++; }", "a + (int) b * checked(c)", "public Point(int x) : base(x) { }", "for (;;) { break; }" };
      short[] kinds = { ElementType.BLOCK, ElementType.ADDITIVE_EXPRESSION, ElementType.CONSTRUCTOR_DECLARATION, ElementType.FOR_STATEMENT };

      // The texts and kinds arrays run in parallel, and i picks the entry point: 0 for a block, 1
      // for an expression, 2 for a member and 3 for a statement. Each text gets a fresh caching
      // lexer and parser.
      for (int i = 0; i < texts.Length; i++)
      {
        IParser parser = service.CreateParser(service.CreateCachingLexer(texts[i].ToCharArray()));
        ITreeNode node;
        switch (i)
        {
          case 0: node = parser.ParseBlock(); break;
          case 1: node = parser.ParseExpression(); break;
          case 2: node = parser.ParseMemberDeclaration(); break;
          default: node = parser.ParseStatement(); break;
        }
        Assert.AreEqual(kinds[i], (short) ((TreeElement) node).type, texts[i]);
        // Equal text means the entry point consumed the whole snippet rather than stopping early.
        Assert.AreEqual(texts[i], node.GetText());
      }
    }

    [Test]
    public void CheckedExpression_IsFoundFromItsOperand()
    {
      Hashtable kinds = new Hashtable();
      Collect(Parse(Source, true), kinds, new ArrayList());
      // The table holds the last node of this kind in the tree. The navigator has to lead from
      // that node's operand back to the very same node.
      ICheckedExpression expression = (ICheckedExpression) kinds[ElementType.CHECKED_EXPRESSION];

      Assert.AreSame(expression, CheckedExpressionNavigator.GetByOperand(expression.Operand));
    }

    [Test]
    public void StackAllocInitializer_IsFoundFromItsDimExpr()
    {
      Hashtable kinds = new Hashtable();
      Collect(Parse(Source, true), kinds, new ArrayList());
      // The sample has a single stackalloc, "stackalloc int[4]", so this is that initializer.
      IUnsafeCodeStackAllocInitializer initializer = (IUnsafeCodeStackAllocInitializer) kinds[ElementType.UNSAFE_CODE_STACK_ALLOC_INITIALIZER];

      Assert.AreSame(initializer, UnsafeCodeStackAllocInitializerNavigator.GetByDimExpr(initializer.DimExpr));
    }

    [Test]
    public void SyntaxErrors_AreMarkedWhereTheyStand_AndTheRestStillParses()
    {
      // The sample has four faults: a missing operand after '<', a goto without a label, a stray
      // ')' among the members, and a '}' that closes beyond the class. The last two are tokens the
      // parser has to skip.
      string broken =
        "class A\n{\n  void F()\n  {\n    for (int i = 0; i < ; i++) { }\n    goto ;\n    F();\n  }\n" +
        "  ) int z;\n  void G() { }\n}\n}\nclass B { }\n";
      IFileNode file = Parse(broken, true);
      Hashtable kinds = new Hashtable();
      ArrayList errors = new ArrayList();
      Collect(file, kinds, errors);

      Assert.AreEqual(broken, file.GetText());
      Assert.AreEqual(4, errors.Count);
      // The empty missing-operand error may start anywhere from the character after '<' up to the
      // following ';'. Errors 2 and 3 instead pin an exact start and carry the skipped token as
      // their text.
      AssertError(errors[0], "Expression expected", broken.IndexOf("< ;") + 1, broken.IndexOf("; i++"), "");
      AssertError(errors[1], "Identifier expected", broken.IndexOf("goto") + 4, broken.IndexOf(";\n    F();"), "");
      AssertError(errors[2], "Unexpected token", broken.IndexOf(") int z"), broken.IndexOf(") int z"), ")");
      AssertError(errors[3], "Unexpected token", broken.IndexOf("}\nclass B"), broken.IndexOf("}\nclass B"), "}");
      // The field after the stray ')', the method after it and the class after the stray '}'.
      StringAssert.Contains("int z;", ((ITreeNode) kinds[ElementType.MULTIPLE_FIELD_DECLARATION]).GetText());
      Assert.AreEqual("class B { }", ((ITreeNode) kinds[ElementType.CLASS_DECLARATION]).GetText());
      Assert.IsTrue(kinds.ContainsKey(ElementType.GOTO_STATEMENT));
    }

    /// <summary>
    /// The start offset must lie in the inclusive range from..to. Expecting an empty text asserts a
    /// zero-width error element that marks a missing piece.
    /// </summary>
    private static void AssertError(object error, string message, int from, int to, string text)
    {
      IErrorElementNode node = (IErrorElementNode) error;
      Assert.AreEqual(message, node.ErrorDescription);
      Assert.That(node.GetStartOffset(), Is.InRange(from, to), message);
      Assert.AreEqual(text, node.GetText());
    }

    [Test]
    public void IncrementalReparse_OfAnEditedBody_MatchesAFreshParse()
    {
      LanguageService service = LanguageService.GetLanguageService(LanguageType.CSHARP);
      int at = Source.IndexOf("myName = name;");
      // The zero-length range is the old text being replaced, which here is nothing. ReSync's
      // third argument is the length of the new text, so the same call shape describes both a pure
      // insertion and a replacement.
      TextRange changed = new TextRange(at, at);
      string inserted = "if (name == null) { name = \"?\"; } ";
      string edited = Source.Insert(at, inserted);
      IFileNode file = Parse(Source, false);
      IChameleonNode body = ((TreeElement) file).FindChameleonAt(changed);

      // An edit that leaves the braces unbalanced cannot be taken by the body alone.
      CachingLexer unbalanced = new TokenBuffer(service, Source.Insert(at, "{").ToCharArray()).CreateLexer();
      // The lexer covers the whole edited text, not just the body. Here the third argument 1 is
      // the length of the inserted "{".
      Assert.IsNull(body.ReSync(unbalanced, changed, 1));

      // ReSync returns a new chameleon for the edited text. The test then puts it into the tree
      // itself.
      IChameleonNode resynced = body.ReSync(new TokenBuffer(service, edited.ToCharArray()).CreateLexer(), changed, inserted.Length);
      CompositeElement parent = (CompositeElement) body.Parent;
      // The new node is added after the old one before the old one is deleted, because the old
      // body is the anchor for AddChildAfter. SubTreeChanged is called only once the splice is
      // complete.
      parent.AddChildAfter(resynced, body);
      parent.DeleteChildRange(body, body);
      parent.SubTreeChanged();

      Assert.AreEqual(edited, file.GetText());
      // Shape opens the new body. Matching a fresh full parse of the edited text shows the reparse
      // produced the same structure.
      Assert.AreEqual(Shape(Parse(edited, true)), Shape(file));
    }
  }
}
