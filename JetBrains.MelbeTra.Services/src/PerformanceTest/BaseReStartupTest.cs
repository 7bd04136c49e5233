using System;
using System.IO;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell.Test;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.TestFramework
{
	/// <summary>
	/// A performance test of the solution's own life: it opens the unpacked test.sln, runs, and may
	/// close and open it again; the solution still open at the end is closed.
	/// </summary>
	public abstract class BaseReStartupTest : BasePerformanceTest
	{
		private ISolution mySolution;

		protected abstract void Run();

		protected virtual void BeforeCreateSolution()
		{
		}

		protected virtual void AfterCreateSolution()
		{
		}

		protected override void DoTestSolution(String[] fileSet, String[] libraries, bool referenceMsCorLib)
		{
			BeforeCreateSolution();
			OpenSolution();
			AfterCreateSolution();
			try
			{
				Run();
			}
			finally
			{
				if (mySolution != null)
				{
					CloseSolution();
				}
			}
		}

		protected void OpenSolution()
		{
			mySolution = SolutionManager.Instance.OpenSolution(new FileSystemPath(Path.Combine(TempDirPath, "test.sln")), new SimpleTaskExecutor());
		}

		protected void CloseSolution()
		{
			SolutionManager.Instance.CloseSolution(mySolution);
			mySolution = null;
		}

		/// <summary>
		/// Whether the solutions opened from now on read their caches from disk and store them there.
		/// </summary>
		protected void PersistCaches(bool persist)
		{
			((TestShell) Shell.Shell.Instance).PersistCaches = persist;
		}

		protected void WaitCachesFlushed()
		{
			PsiManager.GetInstance(mySolution).WaitForCaches();
		}
	}
}
