using System;
using System.Collections;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Identity key for one scheduled callback; each call to AddRequest makes a new handle, so
  /// scheduling the same delegate twice gives two independent entries.
  /// </summary>
  public class AlarmRequestHandle
  {
    private readonly AlarmRequest myRequest;

    public AlarmRequestHandle(AlarmRequest request)
    {
      myRequest = request;
    }

    public AlarmRequest Request
    {
      get { return myRequest; }
    }
  }

  public delegate void AlarmRequest();

#if false // One Alarm is built: 024's, in the core, which also takes these AlarmRequest calls.

  /// <summary>
  /// Each instance owns the handles it scheduled, so CancelAllRequests touches only its own
  /// requests; one shared Windows Forms timer fires due callbacks for every instance on the UI
  /// thread.
  /// </summary>
  public class Alarm
  {
    // Static fields
    private static readonly Hashtable ourRequests;
    private static readonly Timer ourTimer;
    private static readonly Object LOCK;

    // Non-static fields
    private readonly ArrayList myRequests = new ArrayList();

    static Alarm()
    {
      LOCK = new object();
      ourRequests = new Hashtable();
      ourTimer = new Timer();
      ourTimer.Interval = 10;
      ourTimer.Tick += OnTimer;
      // The timer polls every 10 ms, so a callback runs up to about one tick after its due time,
      // never before it.
      ourTimer.Start();
    }

    public AlarmRequestHandle AddRequest(AlarmRequest request, int delay)
    {
      lock (LOCK)
      {
        AlarmRequestHandle handle = new AlarmRequestHandle(request);
        myRequests.Add(handle);
        // A delay of zero or less makes the request due on the next tick.
        ourRequests[handle] = new RequestInfo(DateTime.Now.AddMilliseconds(delay), this);
        return handle;
      }
    }

    public bool CancelRequest(AlarmRequestHandle requestHandle)
    {
      lock (LOCK)
      {
        // Reports false when the handle already ran or was cancelled; removing it again is
        // harmless.
        bool result = ourRequests.Contains(requestHandle);
        myRequests.Remove(requestHandle);
        ourRequests.Remove(requestHandle);
        return result;
      }
    }

    public int CancelAllRequests()
    {
      lock (LOCK)
      {
        foreach (AlarmRequestHandle handle in myRequests)
          ourRequests.Remove(handle);

        int count = myRequests.Count;
        myRequests.Clear();
        return count;
      }
    }

    /// <summary>
    /// Due handles are collected under the lock first and invoked outside it, so a callback may add
    /// or cancel requests without modifying the table being enumerated.
    /// </summary>
    private static void OnTimer(object sender, EventArgs e)
    {
      if (ourRequests.Count == 0)
        return;

      try
      {
        ArrayList requestsToExecute = null;

        lock (LOCK)
          foreach (AlarmRequestHandle handle in ourRequests.Keys)
          {
            RequestInfo r = (RequestInfo) ourRequests[handle];
            if (r.ExecuteTime <= DateTime.Now)
            {
              if (requestsToExecute == null)
                requestsToExecute = new ArrayList();
              requestsToExecute.Add(handle);
            }
          }

        if (requestsToExecute == null)
          return;

        foreach (AlarmRequestHandle handle in requestsToExecute)
        {
          bool wasCancelled = false;
          lock (LOCK)
          {
            // Re-checked under the lock because an earlier callback in this batch may have
            // cancelled this handle.
            if (!(wasCancelled = !ourRequests.Contains(handle)))
            {
              RequestInfo r = (RequestInfo) ourRequests[handle];
              Logger.Assert(r.Alarm.myRequests.Contains(handle), "r.Alarm.myRequests.Contains(handle)");
              r.Alarm.myRequests.Remove(handle);
              // Removed before invoking, so each request runs at most once, even if it throws.
              ourRequests.Remove(handle);
            }
          }

          // Each callback has its own catch so one failure does not stop the rest of the batch.
          if (!wasCancelled)
            try
            {
              handle.Request();
            }
            catch (Exception ex)
            {
              Logger.LogException("An exception has occurred during request execution", ex);
            }

        }
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
    }

    private class RequestInfo
    {
      private DateTime myExecuteTime;
      private Alarm myAlarm;

      public DateTime ExecuteTime
      {
        get { return myExecuteTime; }
      }

      public Alarm Alarm
      {
        get { return myAlarm; }
      }

      public RequestInfo(DateTime executeTime, Alarm alarm)
      {
        myExecuteTime = executeTime;
        myAlarm = alarm;
      }
    }
  }
#endif
}
