/*
 * Times opening a solution from disk. DoTestSolution takes the place of the usual flow: it looks
 * for a .sln file first in the src folder under the temporary directory, then in that directory
 * itself, and needs exactly one match.
 */
using System;
using System.IO;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.PerformanceTests
{
	public class ColdStartupTest : BasePerformanceTest
	{
		protected override void DoTestSolution(string[] fileSet, string[] libraries, bool referenceMsCorLib)
		{
			string[] solutions = new string[0];
			string srcDir = Path.Combine(this.TempDirPath, "src");
			if (Directory.Exists(srcDir) == true)
			{
				solutions = Directory.GetFiles(srcDir, "*.sln");
			}

			// The top directory is searched only when src is missing or holds no solution.
			if (solutions.Length == 0)
			{
				solutions = Directory.GetFiles(this.TempDirPath, "*.sln");
			}

			if (solutions.Length == 0)
			{
                Console.WriteLine("Can't find solution file in root directory");
				return;
			}

			if (solutions.Length != 1)
			{
				Console.WriteLine("More than one solution file in root directory");
				return;
			}

			FileSystemPath solutionPath = new FileSystemPath(solutions[0]);
			// Only OpenSolution is timed; closing happens after the clock stops.
			this.Ticks = Environment.TickCount;
			ISolution solution = SolutionManager.Instance.OpenSolution(solutionPath, new SimpleTaskExecutor());
			this.Ticks = Environment.TickCount - this.Ticks;
			SolutionManager.Instance.CloseSolution(solution);
		}

		protected override void Run(IProject testProject)
		{
			Console.Out.WriteLine("NOT IMPLEMENTED");
		}
	}
}
