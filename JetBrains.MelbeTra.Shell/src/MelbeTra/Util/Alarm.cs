/*
 * Runs delayed actions from one shared Windows Forms timer that ticks every 10 ms once Init starts
 * it. Each Alarm instance tracks its own pending handles, while the static ourRequests table holds
 * every instance's handles with due time and owner, all guarded by one static lock. On each tick
 * the due handles are gathered under the lock, then each is removed and run outside it, so an
 * action may add or cancel requests. AlarmRequest callers are wrapped as action requests and
 * tracked through myRequestHandles.
 */
namespace JetBrains.MelbeTra.Util
{
  using System;
  using System.Collections;
  using System.Windows.Forms;

  using JetBrains.MelbeTra.Shell;
  using Action = JetBrains.MelbeTra.Shell.Action;

  public class Alarm
  {
    private static Hashtable ourRequests;
    private static Timer ourTimer;
    private static object LOCK;

    static Alarm()
    {
      LOCK = new object();
      ourRequests = new Hashtable();
      // A Windows Forms timer raises Tick through the message loop of the thread that created it,
      // so actions run on that thread.
      ourTimer = new Timer();
      ourTimer.Interval = 10;
      ourTimer.Tick += new EventHandler( OnTimer );
    }

    public static void Init()
    {
      ourTimer.Start();
    }

    public static void Terminate()
    {
      ourTimer.Stop();
    }

    private class RequestInfo
    {
      private DateTime myExecuteTime;
      private Alarm myAlarm;

      public DateTime ExecuteTime { get { return myExecuteTime; } }
      public Alarm Alarm { get { return myAlarm; } }

      public RequestInfo( DateTime executeTime, Alarm alarm )
      {
        myExecuteTime = executeTime;
        myAlarm = alarm;
      }
    }

    private ArrayList myRequests = new ArrayList();

    /// <summary>
    /// The due time is fixed now; a delay of 0 or less is due on the next tick, and a delay of 500
    /// runs on the first tick at least 500 ms later.
    /// </summary>
    public AlarmActionHandle AddRequest( Action request, int delay )
    {
      lock( LOCK )
      {
        AlarmActionHandle actionHandle = new AlarmActionHandle( request );
        myRequests.Add( actionHandle );
        ourRequests[ actionHandle ] = new RequestInfo( DateTime.Now.AddMilliseconds( delay ), this );
        return actionHandle;
      }
    }

    public AlarmActionHandle AddRequest( Action request, int delay, ModalityState state )
    {
      lock( LOCK )
      {
        // When due, the request is not run directly but queued to the Invocator for the given
        // modality state.
        Action queueAction = delegate { Invocator.QueueAction( request, state ); };

        AlarmActionHandle actionHandle = new AlarmActionHandle( queueAction );
        myRequests.Add( actionHandle );
        ourRequests[ actionHandle ] = new RequestInfo( DateTime.Now.AddMilliseconds( delay ), this );
        return actionHandle;
      }
    }

    /// <summary>
    /// The older callers' requests: each AlarmRequestHandle stands for the action handle that runs it.
    /// </summary>
    private Hashtable myRequestHandles = new Hashtable();

    public AlarmRequestHandle AddRequest( AlarmRequest request, int delay )
    {
      lock( LOCK )
      {
        AlarmRequestHandle requestHandle = new AlarmRequestHandle( request );
        // The wrapper drops the request handle before calling the request, so cancelling that
        // handle after it fires returns false.
        myRequestHandles[ requestHandle ] = AddRequest( new Action( delegate { lock( LOCK ) myRequestHandles.Remove( requestHandle ); request(); } ), delay );
        return requestHandle;
      }
    }

    public bool CancelRequest( AlarmRequestHandle requestHandle )
    {
      lock( LOCK )
      {
        AlarmActionHandle actionHandle = (AlarmActionHandle) myRequestHandles[ requestHandle ];
        myRequestHandles.Remove( requestHandle );
        // True only if the underlying action was still pending.
        return actionHandle != null && CancelRequest( actionHandle );
      }
    }

    /// <summary>
    /// Cancels every pending request of this alarm that runs the given delegate.
    /// </summary>
    public bool CancelRequest( AlarmRequest request )
    {
      lock( LOCK )
      {
        bool cancelled = false;
        foreach( AlarmRequestHandle requestHandle in new ArrayList( myRequestHandles.Keys ) )
          if( requestHandle.Request.Equals( request ) )
            cancelled |= CancelRequest( requestHandle );
        return cancelled;
      }
    }

    public bool CancelRequest( AlarmActionHandle actionHandle )
    {
      lock( LOCK )
      {
        // Reports whether the handle was still pending in the shared table; a handle that already
        // ran returns false.
        bool containsRequest = ourRequests.Contains( actionHandle );
        myRequests.Remove( actionHandle );
        ourRequests.Remove( actionHandle );
        return containsRequest;
      }
    }

    /// <summary>
    /// The count covers all pending action handles, including those behind AlarmRequest handles.
    /// </summary>
    public int CancelAllRequests()
    {
      lock( LOCK )
      {
        foreach( AlarmActionHandle handle in myRequests )
          ourRequests.Remove( handle );
        int count = myRequests.Count;
        myRequests.Clear();
        myRequestHandles.Clear();
        return count;
      }
    }

    private static void OnTimer(object sender, EventArgs e)
    {
      if ( ourRequests.Count == 0 )
        return;

      try
      {
        ArrayList expired = null;

        lock( LOCK )
        {
          DateTime now = DateTime.Now;

          // Handles are only gathered here; running actions while enumerating the Hashtable would
          // break if one added or removed requests.
          foreach ( AlarmActionHandle handle in ourRequests.Keys )
          {
            RequestInfo requestInfo  = (RequestInfo) ourRequests[ handle ];
            if ( requestInfo.ExecuteTime <= now )
            {
              if ( expired == null )
                expired = new ArrayList();
              expired.Add( handle );
            }
          }
        }

        if ( expired == null )
          return;

        foreach ( AlarmActionHandle handle in expired )
        {
          bool needsExecute;
          lock( LOCK )
          {
            // Checked again because an earlier action in this batch, or another thread, may have
            // cancelled this handle.
            needsExecute = ourRequests.Contains( handle );
            if ( needsExecute )
            {
              RequestInfo r  = (RequestInfo) ourRequests[ handle ];
              Logger.Assert( r.Alarm.myRequests.Contains( handle ), "r.Alarm.myRequests.Contains(handle)" );
              r.Alarm.myRequests.Remove( handle );
              ourRequests.Remove( handle );
            }
          }
          if( needsExecute )
          {
            try
            {
              handle.Action();
            }
            catch( Exception ex )
            {
              // One action's exception is logged and the rest of the batch still runs.
              Logger.LogException( "An exception has occurred during request execution", ex );
            }
          }
        }
      }
      catch ( Exception ex )
      {
        Logger.LogException( ex );
      }
    }
  }
}
