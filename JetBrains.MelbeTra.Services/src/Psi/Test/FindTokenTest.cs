/*
 * Checks that FindTokenAt covers a parsed file without gaps. Starting at offset 0 and jumping to
 * each token's end offset, the joined token texts must equal the file as read from disk.
 */
using System.IO;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel.Test;

using NUnit.Framework;
using System.Text;

namespace JetBrains.MelbeTra.Psi.Test
{
  [TestFixture]
  public class FindTokenTest : BaseTest
  {
    protected override string LocalTestDataPath
    {
      get { return "psi\\findToken"; }
    }

    public void DoTest(string testFile)
    {
      string programText;
      using (StreamReader sr = new StreamReader(GetFullTestName(testFile)))
        programText = sr.ReadToEnd();

      IFileNode fileNode = Parsing.ParserService.ParseFile(GetFullTestName(testFile));
      StringBuilder sb = new StringBuilder();

      ITokenNode token = null;
      for (token = fileNode.FindTokenAt(0); token != null; token = fileNode.FindTokenAt(token.GetRange().EndOffset))
      {
        // Looking up a token's own start offset must return that same token.
        Assertion.Assert(token == fileNode.FindTokenAt(token.GetStartOffset()));
        sb.Append(token.GetText());
      }

      Assertion.Assert(programText == sb.ToString());
    }

    [Test] public void test1()
    {
      DoTest("test1.cs");
    }
  }
}
