namespace JetBrains.MelbeTra.PerformanceTests {
	using System;

	public class ShutdownTest : ReStartupTest {
		protected override void DoTestSolutionLevelActivity() {
			PersistCaches(true);
			CloseSolution();
			OpenSolution();
			// Only the close that comes after this wait is timed.
			WaitCachesFlushed(); // to prevent 'disk writing' load added to shuttingdown time
			Ticks = Environment.TickCount;
			CloseSolution();
			Ticks = Environment.TickCount - Ticks;
		}
	}
}
