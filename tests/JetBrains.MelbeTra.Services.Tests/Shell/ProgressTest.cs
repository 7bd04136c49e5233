using System.Threading;
using System.Windows.Forms;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Shell.VS;
using NUnit.Framework;
using TheShell = JetBrains.MelbeTra.Shell.Shell;

namespace JetBrains.MelbeTra.Services.Tests.Shell
{
  /// <summary>
  /// The modal progress window of a program with a window (here the add-in's shell, not started):
  /// the task runs on its own thread, its progress shows in the window, and the window's Cancel
  /// button reaches the task. Needs a display (Xvfb).
  /// </summary>
  [TestFixture, Apartment(ApartmentState.STA)]
  public class ProgressTest
  {
    private ProgressWindow myWindow;

    [SetUp]
    public void SetUp()
    {
      new VSShell();
      myWindow = new ProgressWindow(false);
    }

    [TearDown]
    public void TearDown()
    {
      myWindow.Dispose();
      TheShell.SetInstance(null);
    }

    private static T Find<T>(Control parent, string name) where T : Control
    {
      return (T) parent.Controls.Find(name, true)[0];
    }

    /// <summary>
    /// Counts to four; after two, with clickCancel, it clicks the window's Cancel button (on the
    /// window's thread, as a user would) and waits (at most five seconds) until the task sees it.
    /// </summary>
    private object CountToFour(IProgressIndicator progress, bool clickCancel)
    {
      progress.Start(4);
      for (int i = 0; i < 4; i++)
      {
        progress.CurrentItemText = "Unit " + i;
        if (i == 2 && clickCancel)
        {
          Button cancel = Find<Button>(myWindow, "myButtonCancel");
          myWindow.BeginInvoke((MethodInvoker) delegate { cancel.PerformClick(); });
          for (int waited = 0; !progress.IsCanceled && waited < 5000; waited += 10)
            Thread.Sleep(10);
        }
        if (progress.IsCanceled)
          throw new ProcessCancelledException();
        progress.Advance(1);
        Thread.Sleep(20);
      }
      return "counted";
    }

    [Test]
    public void TaskRunsWithProgress()
    {
      bool canceled;
      object result = myWindow.ExecuteTask(delegate(IProgressIndicator progress) { return CountToFour(progress, false); }, "Counting", out canceled);

      Assert.AreEqual("counted", result);
      Assert.IsFalse(canceled);
      Assert.AreEqual("Counting", Find<Label>(myWindow, "myTaskNameLabel").Text);
      Assert.AreEqual("Unit 3", Find<Label>(myWindow, "myCurrentItemTextLabel").Text);
    }

    [Test]
    public void CancelButtonStopsTheTask()
    {
      bool canceled;
      object result = myWindow.ExecuteTask(delegate(IProgressIndicator progress) { return CountToFour(progress, true); }, "Counting", out canceled);

      Assert.IsTrue(canceled);
      Assert.IsNull(result);
      Assert.AreEqual("50%", Find<Label>(myWindow, "myPercentageLabel").Text);
    }
  }
}
