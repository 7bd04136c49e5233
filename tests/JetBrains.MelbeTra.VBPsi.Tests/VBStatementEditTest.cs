using JetBrains.MelbeTra.Psi.Impl.Tree;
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
    [OneTimeSetUp]
    public void SetUp()
    {
      TheShell.InitUnitTestModel();
      TheShell.Instance.Startup();
    }

    [OneTimeTearDown]
    public void TearDown()
    {
      TheShell.Release();
    }

    /// <summary>The first node of the kind in a method body that holds the statement.</summary>
    private static TreeElement Parse(string statement, string kind)
    {
      return VBParserTest.FindKind(VBParserTest.ParseFile("Module M\n  Sub F()\n    " + statement + "\n  End Sub\nEnd Module\n"), kind);
    }

    [Test]
    public void GotoExpressionOfAStatementEndingAtErrorStaysAbsent()
    {
      TreeElement statement = Parse("On Error", "ON_ERROR_STATEMENT");
      Assert.IsNull(((IOnErrorStatement) statement).SetGotoExpression(null));
      Assert.IsNull(((IOnErrorStatementNode) statement).SetGotoExpressionNode(null));
      Assert.AreEqual("On Error", statement.GetText());
    }

    [Test]
    public void ObjectCreationTypeAndInitializerOfAUsingVariableEndingAtAsStayAbsent()
    {
      IUsingVariableDeclarationNode declaration = (IUsingVariableDeclarationNode) Parse("Using r As", "USING_VARIABLE_DECLARATION");
      Assert.IsNull(declaration.SetExpression(null));
      Assert.IsNull(declaration.SetInitializer(null));
      Assert.IsNull(declaration.SetType(null));
      Assert.AreEqual("r As", declaration.GetText());
    }
  }
}
