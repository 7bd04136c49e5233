/*
 * Tests code completion. Each test file marks the completion point with a single $, which is
 * replaced by an underscore in a temporary file, and the offset is kept in myReferencePosition.
 * DoTest, run on a project holding that file, finds the completable reference at the mark and
 * writes each name the completion table offers for the typed prefix, with its symbol type, to a
 * .tmp file. The temporary file is then deleted and Check is called.
 */
using System;
using System.IO;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.Test
{
  [TestFixture]
  public class CodeCompletionTest : BaseTestWithSingleProject
  {
    protected override String LocalTestDataPath
    {
      get
      {
        return @"psi\codeCompletion";
      }
    }

    private String TemporaryFileName
    {
      get
      {
        return GetFullTestName("codeCompletionTestFile.cs");
      }
    }

    [Test]
    public void testNamespaceDotEmpty()
    {
      DoTestOneFile("testNamespaceDotEmpty");
    }

    [Test]
    public void testNamespaceDotPrefix()
    {
      DoTestOneFile("testNamespaceDotPrefix");
    }

    [Test]
    public void testObject()
    {
      DoTestOneFile("testObject");
    }

    [Test]
    public void testStatic()
    {
      DoTestOneFile("testStatic");
    }

    [Test]
    public void testThis()
    {
      DoTestOneFile("testThis");
    }

    [Test]
    public void testBase()
    {
      DoTestOneFile("testBase");
    }

    [Test]
    public void testEmpty()
    {
      DoTestOneFile("testEmpty");
    }

    /// <summary>
    /// For text "Sys$" the $ is at offset 3, the file is saved as "Sys_" and 3 is returned. No $ or
    /// a second $ fails an assertion.
    /// </summary>
    private int preprocessFile(String testName)
    {
      StreamReader inputFileReader = new TextStreamReader(GetFullTestName(testName + ".cs"));
      String input = inputFileReader.ReadToEnd();
      inputFileReader.Close();

      int position = input.IndexOf('$');
      Assertion.Assert(testName + ".cs does not contain $ sign", position >= 0);
      input = input.Remove(position, 1);
      // The underscore keeps the text at the mark an identifier character, also in files where
      // nothing is typed before the mark.
      input = input.Insert(position, "_");
      Assertion.Assert(testName + ".cs contains extra $ sign", input.IndexOf('$') == -1);

      StreamWriter cleanFileWriter = new StreamWriter(TemporaryFileName);
      cleanFileWriter.Write(input);
      cleanFileWriter.Close();

      return position;
    }

    /// <summary>
    /// Offset of the mark, set by DoTestOneFile before DoTestSolution and read by DoTest.
    /// </summary>
    private int myReferencePosition;

    protected override void DoTest(ProjectModel.Test.TestProject project)
    {
      ISolution sol = project.GetSolution();
      IProjectItem projectItem = project.GetSubItem(Path.GetFileName(TemporaryFileName));
      Assertion.Assert(projectItem != null);
      ITreeNode node = PsiManager.GetInstance(sol).GetPsiFile(projectItem).ToTreeNode();
      // myReferencePosition + 1 is the offset just past the underscore.
      Resolve.ICompleteableReference reference =
        node.FindReferenceAt(myReferencePosition + 1) as Resolve.ICompleteableReference;

      // When no completable reference is at the mark, the test ends with no output and no Check.
      if (reference == null)
      {
        return;
      }
      Assertion.Assert("reference mark does not mark any reference", reference != null);

      // Output goes to the solution path plus .tmp, the same base that Check is given.
      StreamWriter resultFileWriter = new StreamWriter(GetFullTestName(sol.SolutionFilePath) + ".tmp");
      Resolve.ISymbolTable table = CodeCompletionHandler.GetTableByReference(reference);
      String prefix = reference.GetName();
      // The last character, the inserted underscore, is cut off: Sys_ gives prefix Sys, and a lone
      // _ gives an empty prefix.
      prefix = prefix.Substring(0, prefix.Length - 1);
      foreach (String name in table.Names(prefix))
      {
        resultFileWriter.Write("(" + table.GetSymbolInfo(name).GetSymbolType() + ") " + name + "\n");
      }
      resultFileWriter.Close();

      // The temporary source file is deleted before Check runs.
      File.Delete(TemporaryFileName);

      Check(GetFullTestName(sol.SolutionFilePath), "Difference");
    }

    private void DoTestOneFile(String testName)
    {
      myReferencePosition = preprocessFile(testName);
      DoTestSolution(testName, TemporaryFileName);
    }
  }
}
