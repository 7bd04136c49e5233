using JetBrains.MelbeTra.TestFramework;
using NUnit.Framework;

namespace JetBrains.MelbeTra.FindResultsView.Tests
{
  [TestFixture]
  public class FindResultsViewTest_DeclaredElementItemsTypeMemberGrouping : FindResultsViewTestBase
  {
    /// <summary>
    /// This fixture relies on the base class DoTest and only supplies the data file.
    /// </summary>
    [Test]
    public void TestDeclaredElementItemsTypeMemberGrouping()
    {
      DoTestFiles(new string[] { GetTestDataFilePath("TestDeclaredElementItemsTypeMemberGrouping.cs")});
    }
  }
}
