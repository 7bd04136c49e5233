/*
 * NUnit tests for the line-and-word document diff. DoTest loads a case's .old and .new files from
 * the Vcs\DocumentDiff test data and builds a document from each. It runs DocumentDiff with the
 * requested ignore options and prints every line fragment followed by its word fragments. The
 * printed text is passed to Check under the test name.
 */
using System.IO;
using System.Text;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Test;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Vcs.Diff.Test
{
  using BaseTest = JetBrains.MelbeTra.Shell.Test.BaseTest;

  [TestFixture]
  public class DocumentDiffTest : BaseTest
  {
    override protected string RelativeTestDataPath
    {
      get { return @"Vcs\DocumentDiff"; }
    }

    [Test]
    public void test01()
    {
      DoTest("test01", false, false);
    }

    [Test]
    public void test02()
    {
      DoTest("test02", false, false);
    }

    [Test]
    public void test03()
    {
      DoTest("test03", false, false);
    }

    [Test]
    public void test04()
    {
      // Cases 04 and 05 turn on ignoreSpace. No case here turns on ignoreBlankLines.
      DoTest("test04", true, false);
    }

    [Test]
    public void test05()
    {
      DoTest("test05", true, false);
    }

    private void DoTest(string testName, bool ignoreSpace, bool ignoreBlankLines)
    {
      string text = new StreamReader(GetTestDataFilePath(testName + ".old")).ReadToEnd();
      IDocument doc1 = DocumentFactory.Instance.CreateDocumentFromText(text);
      text = new StreamReader(GetTestDataFilePath(testName + ".new")).ReadToEnd();
      IDocument doc2 = DocumentFactory.Instance.CreateDocumentFromText(text);

      // The two flags go into IgnoreType in parameter order, space first, then blank lines.
      DocumentDiff dd = new DocumentDiff(doc1, doc2, new IgnoreType(ignoreSpace, ignoreBlankLines));
      LineDiffFragment[] lineFragments = dd.Run();
      StringBuilder sb = new StringBuilder();
      foreach (LineDiffFragment lineFragment in lineFragments)
      {
        sb.Append(lineFragment.ToString() + "\r\n");
        foreach (WordDiffFragment word in lineFragment.WordFragments)
        {
          // Word fragments get a two-space indent so they read as children of the line fragment
          // printed just above them.
          sb.Append("  " + word.ToString() + "\r\n");
        }
      }
      Check(testName, sb.ToString(), "text mismatch");
    }
  }
}
