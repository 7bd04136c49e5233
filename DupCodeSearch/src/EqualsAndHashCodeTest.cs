/*
 * Golden-file tests checking that EqualsUtil and HashCodeUtil agree on the fragments of one test
 * file. Every pair of fragments is compared: equal pairs must have equal hashes and are reported
 * as "duplicated: lines a-b and lines c-d", and unequal pairs must have different hashes. The
 * report is written to a .tmp file and checked against expected output named after the test file.
 */
using System.IO;
using System.Text;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace DupCodeSearch
{
  [TestFixture]
  public class EqualsAndHashCodeTest : CollectingFragmentsTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"dupCodeSearch\EqualsAndHashCode"; }
    }

    [Test]
    public void testFirstTest()
    {
      DoTest("FirstTest.cs");
    }

    [Test]
    public void testIgnoreComments()
    {
      DoTest("IgnoreComments.cs");
    }

    [Test]
    public void testDifferentVarNames()
    {
      DoTest("DifferentVarNames.cs");
    }

    [Test]
    public void testParameters1()
    {
      DoTest("Parameters1.cs");
    }

    [Test]
    public void testParameters2()
    {
      DoTest("Parameters2.cs");
    }

    private string myFileName;

    private void DoTest(string fileName)
    {
      myFileName = fileName;
      DoTestOneFileSolution(fileName);
    }

    protected override void DoTest(TestProject testProject)
    {
      StringBuilder builder = new StringBuilder();
      CodeFragment[] fragments = CollectFragments();
      for (int i = 0; i < fragments.Length; i++)
      {
        CodeFragment fragment1 = fragments[i];
        int hashCode1 = HashCodeUtil.CalcHashCode(fragment1);
        // Starting at i+1 compares each unordered pair once and never a fragment with itself; n
        // fragments give n(n-1)/2 comparisons.
        for (int j = i + 1; j < fragments.Length; j++)
        {
          CodeFragment fragment2 = fragments[j];
          int hashCode2 = HashCodeUtil.CalcHashCode(fragment2);

          if (EqualsUtil.AreEquals(fragment1, fragment2))
          {
            Assert.AreEqual(hashCode1, hashCode2);
            int startLine1 = fragment1.CalcStartLineNumber();
            int endLine1 = fragment1.CalcEndLineNumber();
            int startLine2 = fragment2.CalcStartLineNumber();
            int endLine2 = fragment2.CalcEndLineNumber();
            builder.Append("duplicated: lines " + startLine1 + "-" + endLine1 +
                           " and lines " + startLine2 + "-" + endLine2 + "\r\n");
          }
          else
          {
            // This also fails on any hash collision between unequal fragments in the test data,
            // not only on a disagreement with equality.
            Assert.IsTrue(hashCode1 != hashCode2);
          }
        }
      }
      // The output path is built the same way as in DupCodeSearchTest, with ".tmp" appended for
      // the written text.
      string path = Path.Combine(Path.Combine(PathUtil.TestDataPath, LocalTestDataPath),
                                 Path.GetFileNameWithoutExtension(myFileName));
      StreamWriter writer = new StreamWriter(path + ".tmp");
      writer.Write(builder.ToString());
      writer.Close();
      Check(path, "text mismatch");
    }
  }
}
