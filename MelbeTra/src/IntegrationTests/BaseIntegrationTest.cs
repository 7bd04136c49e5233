using System.IO;

namespace MelbeTra.IntegrationTests
{
  /// <summary>
  /// Base of the integration test fixtures that RunIntegrationTestsAction runs inside the host:
  /// each is made with the root of the test data, and finds its files in its own folder of it.
  /// </summary>
  public abstract class BaseIntegrationTest
  {
    private readonly string myTestDataPath;

    protected BaseIntegrationTest(string testDataPath)
    {
      myTestDataPath = testDataPath;
    }

    /// <summary>
    /// The fixture's folder under the test data root.
    /// </summary>
    protected abstract string LocalTestDataPath { get; }

    protected string TestDataPath
    {
      get { return Path.Combine(myTestDataPath, LocalTestDataPath); }
    }

    /// <summary>
    /// A file of the fixture's data, given relative to its folder (backslashes allowed).
    /// </summary>
    protected string GetFullTestPath(string relativePath)
    {
      return Path.Combine(TestDataPath, relativePath.Replace('\\', Path.DirectorySeparatorChar));
    }
  }
}
