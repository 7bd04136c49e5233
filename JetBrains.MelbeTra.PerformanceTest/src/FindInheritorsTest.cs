/*
 * Searches inheritors straight through the finder over the type's accessibility domain, with a new
 * consumer per call and no progress reporting.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.MelbeTra.PerformanceTests
{
  public class FindInheritorsTest: FindInheritorsBase
  {
    protected override void RunTestForInheritors(ITypeElement t)
    {
      FindResultConsumer result = new FindResultConsumer();
      myFinder.FindInheritors(t, t.GetAccessibilityDomain(), result, NullProgressIndicator.INSTANCE);
    }
  }
}
