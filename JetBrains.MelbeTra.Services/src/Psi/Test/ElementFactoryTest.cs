/*
 * Builds PSI nodes from pattern strings with the solution's element factory and writes each node's
 * text and tree dump to a .tmp file for Check. For the expression and statement tests, the text is
 * also reparsed and the two trees are compared. The constructor creates one TestSolution and takes
 * its ElementFactory, which all tests then share.
 */
using JetBrains.MelbeTra.Util.Test;
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Test
{
  [TestFixture]
  public class ElementFactoryTest : BaseTest
  {
    protected override string LocalTestDataPath
    {
      get { return "psi\\elementFactory"; }
    }

    private TestSolution myTestSolution = null;
    private IElementFactory myFactory = null;

    public ElementFactoryTest()
    {
      myTestSolution = new TestSolution("ElementFactoryTest");
      myFactory = PsiManager.GetInstance(myTestSolution).ElementFactory;
    }

    private void CheckNode(string fileName, ITreeNode node)
    {
      // Fails when the node's element has no manager.
      Logger.Assert(node.ToElement().GetManager() != null);

      // The file holds the text, a separator line, then the DebugUtil tree dump.
      StreamWriter tmpFile = new StreamWriter(GetFullTestName(fileName + ".tmp"));
      tmpFile.WriteLine(node.GetText());
      tmpFile.WriteLine("----------");
      tmpFile.Write(DebugUtil.PsiToString(node));
      tmpFile.Close();

      Check(fileName, "text mismatch");
    }

    /// <summary>
    /// Recursively requires equal text and the exact same runtime type at each node, except that
    /// two IBlock nodes may have different types. Children are walked in pairs.
    /// </summary>
    private void CompareTrees(ITreeNode tree1, ITreeNode tree2)
    {
      if (tree1.GetText() != tree2.GetText())
      {
        throw new TestFailureException("Tree text mismatch");
      }

      if (!object.ReferenceEquals(tree1.GetType(), tree2.GetType()))
      {
        if (!(tree1 is IBlock) || !(tree2 is IBlock))
        {
          throw new TestFailureException("Tree element types mismatch");
        }
      }

      ITreeNode curNode1, curNode2;
      for (curNode1 = tree1.FirstChild, curNode2 = tree2.FirstChild;
        curNode1 != null || curNode2 != null;
        curNode1 = curNode1.NextSibling, curNode2 = curNode2.NextSibling)
      {
        CompareTrees(curNode1, curNode2);
      }
    }

    [Test] public void testExpression01()
    {
      IExpression expr1 = myFactory.CreateExpression("1+2");
      // $0, $1 and $2 take the following arguments in order, here a string and expr1 twice;
      // nesting continues up to expr5.
      IExpression expr2 = myFactory.CreateExpression("$0 + (a+b) * $1 - $2", "(d+c)", expr1, expr1);
      IExpression expr3 = myFactory.CreateExpression("$0 == 5", expr2);
      IExpression expr4 = myFactory.CreateExpression("x = $0", expr3);
      IExpression expr5 = myFactory.CreateExpression("y = $0", expr4);

      ITreeNode node = expr5.ToTreeNode();
      CheckNode("testExpression01", node);
      // Round trip: the tree built by substitution must match the tree parsed from its own text.
      CompareTrees(node, myFactory.CreateExpression(node.GetText()).ToTreeNode());
    }

    [Test] public void testExpression02()
    {
      IExpression expr1 = myFactory.CreateExpression("1+2");
      IExpression expr2 = myFactory.CreateExpression("foo($0)", expr1);

      ITreeNode node = expr2.ToTreeNode();
      CheckNode("testExpression02", node);
      CompareTrees(node, myFactory.CreateExpression(node.GetText()).ToTreeNode());
    }

    [Test] public void testFile01()
    {
      IFile file = myFactory.CreateFile("namespace $0 {}", "N");

      CheckNode("testFile01", file.ToTreeNode());
    }

    [Test] public void testStatement01()
    {
      IExpression expr1 = myFactory.CreateExpression("true");
      IStatement stmt1 = myFactory.CreateStatement("x=3;");
      IStatement stmt2 = myFactory.CreateStatement("x=4;");
      IStatement stmt3 = myFactory.CreateStatement("x=5;");
      // The statements fill $1 and $2 inside the braces and $3 after else.
      IStatement stmt4 = myFactory.CreateStatement("if($0){$1$2} else $3", expr1, stmt1, stmt2, stmt3);

      ITreeNode node = stmt4.ToTreeNode();
      CheckNode("testStatement01", node);
      CompareTrees(node, myFactory.CreateStatement(node.GetText()).ToTreeNode());
    }

    [Test] public void testUsingDirective01()
    {
      // Parts A, B and C fill the three placeholders.
      IUsingDirective directive = myFactory.CreateUsingDirective("$0.$1.$2", "A", "B", "C");

      CheckNode("testUsingDirective01", directive.ToTreeNode());
    }

    [Test] public void testEmptyBlock()
    {
      IBlock block = myFactory.CreateEmptyBlock();

      CheckNode("testEmptyBlock", block.ToTreeNode());
    }
  }
}
