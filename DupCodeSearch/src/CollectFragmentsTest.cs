/*
 * An NUnit test that collects every statement run from the blocks of one file and expects exactly
 * 12.
 */
using JetBrains.MelbeTra.ProjectModel.Test;
using NUnit.Framework;

namespace DupCodeSearch
{
  [TestFixture]
  public class CollectFragmentsTest : CollectingFragmentsTestBase
  {
    protected override string LocalTestDataPath
    {
      get { return @"dupCodeSearch\Collect"; }
    }

    [Test]
    public void test()
    {
      DoTestOneFileSolution("CollectFragments.cs");
      Assertion.AssertEquals(12, myFragments.Length);
    }

    private CodeFragment[] myFragments;

    protected override void DoTest(TestProject testProject)
    {
      // Keeps the fragments in a field so the test method can check their count after
      // DoTestOneFileSolution returns.
      myFragments = CollectFragments();
    }
  }
}
