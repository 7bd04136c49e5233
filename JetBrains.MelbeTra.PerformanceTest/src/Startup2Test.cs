/*
 * Repeats the timed open from StartupTest with cache persistence turned off.
 */
namespace JetBrains.MelbeTra.PerformanceTests {
  using JetBrains.MelbeTra.TestFramework;

	public class Startup2Test : StartupTest {
    protected override bool CachesEnabled {
      get { return false; }
    }
	}
}
