/*
 * Adds three sample files and checks the PSI against them in four areas: expression typing,
 * constant folding, guessing the element types of collections, and the output of
 * DeclaredElementPresenter. Expression finds a node from the last occurrence of a text in
 * ValuesSource, then climbs to the outermost expression with exactly that text. Searched texts
 * must therefore have the intended expression as their last occurrence. Declarations.Find from
 * ControlFlowTest supplies declarations by name, including those in Square.cs and Shapes.cs, which
 * are looked up by name like the added files.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.Psi
{
  /// <summary>
  /// Expression types and compile-time constant values of the sample project, and the presenter
  /// printing its declared elements.
  /// </summary>
  [TestFixture]
  public class TypesAndPresenterTest : PsiProjectTestBase
  {
    /// <summary>
    /// The array initializer holds every expression that the typing and constant tests look up,
    /// each at its last occurrence in the text. Loop declares a local constant whose initializer
    /// refers to itself.
    /// </summary>
    private const string ValuesSource =
      "namespace Sample\n" +
      "{\n" +
      "  class Values\n" +
      "  {\n" +
      "    const string Name = \"sq\" + \"uare\";\n" +
      "    void Run(Square square, int count)\n" +
      "    {\n" +
      "      object[] all = new object[] {\n" +
      "        square.Describe(count), square.Area() * 2L, count > Shape.Max, (byte) 3 + 4, Shape.Max * 2, Name, 7 / 2.0, 'a' + 1, count };\n" +
      "    }\n" +
      "    void Loop()\n" +
      "    {\n" +
      "      const int loop = loop + loop;\n" +
      "    }\n" +
      "  }\n" +
      "}\n";

    /// <summary>
    /// The Hashtable gets an int key with a string value through Add, and a string key with a
    /// Square value through the indexer. kept is an IList holding a Square array with no
    /// initializer, filled only through Add.
    /// </summary>
    private const string TableSource =
      "namespace Sample\n" +
      "{\n" +
      "  class Table\n" +
      "  {\n" +
      "    void Fill(Square square, int count)\n" +
      "    {\n" +
      "      System.Collections.Hashtable table = new System.Collections.Hashtable();\n" +
      "      table.Add(count, square.Describe(count));\n" +
      "      table[\"side\"] = square;\n" +
      "    }\n" +
      "    void Keep(Square square)\n" +
      "    {\n" +
      "      System.Collections.IList kept = new Square[2];\n" +
      "      kept.Add(square);\n" +
      "    }\n" +
      "  }\n" +
      "}\n";

    /// <summary>
    /// Holds a single method, which the last presenter test deletes from the tree.
    /// </summary>
    private const string GoneSource = "namespace Sample\n{\n  class Gone\n  {\n    void Drop() { }\n  }\n}\n";

    protected override string[] ExtraFiles
    {
      // Name and text pairs, one for each added file.
      get { return new string[] {"Values.cs", ValuesSource, "Table.cs", TableSource, "Gone.cs", GoneSource}; }
    }

    /// <summary>The outermost expression spanning exactly the last occurrence of the text.</summary>
    private IExpression Expression(string text)
    {
      // The offset in the constant is used directly as a tree offset, so the file's tree text must
      // match ValuesSource character for character.
      int start = ValuesSource.LastIndexOf(text);
      ITreeNode node = PsiFile("Values.cs").ToTreeNode().FindNodeAt(new JetBrains.MelbeTra.Util.TextRange(start, start + text.Length));
      IExpression expression = null;
      // Each parent with exactly the same text is checked, and the highest one that is an
      // IExpression is kept. Climbing stops at the first parent whose text is longer.
      for (; node != null && node.GetText() == text; node = node.Parent)
        if (node.ToElement() is IExpression)
          expression = (IExpression) node.ToElement();
      // Fails with the searched text as message when no expression spans it exactly.
      Assert.IsNotNull(expression, text);
      Assert.AreEqual(text, expression.ToTreeNode().GetText());
      return expression;
    }

    [Test]
    public void TypesOfExpressions()
    {
      Assert.AreEqual("string", Expression("square.Describe(count)").Type().PresentableName);
      Assert.AreEqual("long", Expression("square.Area() * 2L").Type().PresentableName);
      Assert.AreEqual("bool", Expression("count > Shape.Max").Type().PresentableName);
      // The byte operand is promoted to int in the addition, so the sum is int and not byte.
      Assert.AreEqual("int", Expression("(byte) 3 + 4").Type().PresentableName);
      // An int divided by a double is a double.
      Assert.AreEqual("double", Expression("7 / 2.0").Type().PresentableName);
      // A char plus an int is promoted to int.
      Assert.AreEqual("int", Expression("'a' + 1").Type().PresentableName);
      // The last "square" in ValuesSource is the receiver of square.Area(), so its type is the
      // parameter's type, Square.
      Assert.AreEqual("Square", Expression("square").Type().PresentableName);
    }

    [Test]
    public void ConstantValues()
    {
      // For the product to fold to 42, Shape.Max must fold to 21, since the expression is
      // Shape.Max * 2.
      Assert.AreEqual(42, Expression("Shape.Max * 2").CompileTimeConstantValue().ObjectValue());
      // The constant Name folds the concatenation "sq" + "uare" into "square".
      Assert.AreEqual("square", Expression("Name").CompileTimeConstantValue().ObjectValue());
      // 2.0 makes this a double division, giving 3.5 rather than the integer result 3.
      Assert.AreEqual(3.5, Expression("7 / 2.0").CompileTimeConstantValue().ObjectValue());
      // The char 'a' has code 97, so adding 1 gives 98.
      Assert.AreEqual(98, Expression("'a' + 1").CompileTimeConstantValue().ObjectValue());
      // count is a parameter and Area() is a method call, so neither expression is a compile-time
      // constant, even though Shape.Max is one.
      Assert.IsFalse(Expression("count > Shape.Max").IsCompileTimeConstant());
      Assert.IsFalse(Expression("square.Area() * 2L").IsCompileTimeConstant());
    }

    /// <summary>A local constant whose initializer reads itself twice gets a bad value.</summary>
    [Test]
    public void SelfReferringLocalConstantValue()
    {
      // The initializer loop + loop reads the constant while it is being evaluated, and the test
      // expects the resulting value to be marked bad.
      ILocalConstant loop = (ILocalConstant) Declarations.Find(PsiFile("Values.cs"), "loop").DeclaredElement;
      Assert.IsTrue(loop.Value.IsBadValue());
    }

    private static IVariable Variable(IFile file, string name)
    {
      // Casts the declared element of the first declaration with this name to IVariable.
      return (IVariable) Declarations.Find(file, name).DeclaredElement;
    }

    private static string Names(IType[] types)
    {
      string[] names = new string[types.Length];
      for (int i = 0; i < types.Length; i++)
        names[i] = types[i].PresentableName;
      // Sorting makes the string independent of the order in which the oracle returns types. For
      // example, {string, int} gives "int,string".
      System.Array.Sort(names);
      return string.Join(",", names);
    }

    /// <summary>The collection patterns of the shell's configuration: an ArrayList's elements, a Hashtable's keys and values.</summary>
    [Test]
    public void CollectionElementTypes()
    {
      // The variable named list in Square.cs is expected to collect Square as its only element
      // type.
      Assert.AreEqual("Square", Names(TypeOracle.SuggestCollectionType(Variable(PsiFile("Square.cs"), "list"), -1).Types));
      // For a Hashtable the oracle returns a dictionary result, with key and value types kept
      // apart; the cast fails if a plain result comes back.
      IDictionatyTypeOracleResult table = (IDictionatyTypeOracleResult) TypeOracle.SuggestCollectionType(Variable(PsiFile("Table.cs"), "table"), -1);
      // The keys are count (int) and "side" (string). The values are the result of Describe
      // (string) and square (Square).
      Assert.AreEqual("int,string", Names(table.KeyTypes));
      Assert.AreEqual("Square,string", Names(table.ValueTypes));
    }

    /// <summary>A collection made as an array without initializer gets its types from its uses.</summary>
    [Test]
    public void CollectionFromArrayWithoutInitializer()
    {
      // new Square[2] has no initializer, so the only type source is kept.Add(square).
      Assert.AreEqual("Square", Names(TypeOracle.SuggestCollectionType(Variable(PsiFile("Table.cs"), "kept"), -1).Types));
    }

    [Test]
    public void PresenterPrintsKindNameAndParameters()
    {
      IDeclaredElement describe = Declarations.Find(PsiFile("Shapes.cs"), "Describe").DeclaredElement;
      // The shared KIND_NAME_PRESENTER is cloned before its flags are set, so the static instance
      // keeps its own settings for other users.
      DeclaredElementPresenter presenter = (DeclaredElementPresenter) DeclaredElementPresenter.KIND_NAME_PRESENTER.Clone();
      presenter.ShowParameterTypes = true;
      presenter.ShowParameterNames = true;
      // The expected output gives the kind, then the quoted name, then each parameter with its
      // type and name.
      Assert.AreEqual("method 'Describe'(int width)", presenter.Format(describe));
    }

    /// <summary>An element that is gone, once its manager was asked for, still shows its short name.</summary>
    [Test]
    public void PresenterShowsTheShortNameOfAnElementThatIsGone()
    {
      IDeclaration drop = Declarations.Find(PsiFile("Gone.cs"), "Drop");
      // The info is wrapped before the declaration is removed, so it is created while the element
      // still exists.
      SafeDeclaredElementInfo info = new SafeDeclaredElementInfo(new DeclaredElementInfo(drop.DeclaredElement));
      ((IMemberOwnerDeclaration) drop.GetContainingTypeDeclaration()).RemoveTypeMemberDeclaration((ITypeMemberDeclaration) drop);

      // After the removal no manager is returned, yet Format still prints the element's short
      // name.
      Assert.IsNull(info.GetManager());
      Assert.AreEqual("Drop", DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(info));
    }
  }
}
