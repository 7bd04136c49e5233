/*
 * Measures a hot solution open. The solution is opened and closed once without timing, then opened
 * again, and only that second open is counted in Ticks. DoTestSolution ignores its arguments and
 * finds the solution file on disk instead, while Run only prints a message.
 */
using System;
using System.IO;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell.Progress;
namespace JetBrains.MelbeTra.PerformanceTests
{
    public class HotStartupTest : BasePerformanceTest
    {
        protected override void DoTestSolution(string[] fileSet, string[] libraries, bool referenceMsCorLib)
        {
            string[] rootFiles = new string[0];
            string dir = Path.Combine(TempDirPath, "src");
            // The src subdirectory is searched first; the temp directory itself is searched only
            // when src is missing or holds no .sln file.
            if (Directory.Exists(dir))
                rootFiles = Directory.GetFiles(dir, "*.sln");
            if (rootFiles.Length == 0)
                rootFiles = Directory.GetFiles(TempDirPath, "*.sln");
            // Exactly one solution file is required. With none or several, a message is printed
            // and the method returns before Ticks is set.
            if (rootFiles.Length == 0)
            {
                Console.WriteLine("Can't find solution file in root directory");
                return; 
            }
            if (rootFiles.Length > 1)
            {
                Console.WriteLine("More than one solution file in root directory");
                return; 
            }

            FileSystemPath _solutionPath = new FileSystemPath(rootFiles[0]);
            ISolution _solution = SolutionManager.Instance.OpenSolution(_solutionPath, new SimpleTaskExecutor());
            SolutionManager.Instance.CloseSolution(_solution);

            Ticks = Environment.TickCount;
            _solution = SolutionManager.Instance.OpenSolution(_solutionPath, new SimpleTaskExecutor());
            Ticks = Environment.TickCount - Ticks;

            SolutionManager.Instance.CloseSolution(_solution);

        }

        protected override void Run(IProject testProject)
        {
            Console.Out.WriteLine("NOT IMPLEMENTED");
        }
    }
}
