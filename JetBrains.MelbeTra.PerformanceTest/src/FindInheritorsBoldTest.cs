/*
 * Searches inheritors of a type through GotoInheritorsAction.DoSearch with a SimpleTaskExecutor,
 * discarding the out flag; FindInheritorsBase does the timing.
 */
using JetBrains.MelbeTra.CodeInsight.MiscActions;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.MelbeTra.PerformanceTests
{
  public class FindInheritorsBoldTest: FindInheritorsBase
  {
    protected override void RunTestForInheritors(ITypeElement t)
    {
      bool _;
      GotoInheritorsAction.DoSearch(t, new SimpleTaskExecutor(), out _);
    }
  }
}
