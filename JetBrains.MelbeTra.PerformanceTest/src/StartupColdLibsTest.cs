/*
 * Times solution creation itself: the clock starts in BeforeCreateSolution and stops in
 * AfterCreateSolution. Run adds no further timed work.
 */
namespace JetBrains.MelbeTra.PerformanceTests
{
  using System;

  using JetBrains.MelbeTra.TestFramework;

  public class StartupColdLibsTest : BaseReStartupTest
  {
    protected override void BeforeCreateSolution()
    {
      Ticks = Environment.TickCount;
    }

    protected override void AfterCreateSolution()
    {
      Ticks = Environment.TickCount - Ticks;
    }

    protected override void Run()
    {
    }
  }
}
