/*
 * Edits PSI trees through the element factory and through setters on tree nodes, then asserts on
 * the resulting text. The first test also checks that the project document holds the same text. It
 * then reparses that text and has CompareTrees match it against the edited tree node by node, by
 * text and node type. Later.cs checks that a method body first read after an edit above it shows
 * the current text. The remaining tests edit detached fragments made by the factory.
 */
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using NUnit.Framework;
using TheShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Services.Tests.Psi
{
  /// <summary>
  /// Edits a project file through the element factory and the write interface, then checks its text,
  /// that its document holds the same text, and that the text parses to the same tree.
  /// </summary>
  [TestFixture]
  public class WriteInterfaceTest : PsiProjectTestBase
  {
    /// <summary>Written as the profile's defaults write code: CRLF line ends, four-space indents.</summary>
    private const string CounterSource =
      "using System;\r\n" +
      "\r\n" +
      "namespace Sample\r\n" +
      "{\r\n" +
      "    public class Counter\r\n" +
      "    {\r\n" +
      "        private int myCount;\r\n" +
      "\r\n" +
      "        public void Increment()\r\n" +
      "        {\r\n" +
      "            myCount++;\r\n" +
      "        }\r\n" +
      "    }\r\n" +
      "}\r\n";

    /// <summary>
    /// Value's body is not read until after the test adds a using directive above it, so every
    /// offset in the body has shifted by then.
    /// </summary>
    private const string LaterSource =
      "namespace Sample\r\n" +
      "{\r\n" +
      "    public class Later\r\n" +
      "    {\r\n" +
      "        public int Value()\r\n" +
      "        {\r\n" +
      "            int a = 1;\r\n" +
      "            return a;\r\n" +
      "        }\r\n" +
      "    }\r\n" +
      "}\r\n";

    protected override string[] ExtraFiles
    {
      // Name and text pairs, one for each added file.
      get { return new string[] {"Counter.cs", CounterSource, "Later.cs", LaterSource}; }
    }

    [Test]
    public void InsertStatementRenameAndAddUsing()
    {
      IFile file = PsiFile("Counter.cs");
      IElementFactory factory = Manager.ElementFactory;
      IMethodDeclaration method = (IMethodDeclaration) Declarations.Find(file, "Increment");

      // $0 and $1 are filled in order: the string becomes the identifier text and the expression
      // is inserted as a node, giving "myCount += Math.Abs(-2);".
      IStatement statement = factory.CreateStatement("$0 += $1;", "myCount", factory.CreateExpression("Math.Abs(-2)"));
      Assert.AreEqual("myCount += Math.Abs(-2);", statement.ToTreeNode().GetText());
      // The anchor is the first and only statement, myCount++;, so the new statement lands last in
      // the body.
      IStatement anchor = method.Body.Statements[0];
      method.Body.AddStatementAfter(statement, anchor);
      method.SetName("Add");
      // With a null anchor, the directive is expected to land right after the existing using
      // System;, keeping the blank line that follows.
      file.AddImportBefore(factory.CreateUsingDirective("System.Text"), null);

      string text = file.ToTreeNode().GetText();
      // The expected text keeps CounterSource's CRLF line ends and four-space indents, so both
      // inserted lines must follow that layout.
      Assert.AreEqual(
        "using System;\r\n" +
        "using System.Text;\r\n" +
        "\r\n" +
        "namespace Sample\r\n" +
        "{\r\n" +
        "    public class Counter\r\n" +
        "    {\r\n" +
        "        private int myCount;\r\n" +
        "\r\n" +
        "        public void Add()\r\n" +
        "        {\r\n" +
        "            myCount++;\r\n" +
        "            myCount += Math.Abs(-2);\r\n" +
        "        }\r\n" +
        "    }\r\n" +
        "}\r\n", text);
      // The document behind Counter.cs must hold the same text as the edited tree.
      Assert.AreEqual(text, TheShell.Instance.DocumentManager.GetDocument(Item("Counter.cs")).GetText());
      // Parsing the edited text from scratch must give the same node types at every position as
      // the edited tree.
      CompareTrees(file.ToTreeNode(), ParserService.ParseFile(text.ToCharArray(), LanguageType.CSHARP));
    }

    [Test]
    public void BodyFirstOpenedAfterAnEditAboveItParsesTheCurrentText()
    {
      IFile file = PsiFile("Later.cs");
      // The directive is added before Value is located, so the body is first read after the edit
      // and must still yield the two original statements.
      file.AddImportBefore(Manager.ElementFactory.CreateUsingDirective("System"), null);
      IMethodDeclaration method = (IMethodDeclaration) Declarations.Find(file, "Value");
      Assert.AreEqual("int a = 1;", method.Body.Statements[0].ToTreeNode().GetText());
      Assert.AreEqual("return a;", method.Body.Statements[1].ToTreeNode().GetText());
    }

    [Test]
    public void SetInitializerAfterSizesRankSpecifiersAndPointers()
    {
      IElementFactory factory = Manager.ElementFactory;
      // One empty initializer is taken from a throwaway expression and then given to all three
      // creations.
      IArrayInitializer initializer = ((IArrayCreationExpression) factory.CreateExpression("new int[] { }")).Initializer;
      // The texts end in three different ways after the type: sizes with a comma, a size followed
      // by a rank specifier, and a pointer element type.
      foreach (string text in new string[] {"new int[0,0]", "new int[0][]", "new int*[0]"})
      {
        IArrayCreationExpression creation = (IArrayCreationExpression) factory.CreateExpression(text);
        Assert.IsNotNull(creation.SetInitializer(initializer), text);
        // The initializer goes after the last of those parts with one space, and its inner space
        // is dropped, so "{ }" appears as "{}".
        Assert.AreEqual(text + " {}", creation.ToTreeNode().GetText());
      }
    }

    [Test]
    public void SetAndRemoveInitializerAfterRankSpecifiersOnly()
    {
      IElementFactory factory = Manager.ElementFactory;
      IArrayInitializer initializer = ((IArrayCreationExpression) factory.CreateExpression("new int[] { }")).Initializer;
      IArrayCreationExpression creation = (IArrayCreationExpression) factory.CreateExpression("new int[][] { null }");
      // Here the initializer replaces the existing { null }.
      Assert.IsNotNull(creation.SetInitializer(initializer));
      Assert.AreEqual("new int[][] {}", creation.ToTreeNode().GetText());
      // Setting null removes the initializer together with the space before it.
      creation.SetInitializer(null);
      Assert.AreEqual("new int[][]", creation.ToTreeNode().GetText());
    }

    [Test]
    public void SetAndRemoveAttributeTarget()
    {
      IAttributeSectionNode section = Section("[Obsolete] int f;");
      // The return target is taken from a second section and set on the plain section.
      Assert.IsNotNull(section.SetTarget(Section("[return: Obsolete] int g;").Target));
      Assert.AreEqual("[return: Obsolete]", section.GetText());
      // Setting null removes the target along with its colon.
      section.SetTarget(null);
      Assert.AreEqual("[Obsolete]", section.GetText());
    }

    private IAttributeSectionNode Section(string field)
    {
      IFieldDeclaration declaration = (IFieldDeclaration) Manager.ElementFactory.CreateTypeMemberDeclaration(field);
      // The factory returns the field declaration, but the attributes belong to its parent
      // multiple-field node; the first section is taken from there.
      return ((IMultipleFieldDeclarationNode) declaration.ToTreeNode().Parent).Attributes.Sections[0];
    }

    [Test]
    public void RemoveNameIdentifierOfQualifiedName()
    {
      ReferenceNameStub name = (ReferenceNameStub) Manager.ElementFactory.CreateReferenceName("System.Text");
      // Removing the last identifier of System.Text also drops the dot and leaves only the
      // qualifier.
      name.SetNameIdentifier(null);
      Assert.AreEqual("System", name.GetText());
    }

    private static void CompareTrees(ITreeNode actual, ITreeNode expected)
    {
      // Text and node type are compared at each level, and then both child lists are walked in
      // step.
      Assert.AreEqual(expected.GetText(), actual.GetText());
      Assert.AreEqual(expected.GetType(), actual.GetType(), actual.GetText());
      ITreeNode left = actual.FirstChild, right = expected.FirstChild;
      for (; left != null && right != null; left = left.NextSibling, right = right.NextSibling)
        CompareTrees(left, right);
      // Fails, with the actual text as message, when one of the two nodes has more children than
      // the other.
      Assert.IsTrue(left == null && right == null, actual.GetText());
    }
  }
}
