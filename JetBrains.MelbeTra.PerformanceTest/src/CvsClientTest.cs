/*
 * Measures the extra time to open MelbeTra.sln, from the test solution's folder, once a file named
 * vcs has been copied to vcs.xml beside it. A first untimed open and close comes before two timed
 * opens, one without vcs.xml and one with it.
 */
using System;
using System.IO;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.PerformanceTests
{
  public class CvsClientTest: BasePerformanceTest
  {
    public CvsClientTest()
    {}

    protected override void Run(IProject testProject)
    {
      ISolution solution;
      string solutionDirectory = Path.GetDirectoryName(testProject.GetSolution().SolutionFilePath);
      FileSystemPath path = new FileSystemPath(Path.Combine(solutionDirectory, "MelbeTra.sln"));
      solution = SolutionManager.Instance.OpenSolution(path, new SimpleTaskExecutor());
      SolutionManager.Instance.CloseSolution(solution);
      int time = Environment.TickCount;
      solution = SolutionManager.Instance.OpenSolution(path, new SimpleTaskExecutor());
      time = Environment.TickCount - time;
      SolutionManager.Instance.CloseSolution(solution);
      // File.Copy without overwrite throws if vcs.xml already exists.
      File.Copy(Path.Combine(solutionDirectory, "vcs"), Path.Combine(solutionDirectory, "vcs.xml"));
      Ticks = Environment.TickCount;
      solution = SolutionManager.Instance.OpenSolution(path, new SimpleTaskExecutor());
      // Ticks is the second timed open minus the first; 5000 and 3000 ticks give 2000.
      Ticks = Environment.TickCount - Ticks - time;
      SolutionManager.Instance.CloseSolution(solution);
    }
  }
}
