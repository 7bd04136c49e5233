/*
 * Runs the search for a member's implementations through GotoInheritorsAction.DoSearch with a
 * SimpleTaskExecutor, timed by the base class; the out flag is discarded.
 */
using JetBrains.MelbeTra.CodeInsight.MiscActions;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell.Progress;

namespace JetBrains.MelbeTra.PerformanceTests
{
  public class FindImplementingMembersBoldTest: FindImplementingMembersBase
  {
    protected override void RunTestForImplementingMembers(IOverridableMember member)
    {
      bool _;
      GotoInheritorsAction.DoSearch(member, new SimpleTaskExecutor(), out _);
    }
  }
}
