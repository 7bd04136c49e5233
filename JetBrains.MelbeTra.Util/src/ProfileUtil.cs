/*
 * Accumulates wall-clock milliseconds and start counts per key in shared static tables, without
 * locking. Nested starts on one key are reference-counted, so only the span from the outermost
 * StartTimer to its final matching StopTimer is added. Dump prints the totals at or above a
 * threshold.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Util
{

  public class ProfileUtil
  {
    static Hashtable ourClock = new Hashtable();
    static Hashtable ourStartTimes = new Hashtable();
    static Hashtable ourWorkingTimers = new Hashtable();
    static Hashtable ourCallCounter = new Hashtable();

    public static void Clear()
    {
      ourClock.Clear();
      ourStartTimes.Clear();
      ourWorkingTimers.Clear();
      ourCallCounter.Clear();
    }

    public static void Dump(double minimalTime)
    {
      // Only keys whose timing has completed at least once appear here, and the count includes
      // nested starts.
      foreach (object key in ourClock.Keys)
      {
        double total = (double) ourClock[key];
        if (total >= minimalTime)
          System.Console.WriteLine("Elapsed time for " + key + " = " + total + "ms (" + ourCallCounter[key] + " calls)");
      }
    }

    /// <summary>
    /// Example: Start(k), Start(k), Stop(k), Stop(k) moves the reference count through 1, 2, 1,
    /// null, times from the first start to the last stop, and counts 2 calls.
    /// </summary>
    public static void StartTimer(object key)
    {
      object timingRefsObj = ourWorkingTimers[key];
      if (timingRefsObj != null)
      {
        int timingRefs = (int) timingRefsObj;
        ourWorkingTimers[key] = timingRefs + 1;
      }
      else
      {
        ourWorkingTimers[key] = 1;
        ourStartTimes[key] = System.DateTime.Now;
      }

      object callsSeenObj = ourCallCounter[key];
      if (callsSeenObj != null)
      {
        int callsSeenValue = (int) callsSeenObj;
        ourCallCounter[key] = callsSeenValue + 1;
      }
      else
      {
        ourCallCounter[key] = 1;
      }
    }

    public static void StopTimer(object key)
    {
      object timingRefsObj = ourWorkingTimers[key];
      // A stop with no running timer is ignored.
      if (timingRefsObj == null)
      {
        return;
      }
      int timingRefs = (int) timingRefsObj;
      if (timingRefs > 1)
      {
        ourWorkingTimers[key] = timingRefs - 1;
      }
      else
      {
        // Storing null keeps the key but makes TimerWorks report false.
        ourWorkingTimers[key] = null;
        object startedTime = ourStartTimes[key];
        if (startedTime is System.DateTime)
        {
          System.TimeSpan timeTook = System.DateTime.Now - (System.DateTime) startedTime;
          ourStartTimes[key] = null;
          if (!ourClock.ContainsKey(key))
          {
            ourClock[key] = timeTook.TotalMilliseconds;
          }
          else
          {
            double previousInterval = (double) ourClock[key];
            ourClock[key] = previousInterval + timeTook.TotalMilliseconds;
          }

        }
      }
    }

    public static bool TimerWorks(object key)
    {
      return ourWorkingTimers[key] != null;
    }
  }
}
