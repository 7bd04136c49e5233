using JetBrains.MelbeTra.Shell.Test;

namespace JetBrains.dotTrace.Utils.TestUtils
{
  /// <summary>
  /// The shell of the profiler's tests: the engine's test shell (the current shell from its making on). The command
  /// line is the tests' and has no use in it.
  /// </summary>
  public class ProfilerTestShell : TestShell
  {
    public ProfilerTestShell(string[] args)
    {
    }
  }
}
