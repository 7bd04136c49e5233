/*
 * NUnit tests for the integer-array diff. Each case sends two small arrays through DoTest, which
 * wraps them in a comparer, runs LCS over their lengths, decodes the resulting path into a
 * FragmentBuilder and writes one fragment per line. The text is passed to the base class's Check
 * under the test's name, with Vcs\Diff as the relative test data path.
 */
using System.Text;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Test;
using JetBrains.MelbeTra.Vcs.Diff.Impl;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Vcs.Diff.Test
{
  using BaseTest = JetBrains.MelbeTra.Shell.Test.BaseTest;

  [TestFixture]
  public class DiffTest : BaseTest
  {
    protected override string RelativeTestDataPath
    {
      get { return @"Vcs\Diff"; }
    }

    [Test]
    public void test01()
    {
      // Identical inputs, so no item differs.
      DoTest(new int[] { 1, 2, 3 }, new int[] { 1, 2, 3 }, "test01");
    }

    [Test]
    public void test02()
    {
      int[] ar1 = new int[] { 1, 2 };
      int[] ar2 = new int[] { 1, 3 };
      DoTest(ar1, ar2, "test02");
    }

    [Test]
    public void test03()
    {
      int[] ar1 = new int[] { 1, 3 };
      int[] ar2 = new int[] { 2, 3 };
      DoTest(ar1, ar2, "test03");
    }

    [Test]
    public void test04()
    {
      int[] ar1 = new int[] { 1, 2 };
      int[] ar2 = new int[] { 1, 2, 3 };
      DoTest(ar1, ar2, "test04");
    }

    [Test]
    public void test05()
    {
      int[] ar1 = new int[] { 1, 2, 3 };
      int[] ar2 = new int[] { 2, 3 };
      DoTest(ar1, ar2, "test05");
    }

    [Test]
    public void test06()
    {
      // Only the middle value is shared, so both ends differ on each side.
      DoTest(new int[] { 1, 2, 3 }, new int[] { 4, 2, 5 }, "test06");
    }

    [Test]
    public void test07()
    {
      int[] ar1 = new int[] { 1, 2 };
      int[] ar2 = new int[] { 3, 4 };
      DoTest(ar1, ar2, "test07");
    }

    [Test]
    public void test08()
    {
      DoTest(new int[] { 1, 2, 3 }, new int[] { 4, 5, 6 }, "test08");
    }
    
    [Test]
    public void test09()
    {
      // The same four values in a new order, so the longest common subsequence has length two,
      // such as 1, 4.
      DoTest(new int[] { 1, 2, 3, 4 }, new int[] { 1, 4, 3, 2 }, "test09");
    }

    [Test]
    public void test10()
    {
      int[] ar1 = new int[] { 1, 3 };
      // The first array is missing the middle value of the second, which is an insertion between
      // two matches.
      DoTest(ar1, new int[] { 1, 2, 3 }, "test10");
    }

    /// <summary>
    /// Holds both arrays so that LCS can compare items by index alone, through a DiffComparer bound
    /// to Compare.
    /// </summary>
    private class TestDiffContext
    {
      private int[] myAr1;
      private int[] myAr2;

      public TestDiffContext(int[] ar1, int[] ar2)
      {
        myAr1 = ar1;
        myAr2 = ar2;
      }

      /// <summary>
      /// x indexes the first array and y the second, so x must stay below ar1.Length and y below
      /// ar2.Length. For test02, Compare(0, 0) is true and Compare(1, 1) is false.
      /// </summary>
      public bool Compare(int x, int y)
      {
        return myAr1[x] == myAr2[y];
      }
    }

    private void DoTest(int[] ar1, int[] ar2, string testName)
    {
      TestDiffContext ctx = new TestDiffContext(ar1, ar2);
      // The builder and the LCS get the same two lengths, and the comparer reaches the arrays only
      // through indices.
      FragmentBuilder builder = new FragmentBuilder(ar1.Length, ar2.Length);
      LCS lcs = new LCS(ar1.Length, ar2.Length, new DiffComparer(ctx.Compare));
      lcs.Run();
      lcs.Paths.DecodePath(builder);
      StringBuilder sb = new StringBuilder();
      foreach (Impl.DiffFragment fragment in builder.Fragments)
      {
        // The checked text has one CRLF-terminated line per fragment.
        sb.Append(fragment.ToString() + "\r\n");
      }
      Check(testName, sb.ToString(), "text mismatch");
    }
  }
}
