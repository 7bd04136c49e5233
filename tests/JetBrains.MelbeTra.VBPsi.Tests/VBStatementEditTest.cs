/*
 * Tests the Set* methods of VB statement and name nodes. The shell and a solution are opened once
 * for the fixture, with the solution written by VBHighlightingTest.WriteSolution into a uniquely
 * named temp folder, and are closed in TearDown. Two tests call setters with null on nodes still
 * inside a parsed file whose part is already absent, and expect null back and the text unchanged.
 * The others edit a Detached copy: they replace a child with a node taken from a second parse,
 * check the text and that the getter returns the inserted node, then remove the child with null.
 */
using System;
using System.IO;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Psi;
using NUnit.Framework;
using TheShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.VBPsi.Tests
{
  /// <summary>
  /// Statements of a method body, parsed as VBParserTest parses them, edited through their Set*
  /// methods under the test shell's write lock.
  /// </summary>
  [TestFixture]
  public class VBStatementEditTest
  {
    private string myDirectory;
    private ISolution mySolution;

    [OneTimeSetUp]
    public void SetUp()
    {
      TheShell.InitUnitTestModel();
      TheShell.Instance.Startup();
      // The Guid keeps each run's folder distinct; TearDown deletes it with its contents.
      myDirectory = Path.Combine(Path.GetTempPath(), "vbedit-" + Guid.NewGuid().ToString("N"));
      mySolution = SolutionManager.Instance.OpenSolution(new FileSystemPath(VBHighlightingTest.WriteSolution(myDirectory)), new SimpleTaskExecutor());
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      // The solution is closed before the shell is released, and the folder is deleted last.
      SolutionManager.Instance.CloseSolution(mySolution);
      TheShell.Release();
      Directory.Delete(myDirectory, true);
    }

    /// <summary>The first node of the kind in a method body that holds the statement.</summary>
    private static TreeElement Parse(string statement, string kind)
    {
      // The statement is wrapped in Sub F of Module M so that a fragment such as "On Error" parses
      // as a statement. FindKind returns the first node of the kind in pre-order.
      return VBParserTest.FindKind(VBParserTest.ParseFile("Module M\n  Sub F()\n    " + statement + "\n  End Sub\nEnd Module\n"), kind);
    }

    /// <summary>
    /// A copy of that node alone in a holder of the solution's manager, so the core edits it; a lone
    /// node has no neighbour tokens for the core's C# formatter to space.
    /// </summary>
    private TreeElement Detached(string statement, string kind)
    {
      // The clone is wrapped, so the parsed tree from Parse is left as it was.
      return (TreeElement) JetBrains.MelbeTra.Psi.PsiManager.GetInstance(mySolution).ElementFactory.CreateDummyHolder((TreeElement) Parse(statement, kind).Clone());
    }

    [Test]
    public void GotoExpressionOfAStatementEndingAtErrorStaysAbsent()
    {
      TreeElement statement = Parse("On Error", "ON_ERROR_STATEMENT");
      // "On Error" has no GoTo part. Both the statement interface and the node interface setters
      // return null for it, and the text stays "On Error".
      Assert.IsNull(((IOnErrorStatement) statement).SetGotoExpression(null));
      Assert.IsNull(((IOnErrorStatementNode) statement).SetGotoExpressionNode(null));
      Assert.AreEqual("On Error", statement.GetText());
    }

    [Test]
    public void ObjectCreationTypeAndInitializerOfAUsingVariableEndingAtAsStayAbsent()
    {
      // "Using r As" stops after As, so expression, initializer and type are all absent; setting
      // each to null returns null and leaves "r As".
      IUsingVariableDeclarationNode declaration = (IUsingVariableDeclarationNode) Parse("Using r As", "USING_VARIABLE_DECLARATION");
      Assert.IsNull(declaration.SetExpression(null));
      Assert.IsNull(declaration.SetInitializer(null));
      Assert.IsNull(declaration.SetType(null));
      Assert.AreEqual("r As", declaration.GetText());
    }

    [Test]
    public void ExpressionOfARangeClauseIsReplacedAndRemoved()
    {
      ICaseClauseNode clause = (ICaseClauseNode) Detached("Select Case x\n      Case 1\n    End Select", "CASE_CLAUSE");
      // The literal 5 is taken from a separate parse of "x = 5". The setter returns the node now
      // in the clause, which is the same object ExpressionNode reports.
      IExpressionNode five = clause.SetExpressionNode((IExpressionNode) Parse("x = 5", "LITERAL_EXPRESSION"));
      Assert.AreEqual("5", clause.GetText());
      Assert.AreSame(clause.ExpressionNode, five);
      // Setting null removes the expression, and with it all of the clause's text.
      Assert.IsNull(((ICaseClause) clause).SetExpression(null));
      Assert.AreEqual("", clause.GetText());
    }

    [Test]
    public void IdentifierOfAnUnqualifiedNameIsReplacedAndRemoved()
    {
      IReferenceNameNode name = (IReferenceNameNode) Detached("Dim a As Foo", "REFERENCE_NAME");
      // Replacing Foo's identifier with Bar's, taken from another parse, makes the name "Bar";
      // setting null removes it and leaves an empty name.
      IVBIdentifierNode bar = name.SetNameIdentifier((IVBIdentifierNode) VBParserTest.FindKind(Parse("Dim a As Bar", "REFERENCE_NAME"), "V_B_IDENTIFIER"));
      Assert.AreEqual("Bar", name.GetText());
      Assert.AreSame(name.NameIdentifier, bar);
      Assert.IsNull(name.SetNameIdentifier(null));
      Assert.AreEqual("", name.GetText());
    }

    [Test]
    public void TypeArgumentListOfAnUnqualifiedNameIsRemoved()
    {
      IReferenceNameNode name = (IReferenceNameNode) Detached("Dim a As Foo(Of Integer)", "REFERENCE_NAME");
      // Removing "(Of Integer)" leaves just the identifier "Foo".
      Assert.IsNull(name.SetTypeArgumentList(null));
      Assert.AreEqual("Foo", name.GetText());
    }
  }
}
