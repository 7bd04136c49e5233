using System.Collections;
using System.Threading;
using System.Windows.Forms;
using JetBrains.MelbeTra.Shell.Progress;
using NUnit.Framework;
using TheShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Services.Tests.Shell
{
  /// <summary>
  /// A task run on its own thread while the owner window keeps pumping messages: its progress
  /// reaches the window's thread, and the user's cancel reaches the task. Needs a display (Xvfb).
  /// </summary>
  [TestFixture, Apartment(ApartmentState.STA)]
  public class ProgressTest
  {
    private Form myOwner;
    private UITaskExecutor myExecutor;
    private ArrayList myPercents;

    [SetUp]
    public void SetUp()
    {
      TheShell.InitUnitTestModel();
      myOwner = new Form();
      Assert.AreNotEqual(System.IntPtr.Zero, myOwner.Handle);
      myExecutor = new UITaskExecutor(myOwner, false, false);
      myPercents = new ArrayList();
      myExecutor.WorkDone += delegate(int percents) { myPercents.Add(percents); };
    }

    [TearDown]
    public void TearDown()
    {
      myOwner.Dispose();
      TheShell.Release();
    }

    /// <summary>
    /// Counts to four; after two it waits (at most five seconds) for a cancel.
    /// </summary>
    private static object CountToFour(IProgressIndicator progress, bool waitForCancel)
    {
      progress.Start(4);
      for (int i = 0; i < 4; i++)
      {
        if (i == 2 && waitForCancel)
          for (int waited = 0; !progress.IsCanceled && waited < 5000; waited += 10)
            Thread.Sleep(10);
        if (progress.IsCanceled)
          throw new ProcessCancelledException();
        progress.Advance(1);
      }
      return "counted";
    }

    [Test]
    public void TaskRunsWithProgress()
    {
      bool canceled;
      object result = myExecutor.ExecuteTask(delegate(IProgressIndicator progress) { return CountToFour(progress, false); }, "Counting", out canceled);
      Application.DoEvents();

      Assert.AreEqual("counted", result);
      Assert.IsFalse(canceled);
      Assert.AreEqual(100, myPercents[myPercents.Count - 1]);
    }

    [Test]
    public void CancelStopsTheTask()
    {
      myExecutor.WorkDone += delegate(int percents) { if (percents >= 50) myExecutor.Cancel(); };
      bool canceled;
      object result = myExecutor.ExecuteTask(delegate(IProgressIndicator progress) { return CountToFour(progress, true); }, "Counting", out canceled);
      Application.DoEvents();

      Assert.IsTrue(canceled);
      Assert.IsNull(result);
      Assert.AreEqual(50, myPercents[myPercents.Count - 1]);
    }
  }
}
