/*
 * Runs a short task under two progress windows, one created as ProgressWindow(true) and one as
 * SyncProgressWindow, each given the same delegate. The task reports progress through
 * IProgressIndicator, checks IsCanceled before each unit, and throws ProcessCancelledException
 * once cancellation is seen.
 */
using System;
using System.Threading;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Shell;

namespace MelbeTra.IntegrationTests
{
  [IntegrationTestFixtureAttribute]
  public class ProgressIndicatorTest : BaseIntegrationTest
  {
    protected override string LocalTestDataPath
    {
      get { return @"ProgressIndicatorTest"; }
    }

    public ProgressIndicatorTest(string testDataPath) : base(testDataPath)
    {
    }

    private static void SubTask(IProgressIndicator progressIndicator)
    {
      // Declares 100 steps and advances by one per iteration with a 10 ms sleep, so an uncancelled
      // run takes about a second.
      progressIndicator.Start(100);
      for (int i = 0; i < 100; i++)
      {
        if (progressIndicator.IsCanceled)
        {
          throw new ProcessCancelledException();
        }
        progressIndicator.CurrentItemText = "Group unit" + i;
        progressIndicator.Advance(1);
        Thread.Sleep(10);
      }
    }

    private static object TaskWithProgress(IProgressIndicator progressIndicator)
    {
      progressIndicator.Start(1);
      // With a total of 1 and i starting at 0, the else branch runs once: it reports Single unit
      // 0, advances by 1, sleeps 100 ms and sets i to 1, which ends the loop.
      for (int i = 0; i < 1;)
      {
        if (progressIndicator.IsCanceled)
        {
          throw new ProcessCancelledException();
        }

        if (i == 200)
        {
          using (SubProgressIndicator subProgressIndicator = new SubProgressIndicator(progressIndicator, 200))
          {
            SubTask(subProgressIndicator);
          }
          i += 200;
        }
        else
        {
          progressIndicator.CurrentItemText = "Single unit " + i;
          progressIndicator.Advance(1);
          Thread.Sleep(100);
          i++;
        }
      }
      return null;
    }

    [IntegrationTestCaseAttribute]
    public void TestAsync()
    {
      using (ProgressWindow progressWindow = new ProgressWindow(true))
      {
        bool isCanceled;
        // The delegate wraps the static method of the same name; the window is disposed when the
        // using block ends.
        progressWindow.ExecuteTask(new TaskWithProgress(TaskWithProgress),
          "Processing a number of units", out isCanceled);
      }
    }

    [IntegrationTestCaseAttribute]
    public void TestSync()
    {
      using (SyncProgressWindow progressWindow = new SyncProgressWindow())
      {
        bool isCanceled;
        progressWindow.ExecuteTask(new TaskWithProgress(TaskWithProgress),
          "Processing a number of units", out isCanceled);
      }
    }
  }
}
