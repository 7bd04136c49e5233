/*
 * Times one solution open after closing it, calling the CleanSystemLibs hook and forcing garbage
 * collection. Whether caches are persisted first comes from CachesEnabled, which subclasses can
 * override.
 */
namespace JetBrains.MelbeTra.PerformanceTests {
  using System;

  using JetBrains.MelbeTra.TestFramework;

	public class StartupTest : ReStartupTest {
    protected virtual bool CachesEnabled {
      get { return true; }
    }

		protected override void DoTestSolutionLevelActivity() {
      PersistCaches(CachesEnabled);
      CloseSolution();
      CleanSystemLibs();
      GC.Collect();
      GC.WaitForPendingFinalizers();
      Ticks = Environment.TickCount;
      OpenSolution();
      Ticks = Environment.TickCount - Ticks;
		}
	}
}
