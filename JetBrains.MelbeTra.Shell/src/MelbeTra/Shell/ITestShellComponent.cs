using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.Shell
{
  public interface ITestShellComponent : IShellComponent
  {
    /// <summary>
    /// A separate teardown lets test components reset state between tests.
    /// </summary>
    void TearDown();
  }
}
