/*
 * Dumps the PSI tree of one C# construction sample through the generated getter test utility and
 * compares the text with expected output. DoTestOneFile stores the file name in myTestName before
 * DoTestSolution runs. DoTest needs it there, because it looks the project item up by that name
 * and also passes it to Check.
 */
using System.IO;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using NUnit.Framework;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.Test {
  [TestFixture]
  public class PsiConstructionsTest : BaseTestWithSingleProject {

    string myTestName;

    protected override string LocalTestDataPath {
      get { return @"psi\constructions\csharp"; }
    }

    protected override void DoTest(TestProject project) {
      IProjectItem projectItem = project.GetSubItem(myTestName);
      IFileNode file = (IFileNode) PsiManager.GetInstance(project.GetSolution()).GetPsiFile(projectItem).ToTreeNode();

      using(StringWriter writer = new StringWriter()) {
        // The utility writes through a static Writer, so it is pointed at this StringWriter before
        // the dump starts. The collected text is checked while the writer is still open.
        PsiGetterTestUtil.Writer = writer;
        PsiGeneratedGetterTestUtil.TestFileNode(0, file, "");
        Check(myTestName, "Dump mismatch", writer.ToString());
      }
    }

    private void DoTestOneFile(string testName) {
      myTestName = testName;

      DoTestSolution("", GetFullTestName(myTestName));
    }

    [Test] public void testNamespace() { DoTestOneFile("Namespace.cs"); }
    [Test] public void testForeach() { DoTestOneFile("Foreach.cs"); }
    [Test] public void testEvent() { DoTestOneFile("Event.cs"); }
    [Test] public void testGoto() { DoTestOneFile("Goto.cs"); }
    [Test] public void testCatch() { DoTestOneFile("Catch.cs"); }
    [Test] public void testFixedStatement() { DoTestOneFile("FixedStatement.cs"); }
    [Test] public void testOperator() { DoTestOneFile("Operator.cs"); }
  }
}
