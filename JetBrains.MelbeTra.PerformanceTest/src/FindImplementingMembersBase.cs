/*
 * Shared frame for timing searches of implementing members. Run gets the solution's finder and
 * resolves three members by type and member name before the clock starts. It then calls
 * RunTestForImplementingMembers for each inside one timed span, with a new FindResultConsumer in
 * myConsumer each time. Subclasses choose how the search is run and may use myFinder and
 * myConsumer.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TestFramework;

namespace JetBrains.MelbeTra.PerformanceTests
{
  public abstract class FindImplementingMembersBase: BasePerformanceTest
  {
    protected FindResultConsumer myConsumer;
    protected IFinder myFinder;

    protected abstract void RunTestForImplementingMembers(IOverridableMember member);

    private IOverridableMember MakeMember(IProject testProject, string typeElementName, string overridableMemberName)
    {
      ITypeElement testType = FindTypeElement(typeElementName, testProject);
      IDeclaredElement[] elements = testType.GetMembers(overridableMemberName);
      // Takes the first member with that name; the result is null if that member is not an
      // IOverridableMember, and an empty array throws.
      return elements[0] as IOverridableMember;
    }


    protected override void Run(IProject testProject)
    {
      myFinder = PsiManager.GetInstance(testProject.GetSolution()).Finder;
      var members = new IOverridableMember[]
        {
          MakeMember(testProject, "Psi.IElement", "GetManager"),
          MakeMember(testProject, "Psi.IDeclaredElement", "ShortName"),
          MakeMember(testProject, "Psi.IOverridableMember", "GetRootSuperMembers")
        };
      this.Ticks = Environment.TickCount;

      foreach (IOverridableMember member in members)
      {
        // A new consumer per member keeps the results of one search from joining the next.
        myConsumer = new FindResultConsumer();
        RunTestForImplementingMembers(member);
      }

      this.Ticks = Environment.TickCount - this.Ticks;
    }
  }
}
