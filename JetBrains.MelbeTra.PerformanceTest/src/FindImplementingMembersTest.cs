/*
 * Runs the implementing-members search straight through the finder, over the member's
 * accessibility domain, into the base class's fresh consumer, with no progress reporting.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.MelbeTra.PerformanceTests
{
  public class FindImplementingMembersTest: FindImplementingMembersBase
  {
    protected override void RunTestForImplementingMembers(IOverridableMember member)
    {
      myFinder.FindImplementingMembers(member, member.GetAccessibilityDomain(), myConsumer, true,
        NullProgressIndicator.INSTANCE);
    }
  }
}
