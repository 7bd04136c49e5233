using System.IO;
using JetBrains.MelbeTra.ProjectModel.Test;
using NUnit.Framework;

namespace DupCodeSearch.Tests
{
  /// <summary>
  /// The rule the search rests on: runs of statements are equal (and hash alike) when they differ
  /// only in the names of their locals and in comments, and locals are paired by declaration order.
  /// </summary>
  [TestFixture]
  public class EqualityRuleTest : CollectingFragmentsTestBase
  {
    private CodeFragment[] myBlocks;

    protected override string LocalTestDataPath
    {
      get { return Path.Combine(TestContext.CurrentContext.TestDirectory, "Data"); }
    }

    [Test]
    public void RenamedLocalsAndCommentsMatchSwappedLocalsDoNot()
    {
      DoTestOneFileSolution(Path.Combine(LocalTestDataPath, "Locals.cs"));

      Assert.AreEqual(3, myBlocks.Length);
      Assert.IsTrue(EqualsUtil.AreEquals(myBlocks[0], myBlocks[1]));
      Assert.AreEqual(HashCodeUtil.CalcHashCode(myBlocks[0]), HashCodeUtil.CalcHashCode(myBlocks[1]));
      Assert.IsFalse(EqualsUtil.AreEquals(myBlocks[0], myBlocks[2]));
      Assert.AreNotEqual(HashCodeUtil.CalcHashCode(myBlocks[0]), HashCodeUtil.CalcHashCode(myBlocks[2]));
    }

    /// <summary>Keeps the fragment that covers each method's whole body (its five statements).</summary>
    protected override void DoTest(TestProject project)
    {
      System.Collections.ArrayList blocks = new System.Collections.ArrayList();
      foreach (CodeFragment fragment in CollectFragments())
      {
        if (fragment.StatementCount == 5)
          blocks.Add(fragment);
      }
      myBlocks = (CodeFragment[]) blocks.ToArray(typeof (CodeFragment));
    }
  }
}
