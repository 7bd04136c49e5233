/*
 * Runs a delegate with the given arguments on a thread-pool thread and returns at once; a shared
 * static callback unpacks the delegate and arguments, invokes them late-bound, and discards any
 * exception the call throws.
 */
using System;
using System.Threading;

public class AsyncHelper
{
  private static WaitCallback dynamicInvokeShim = new WaitCallback(DynamicInvokeShim);

  private class TargetInfo
  {
    internal readonly Delegate Target;
    internal readonly object[] Args;
    internal TargetInfo(Delegate d, object[] args)
    {
      Target = d;
      Args = args;
    }
  }

  public static void FireAndForget(Delegate d, params object[] args)
  {
    ThreadPool.QueueUserWorkItem(
      dynamicInvokeShim,
      new TargetInfo(d, args)
    );
  }

  private static void DynamicInvokeShim(object o)
  {
    TargetInfo info = (TargetInfo) o;
    try
    {
      info.Target.DynamicInvoke(info.Args);
    }
    catch (Exception)
    {
      // Exceptions from the target are not observed by the caller.
    }
  }
}
