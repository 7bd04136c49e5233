/*
 * Shared frame for timing inheritor searches. Run gets the finder, resolves four types by name
 * before the clock starts, then hands each to RunTestForInheritors inside one timed span.
 */
using System;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TestFramework;

namespace JetBrains.MelbeTra.PerformanceTests
{
  public abstract class FindInheritorsBase: BasePerformanceTest
  {
    protected IFinder myFinder;
    protected abstract void RunTestForInheritors(ITypeElement t);

    protected override void Run(IProject testProject)
    {
      myFinder = PsiManager.GetInstance(testProject.GetSolution()).Finder;

      ITypeElement[] typeElements = new ITypeElement[]
          {
            FindTypeElement("Psi.IElement", testProject),
            FindTypeElement("BaseTest", testProject),
            FindTypeElement("System.IDisposable", testProject),
            FindTypeElement("Psi.IDeclaredElement", testProject),
          };
      this.Ticks = Environment.TickCount;

      // The console lines around each search fall inside the timed span.
      foreach (ITypeElement item in typeElements)
      {
        Console.Out.WriteLine("Searching inheritors of {0}", item.ShortName);
        RunTestForInheritors(item);
        Console.Out.WriteLine("Finished");
      }

      this.Ticks = Environment.TickCount - this.Ticks;
    }
  }
}
