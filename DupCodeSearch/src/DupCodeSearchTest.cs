/*
 * A golden-file test for the duplicate searcher. It scans one test file with a minimum complexity
 * of 3, then writes each duplicate group as a line of "lines start-end" ranges separated by
 * commas. The text goes to a .tmp file beside the test data, and Check compares it with the
 * expected output. The private DoTest overload stores the file name before DoTestOneFileSolution,
 * so the override can build the output path from it.
 */
using System.IO;
using System.Text;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Impl;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;
using Psi = JetBrains.MelbeTra.Psi;
using NUnit.Framework;

namespace DupCodeSearch
{
  [TestFixture]
  public class DupCodeSearchTest : BaseTestWithSingleProject
  {
    protected override string LocalTestDataPath
    {
      get { return @"dupCodeSearch\Searcher"; }
    }

    [Test]
    public void test2()
    {
      DoTest("Test2.cs");
    }

    private string myFileName;

    private void DoTest(string fileName)
    {
      myFileName = fileName;
      DoTestOneFileSolution(fileName);
    }

    protected override void DoTest(TestProject testProject)
    {
      DupCodeSearcher searcher = new DupCodeSearcher(3);
      MyProjectVisitor visitor = new MyProjectVisitor(testProject.Solution, searcher);
      Solution.Accept(visitor);
      // Results are fetched only after the visitor has scanned every file, since FetchResults
      // works on what ScanFile accumulated; a null indicator is passed because nothing shows
      // progress here.
      CodeFragment[][] fragments = searcher.FetchResults(NullProgressIndicator.INSTANCE);
      StringBuilder builder = new StringBuilder();
      for (int i = 0; i < fragments.Length; i++)
      {
        CodeFragment[] group = fragments[i];
        for (int j = 0; j < group.Length; j++)
        {
          CodeFragment fragment = group[j];
          int startLine = fragment.CalcStartLineNumber();
          int endLine = fragment.CalcEndLineNumber();
          if (j > 0)
          {
            builder.Append(", ");
          }
          builder.Append("lines ");
          builder.Append(startLine);
          builder.Append("-");
          builder.Append(endLine);
        }
        builder.Append("\r\n");
      }
      // The path is the test data folder, then dupCodeSearch\Searcher, then the file name without
      // extension; ".tmp" is appended for the written output, while Check receives the path
      // without it.
      string path = Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath),
                                 Path.GetFileNameWithoutExtension(myFileName));
      StreamWriter writer = new StreamWriter(path + ".tmp");
      writer.Write(builder.ToString());
      writer.Close();
      Check(path, "text mismatch");
    }

    private class MyProjectVisitor : RecursiveProjectVisitor
    {
      private ISolution mySolution;
      private DupCodeSearcher mySearcher;

      public MyProjectVisitor(ISolution solution, DupCodeSearcher searcher)
      {
        this.mySolution = solution;
        this.mySearcher = searcher;
      }

      public override void VisitProjectItem(IProjectItem projectItem)
      {
        base.VisitProjectItem(projectItem);
        Psi.IFile file = Psi.PsiManager.GetInstance(mySolution).GetPsiFile(projectItem);
        if (file != null)
        {
          mySearcher.ScanFile(file);
        }
      }
    }
  }
}
