/*
 * Checks that an Alarm fires its requests in order of delay on the message loop of the thread that
 * called Init, and that a cancelled request never fires.
 */
using System.Threading;
using System.Windows.Forms;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Tests
{
  [TestFixture]
  public class AlarmTest
  {
    /// <summary>
    /// The alarm's timer runs on the message loop of the thread that starts it with Init.
    /// </summary>
    [Test]
    public void RequestsRunOnTheMessageLoopAfterTheirDelay()
    {
      string log = "";
      bool cancelled = false;
      Thread thread = new Thread(delegate()
        {
          Alarm.Init();
          Alarm alarm = new Alarm();
          // This 200 ms request ends the loop, so it has to run last; the 20 ms one is added after
          // it but fires first.
          alarm.AddRequest(new AlarmRequest(delegate { log += "late "; Application.ExitThread(); }), 200);
          alarm.AddRequest(new AlarmRequest(delegate { log += "early "; }), 20);
          AlarmRequestHandle dropped = alarm.AddRequest(new AlarmRequest(delegate { log += "dropped "; }), 50);
          cancelled = alarm.CancelRequest(dropped);
          log += "queued ";
          // No request fires before Run pumps messages, so "queued " is logged first.
          Application.Run();
        });
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
      Assert.IsTrue(thread.Join(10000), "the loop ended");
      Assert.IsTrue(cancelled);
      Assert.AreEqual("queued early late ", log);
      Alarm.Terminate();
    }
  }
}
