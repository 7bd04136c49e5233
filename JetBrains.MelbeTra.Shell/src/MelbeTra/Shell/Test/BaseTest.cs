namespace JetBrains.MelbeTra.Shell.Test
{
  /// <summary>
  /// The newer fixtures' name of the one test base, the core's BaseTest, which starts and ends the test shell.
  /// Their Check of three strings takes the output before the failure's description.
  /// </summary>
  public abstract class BaseTest : global::BaseTest
  {
    protected new void Check(string testName, string contents, string failureDescription)
    {
      base.Check(testName, failureDescription, contents);
    }
  }
}
