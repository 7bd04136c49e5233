/*
 * Delivers events to registered delegates and logs any exception a listener throws instead of
 * letting it escape. EventDispatcher keeps, per listener, a flag that says whether it has already
 * run in the current raise. RaiseEvent clears every flag and then invokes the listeners in
 * registration order. Invoke runs a listener only while its flag is clear, so a listener that
 * calls DispatchPendingEvents can pull another listener forward, and that listener is not run
 * again later. The arguments of the raise in progress are held in a field and are shared by every
 * invocation, including nested ones.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util.Events {
  /// <summary>
  /// Hashes a delegate by its method, mixed with its target when there is one, and compares two
  /// delegates for equality only: 0 when Equals holds, otherwise -1.
  /// </summary>
  public class DelegateHashTableHelper : IHashCodeProvider, IComparer {
    public int GetHashCode(Object obj) {
      Delegate del = (Delegate) obj;
      Object target = del.Target;
      if (target == null) {
        return del.Method.GetHashCode();
      }
      return del.Method.GetHashCode() * 23 + target.GetHashCode();
    }

    public int Compare(Object x, Object y) {
      Delegate first = (Delegate) x;
      Delegate second = (Delegate) y;
      if (!first.Equals(second)) {
        return -1;
      }
      return 0;
    }
  }

  public class EventDispatcher {
    private static DelegateHashTableHelper ourDelegateHashTableHelper = new DelegateHashTableHelper();

    /// <summary>
    /// Maps each registered delegate to a boxed bool, true once it has run, or is running, in the
    /// current raise; a missing key means the listener is not registered.
    /// </summary>
    private Hashtable myListenersMap = new Hashtable();
    private ArrayList myListeners = new ArrayList();
    /// <summary>
    /// Snapshot of myListeners that RaiseEvent iterates. Each change replaces the whole array, so
    /// adding or removing a listener during dispatch does not disturb the loop already running.
    /// </summary>
    private Delegate[] myListenersArray = new Delegate[]{};
    private object[] myLastArgs;
    /// <summary>
    /// Chain of listeners currently executing, innermost on top, used to detect cyclic
    /// DispatchPendingEvents calls.
    /// </summary>
    private Stack myDispatchingListeners = new Stack();

    public EventDispatcher() {
    }

    public void AddListener(Delegate listener) {
      Logger.Assert(!myListenersMap.Contains(listener), "You cannot add the same listener twice");

      myListeners.Add(listener);
      // A new listener starts as already run, so one added during a raise is not called until the
      // next raise.
      myListenersMap.Add(listener, true);

      UpdateListeners();
    }

    public void RemoveListener(Delegate listener) {
      Logger.Assert(myListenersMap.Contains(listener), "Attempt to remove a non-registered listener");

      myListeners.Remove(listener);
      myListenersMap.Remove(listener);

      UpdateListeners();
    }

    private void UpdateListeners() {
      this.myListenersArray = new Delegate[myListeners.Count];
      int counter = 0;
      foreach(Delegate listener in myListeners) {
        myListenersArray[counter++] = listener;
      }
    }

    /// <summary>
    /// Returns true and runs the listener now when it is registered but has not yet run in this
    /// raise. If it has already run, or it is the caller itself, the listener is left alone and the
    /// result is false. Outside a raise every flag is true, so the call does nothing.
    /// </summary>
    public bool DispatchPendingEvents(Delegate listener) {
      object listenerState = myListenersMap[listener];
      Logger.Assert(listenerState != null, "PendingEventsDispatcher.DispathPendingEvents(Delegate) should not receive a delegate which was not registered as a handler");
      if (listenerState == null) {
        return false;
      }
      bool isHandlerQueued = !(bool)listenerState;
      if (isHandlerQueued) {
        Invoke(listener);
      }
      else {
        Logger.Assert( !myDispatchingListeners.Contains( listener ) || ( listener == myDispatchingListeners.Peek() ), "Cyclic dispatching is prohibited" );
      }
      return isHandlerQueued;
    }

    public void RaiseEvent(params object[] args) {
      Logger.Assert(myLastArgs == null, "Event can't be raised when dispatching another event is in progress");
      myLastArgs = args;
      try {
        foreach(Delegate listener in this.myListenersArray) {
          // All flags are cleared before any call, so a listener that runs early can still pull
          // later listeners forward through DispatchPendingEvents.
          myListenersMap[listener] = false;
        }
        foreach(Delegate listener in myListenersArray) {
          Invoke(listener);
        }
      }
      finally {
        // Cleared in finally so that a failed raise does not block the next one through the
        // assertion above.
        myLastArgs = null;
      }
    }

    private void Invoke(Delegate listener) {
      object state = myListenersMap[listener];
      // A null state means the listener was removed while the event was being dispatched, so it is
      // skipped.
      if (state == null || (bool)state) {
        return;
      }
      // The flag is set before the call, so a nested DispatchPendingEvents for the same listener
      // cannot invoke it twice.
      myListenersMap[listener] = true;
      try
      {
        myDispatchingListeners.Push(listener);
        listener.DynamicInvoke(myLastArgs);
      }
      catch (Exception e)
      {
        Logger.LogException("An exception has occurred during event dispatching", e);
      }
      finally
      {
        myDispatchingListeners.Pop();
      }
    }
  }

  public abstract class EventUtil {
    public static void MockEventHandler(object sender, EventArgs e) {
    }
        private EventUtil() {}

    public static void RaiseEventAndHandleExceptions(MulticastDelegate eventToRaise, params object[] args) {
      Logger.Assert(args != null);
      if (eventToRaise == null) {
        return;
      }
      // Each handler is invoked separately, so an exception in one is logged and the remaining
      // handlers still run.
      Delegate[] invocationList = eventToRaise.GetInvocationList();
      foreach(Delegate listener in invocationList)
      {
        try
        {
          listener.DynamicInvoke(args);
        }
        catch (Exception e)
        {
          Logger.LogException("An exception has occurred in an event handler", e);
        }
      }
    }
  }
}
