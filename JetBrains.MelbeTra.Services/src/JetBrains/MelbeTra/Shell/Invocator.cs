/*
 * Runs delegates on the thread that owns a hidden Control, which Initialize must create from that
 * thread. Invoke waits and returns the delegate's result, and calls the delegate directly when
 * already on that thread. BeginInvoke queues the delegate and discards its result. Exceptions are
 * logged, not rethrown, and Invoke then returns null.
 */
using System;
using System.Windows.Forms;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell
{
  public class Invocator
  {
    public static void Initialize()
    {
      ourControl.CreateControl();
    }

    public static object Invoke(Delegate method, object[] args)
    {
      try
      {
        // Before Initialize the control has no handle, so this is false and the delegate runs on
        // the calling thread.
        if (ourControl.InvokeRequired)
        {
          InvokeHelper helper = new InvokeHelper(method, args);
          ourControl.Invoke(new MethodInvoker(helper.Run));
          return helper.Result;
        }
        else
        {
          return method.DynamicInvoke(args);
        }
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
        return null;
      }
    }

    public static void BeginInvoke(Delegate method, object[] args)
    {
      try
      {
        ourControl.BeginInvoke(new MethodInvoker(new InvokeHelper(method, args).Run));
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
    }

    private static Control ourControl = new Control();
    
    private class InvokeHelper
    {
      public InvokeHelper(Delegate delegateToInvoke, object[] arguments)
      {
        myDelegateToInvoke = delegateToInvoke;
        myArguments = arguments;
      }

      public object Result
      {
        get
        {
          return myResult;
        }
      }
      
      public void Run()
      {
        try
        {
          // An exception here is logged and leaves Result null, which Invoke then returns.
          myResult = myDelegateToInvoke.DynamicInvoke(myArguments);
        }
        catch(Exception ex)
        {
          Logger.LogException(ex);
        }
      }
      
      private Delegate myDelegateToInvoke;
      private object[] myArguments;
      private object myResult;
    }
  }
}
