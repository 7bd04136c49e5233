/*
 * Times reopening a solution after caches were persisted and flushed by an untimed reopen; after
 * closing and a forced garbage collection, only the second OpenSolution is measured into Ticks.
 */
namespace JetBrains.MelbeTra.PerformanceTests {
	using System;

	using JetBrains.MelbeTra.TestFramework;

	public class ReStartupTest : BaseReStartupTest {
		protected void CleanSystemLibs() {
		}

		protected override void Run() {
			DoTestSolutionLevelActivity();
		}

		protected virtual void DoTestSolutionLevelActivity() {
			CloseSolution();
			PersistCaches(true);
			OpenSolution();
			WaitCachesFlushed();
			CloseSolution();
			GC.Collect();
			GC.WaitForPendingFinalizers();
			Ticks = Environment.TickCount;
			OpenSolution();
			Ticks = Environment.TickCount - Ticks;
		}
	}
}
