using System.IO;
using NUnit.Framework;

namespace JetBrains.dotTrace.Utils.TestUtils
{
  /// <summary>
  /// A test that writes its output to TempFileName and compares it with its gold file, "TestName.gold" in the
  /// fixture's folder (RelativeTestPath below the data folder).
  /// </summary>
  public abstract class BaseTestWithGold : BaseTest
  {
    protected abstract string RelativeTestPath { get; }

    private string GoldFileName
    {
      get { return Path.Combine(Path.Combine(BaseTestPath, RelativeTestPath), TestContext.CurrentContext.Test.Name + ".gold"); }
    }

    protected string TempFileName
    {
      get { return Path.ChangeExtension(GoldFileName, ".tmp"); }
    }

    /// <summary>
    /// The output must equal the gold; then it is deleted.
    /// </summary>
    protected void CheckResult()
    {
      Assert.AreEqual(File.ReadAllText(GoldFileName), File.ReadAllText(TempFileName), TestContext.CurrentContext.Test.Name);
      File.Delete(TempFileName);
    }
  }
}
