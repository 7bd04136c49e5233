using JetBrains.MelbeTra.TestFramework;
using NUnit.Framework;

namespace JetBrains.MelbeTra.FindResultsView.Tests
{
  [TestFixture]
  public abstract class FindResultsViewTest_DeclaredElementItemsTypeMemberGrouping : FindResultsViewTestBase
  {
    /// <summary>
    /// Only the data file is supplied; the DoTest the base declares is never written, so the fixture stays abstract.
    /// </summary>
    [Test]
    public void TestDeclaredElementItemsTypeMemberGrouping()
    {
      DoTestFiles(new string[] { GetTestDataFilePath("TestDeclaredElementItemsTypeMemberGrouping.cs")});
    }
  }
}
