/*
 * Tests the in-memory project model. A new solution gets a project with two C# files, and the test
 * checks that both items are created, that the project lists them in the order they were added,
 * and that the solution's PsiManager returns a PSI file for each.
 */
using System.Collections;
using System.IO;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;
using File=System.IO.File;

namespace JetBrains.MelbeTra.ProjectModel.Test
{
  [TestFixture]
  public class TestProjectTest : BaseTest 
  {
    protected override string LocalTestDataPath
    {
      get { return @"project";}
    }

    [Test]
    public void test1()
    {
      ISolution sol = Shell.Shell.Instance.ProjectManager.CreateSolution(LocalTestDataPath);
      IProject prj = Shell.Shell.Instance.ProjectManager.GetCurrentSolution().CreateProject("TestProject");
      IProjectItem item1 = prj.CreateProjectFile(GetFullTestName("test1/test1.cs"));
      IProjectItem item2 = prj.CreateProjectFile(GetFullTestName("test1/test2.cs"));

      Assertion.Assert(item1 != null && item2 != null);

      ArrayList a = new ArrayList();
      foreach (IProjectItem prjItem in prj.GetSubItems())
      {
        a.Add(prjItem);
      }
      // Indexes 0 and 1 rely on GetSubItems keeping the order of the CreateProjectFile calls.
      IProjectItem[] items = (IProjectItem[]) a.ToArray(typeof (IProjectItem));
      Assertion.Assert(items[0] == item1);
      Assertion.Assert(items[1] == item2);

      Psi.PsiManager man = Psi.PsiManager.GetInstance(sol);
      Psi.IFile file1 = man.GetPsiFile(item1);
      Psi.IFile file2 = man.GetPsiFile(item2);
      Assertion.Assert(file1 != null && file2 != null);
    }
  }

  internal class QQQ
  {
  }
}
