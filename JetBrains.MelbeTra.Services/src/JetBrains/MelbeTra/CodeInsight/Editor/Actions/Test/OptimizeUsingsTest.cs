/*
 * Runs OptimizeUsings on a file opened in an editor and compares the resulting tree text with the
 * expected file. Before opening, framework assemblies are referenced from the runtime directory.
 * The private DoTest and DoTestShorten wrappers set myShortenReferences and then start the base
 * run. The DoTest override reads that flag when calling OptimizeUsings.Optimize, so the flag must
 * be set before the base DoTest is entered.
 */
using System.IO;
using System.Runtime.InteropServices;
using NUnit.Framework;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Psi;


namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Test
{
  [TestFixture]
  public class OptimizeUsingsTest: BaseTestWithEditor
  {
    /// <summary>
    /// True only for the testShorten cases. It is passed as the last argument of
    /// OptimizeUsings.Optimize.
    /// </summary>
    private bool myShortenReferences;

    protected override string LocalTestDataPath
    {
      get
      {
        return @"actions\optimizeUsings";
      }
    }

    [Test]
    public void test01()
    {
      DoTest("test01.cs");
    }

    [Test]
    public void test02()
    {
      DoTest("test02.cs");
    }

    [Test]
    public void test03()
    {
      DoTest("test03.cs");
    }

    [Test]
    public void testShorten01()
    {
      DoTestShorten("testShorten01.cs");
    }

    [Test]
    public void testShorten02()
    {
      DoTestShorten("testShorten02.cs");
    }

    /// <summary>
    /// Joins each assembly file name with the directory of the running common language runtime and
    /// adds the result as a reference to the test project.
    /// </summary>
    private static void AddAssemblyReference(TestProject testProject, params string[] assembly)
    {
      string runtimeDirectory = RuntimeEnvironment.GetRuntimeDirectory();

      foreach(string assemblyName in assembly)
      {
        string aa = Path.Combine(runtimeDirectory, assemblyName);
        testProject.AddAssemblyReference(aa);
      }
    }

    protected override void DoTest(TestProject testProject)
    {
      // The references are added before the editor opens, so the types from these assemblies are
      // available while the usings are optimized.
      AddAssemblyReference(testProject, @"System.dll", "System.Windows.Forms.dll", @"System.Web.dll", @"System.Drawing.dll");
      CaretPosition position = GetCaretPosition();
      TestEditor editor = OpenEditor(testProject, position);
      IDataContext context = GetDataContext(editor);
      IProjectItem item = (IProjectItem)context.GetData("projectItem");
      string fileName = Path.GetFileName(item.Location);
      IFile file = PsiManager.GetInstance(item.GetSolution()).GetPsiFile(item);

      OptimizeUsings.Optimize(file, true, myShortenReferences);
      // The compared text is taken from the in-memory tree after optimization. Nothing is written
      // to a .tmp file first.
      Check(fileName, "text mismatch", file.ToTreeNode().GetText());
    }

    private void DoTest(string testDataFile)
    {
      // Both wrappers set the flag on every call, so one test's value never carries over to the
      // next.
      myShortenReferences = false;
      DoTest(LocalTestDataPath, GetFullTestName(testDataFile));
    }

    private void DoTestShorten(string testDataFile)
    {
      myShortenReferences = true;
      DoTest(LocalTestDataPath, GetFullTestName(testDataFile));
    }
  }
}
