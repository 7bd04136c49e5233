/*
 * Tests keyword completion. Each case opens a test data file at its caret and finds the syntax
 * token at the caret offset. It asks KeywordCompletionUtil.Suggest for keywords and writes one
 * "keyword(type)" line per suggestion to a .tmp file. Check then runs on that output.
 */
using System;
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Test
{
  [TestFixture]
  public class KeywordCompletionTest : BaseTestWithEditor
  {
    #region Field & properties

    protected override string LocalTestDataPath
    {
      get { return @"actions\keywordCompletion";}      
    }

    #endregion

    #region Methods

    protected override void DoTest (TestProject testProject)
    {
      CaretPosition caretPosition = GetCaretPosition ();
      TestEditor editor = OpenEditor (testProject, caretPosition);

      IDataContext context = GetDataContext(editor);

      // The project item comes from the editor's data context under the "projectItem" key and is
      // used to get the PSI file for the open document.
      IProjectItem projectItem = (IProjectItem) context.GetData ("projectItem");
      IFile psiFile = PsiManager.GetInstance (projectItem.GetSolution ()).GetPsiFile (projectItem);

      IFileNode fileNode = (IFileNode) psiFile.ToTreeNode ();
      // The lookup uses the raw caret offset, so the suggestions come from whichever token covers
      // that position.
      ITokenNode tokenNode = fileNode.FindTokenAt (caretPosition.Offset);

      KeywordCompletionUtil.KeywordCompletionResult [] tokens = KeywordCompletionUtil.Suggest (tokenNode, 0);

      // The output path is the test data folder plus the test file name without its extension, so
      // "test01.cs" writes "test01.tmp".
      string newFilePath = Path.Combine (Path.Combine (PathUtil.TestDataPath, LocalTestDataPath), System.IO.Path.GetFileNameWithoutExtension (projectItem.Location));
      StreamWriter writer = new System.IO.StreamWriter(newFilePath + ".tmp");

      foreach (KeywordCompletionUtil.KeywordCompletionResult token in tokens)
      {
        // Each suggestion becomes one line with its keyword followed by its type in parentheses,
        // in the order Suggest returned them.
        writer.WriteLine (token.Keyword + "(" + token.Type + ")");
      }
      // Closing the writer flushes the .tmp file before Check runs.
      writer.Close();

      // Unlike the generation tests, Check here gets the full path without the extension.
      Check (newFilePath, "text mismatch");
    }

    #endregion


    #region Tests

    [Test]
    public void test01()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test01.cs"));
    }

    [Test]
    public void test02()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test02.cs"));
    }

    [Test]
    public void test03()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test03.cs"));
    }

    [Test]
    public void test04()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test04.cs"));
    }

    [Test]
    public void test05()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test05.cs"));
    }

    [Test]
    public void test06()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test06.cs"));
    }

    [Test]
    public void test07()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test07.cs"));
    }

    [Test]
    public void test08()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test08.cs"));
    }

    [Test]
    public void test09()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test09.cs"));
    }

    [Test]
    public void test10()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test10.cs"));
    }

    [Test]
    public void test11()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test11.cs"));
    }

    [Test]
    public void test12()
    {
      DoTest(LocalTestDataPath, GetFullTestName("test12.cs"));
    }

    /// <summary>
    /// Statement cases name their data files with a capital letter, so the names are passed as
    /// written instead of being derived from the test name.
    /// </summary>
    [Test]
    public void testStatement01()
    {
      DoTest(LocalTestDataPath, GetFullTestName("Statement01.cs"));
    }

    [Test]
    public void testStatement02()
    {
      DoTest(LocalTestDataPath, GetFullTestName("Statement02.cs"));
    }

    [Test]
    public void testStatement03()
    {
      DoTest(LocalTestDataPath, GetFullTestName("Statement03.cs"));
    }

    [Test]
    public void testStatement04()
    {
      DoTest(LocalTestDataPath, GetFullTestName("Statement04.cs"));
    }

    [Test]
    public void testStatement05()
    {
      DoTest(LocalTestDataPath, GetFullTestName("Statement05.cs"));
    }

    [Test]
    public void testStatement06()
    {
      DoTest(LocalTestDataPath, GetFullTestName("Statement06.cs"));
    }

    [Test]
    public void testStatement07()
    {
      DoTest(LocalTestDataPath, GetFullTestName("Statement07.cs"));
    }

    [Test]
    public void testStatement08()
    {
      DoTest(LocalTestDataPath, GetFullTestName("Statement08.cs"));
    }

    [Test]
    public void testStatement09()
    {
      DoTest(LocalTestDataPath, GetFullTestName("Statement09.cs"));
    }

    [Test]
    public void testStatement10()
    {
      DoTest(LocalTestDataPath, GetFullTestName("Statement10.cs"));
    }

    [Test]
    public void testStatement11()
    {
      DoTest(LocalTestDataPath, GetFullTestName("Statement11.cs"));
    }

    [Test]
    public void testStatement12()
    {
      DoTest(LocalTestDataPath, GetFullTestName("Statement12.cs"));
    }
    #endregion
  }
}
