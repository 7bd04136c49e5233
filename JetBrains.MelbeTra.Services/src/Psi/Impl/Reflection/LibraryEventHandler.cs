/*
 * Routes library loading notifications into a chosen application domain. Each Raise method calls
 * the matching hook directly when the target is the current domain. Otherwise it packs its string
 * argument and this handler into a LibraryLoadHelper and runs a helper method through
 * AppDomain.DoCallBack, so the hook runs on a serialized copy inside the target domain. Among the
 * hooks, only SignalToTaskList and LogExceptionSilently have bodies; they add a task and log
 * silently in whichever domain runs them.
 */
using System;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection 
{
  /// <summary>
  /// Serializable so it can be copied into other domains inside a helper for DoCallBack.
  /// </summary>
  [Serializable]
  internal class LibraryEventHandler
  {
    public LibraryEventHandler()
    {}

    //------------------------------------
    private class DummyException : Exception
    {
      private string myExceptionText;

      public DummyException(string exceptionText)
      {
        myExceptionText = exceptionText;
      }

      /// <summary>
      /// Yields only the carried text, so anything that prints this exception shows the text of the
      /// original exception and not this wrapper's own type or stack.
      /// </summary>
      public override string ToString()
      {
        return myExceptionText;
      }
    }

    //------------------------------------
    public void BeforeLibaryLoad(string libraryName)
    {
    }

    /// <summary>
    /// The load and build hooks have empty bodies, so raising them only has the cost of the call or
    /// of crossing into the target domain.
    /// </summary>
    public void AfterLibraryLoad(string libraryName)
    {
    }

    public void BeforePsiBuilt(string libraryName)
    {
    }

    public void AfterPsiBuilt(string libraryName)
    {
    }

    public void BeforeCompletion()
    {
    }

    public void AfterCompletion()
    {
    }

    /// <summary>
    /// Also reached through RaiseBeforeProcessing.
    /// </summary>
    public void BeforeTransferringLibraries()
    {
    }
    
    public void AfterTransferringLibraries()
    {
    }

    public void SignalToTaskList(string info)
    {
      // Resolved in the domain that runs this method, which for a cross-domain raise is the target
      // domain.
      TaskList taskList = TaskList.Instance;
      taskList.AddTask(info, TaskPriority.NORMAL);
    }

    public void LogExceptionSilently(string exceptionText)
    {
      Logger.LogExceptionSilently(new DummyException(exceptionText));
    }

    //-------------------------------------
    // methods, which should be called from other application domains
    public void RaiseBeforeLibraryLoad(string libraryName, AppDomain domain)
    {
      // When the target is the current domain, the hook is called directly and no helper is
      // serialized.
      if (domain == AppDomain.CurrentDomain)
      {
        BeforeLibaryLoad(libraryName);
        return;
      }

      // The helper and this handler are copied into the target domain, so the hook runs there on
      // copies and not on this instance.
      LibraryLoadHelper helper = new LibraryLoadHelper(libraryName, this);
      domain.DoCallBack(new CrossAppDomainDelegate(helper.BeforeLibraryLoad));
    }

    public void RaiseAfterLibraryLoad(string libraryName, AppDomain domain)
    {
      if (domain == AppDomain.CurrentDomain)
      {
        AfterLibraryLoad(libraryName);
        return;
      }

      LibraryLoadHelper helper = new LibraryLoadHelper(libraryName, this);
      domain.DoCallBack(new CrossAppDomainDelegate(helper.AfterLibraryLoad));
    }

    public void RaiseBeforePsiBuilt(string libraryName, AppDomain domain)
    {
      if (domain == AppDomain.CurrentDomain)
      {
        BeforePsiBuilt(libraryName);
        return;
      }

      LibraryLoadHelper helper = new LibraryLoadHelper(libraryName, this);
      domain.DoCallBack(new CrossAppDomainDelegate(helper.BeforePsiBuilt));
    }

    public void RaiseAfterPsiBuilt(string libraryName, AppDomain domain)
    {
      if (domain == AppDomain.CurrentDomain)
      {
        AfterPsiBuilt(libraryName);
        return;
      }

      LibraryLoadHelper helper = new LibraryLoadHelper(libraryName, this);
      domain.DoCallBack(new CrossAppDomainDelegate(helper.AfterPsiBuilt));
    }

    /// <summary>
    /// Raises the transferring event; no separate processing event exists.
    /// </summary>
    public void RaiseBeforeProcessing(AppDomain domain)
    {
      if (domain == AppDomain.CurrentDomain)
      {
        BeforeTransferringLibraries();
        return;
      }

      // Null string data, because the transferring hook takes no argument.
      LibraryLoadHelper helper = new LibraryLoadHelper(null, this);
      domain.DoCallBack(new CrossAppDomainDelegate(helper.BeforeTransferringLibraries));
    }

    public void RaiseBeforeTransferringLibraries(AppDomain domain)
    {
      if (domain == AppDomain.CurrentDomain)
      {
        BeforeTransferringLibraries();
        return;
      }

      LibraryLoadHelper helper = new LibraryLoadHelper(null, this);
      domain.DoCallBack(new CrossAppDomainDelegate(helper.BeforeTransferringLibraries));
    }

    public void RaiseSignalToTaskList(string message, AppDomain domain)
    {
      if (domain == AppDomain.CurrentDomain)
      {
        SignalToTaskList(message);
        return;
      }

      LibraryLoadHelper helper = new LibraryLoadHelper(message, this);
      domain.DoCallBack(new CrossAppDomainDelegate(helper.SignalToTaskList));
    }

    /// <summary>
    /// The exception is passed as text, so only its string form reaches the target domain.
    /// </summary>
    public void RaiseLogExceptionSilently(Exception e, AppDomain domain)
    {
      if (domain == AppDomain.CurrentDomain)
      {
        // ToString is used even on the local path, so both paths log the same text.
        LogExceptionSilently(e.ToString());
        return;
      }

      // Only the text crosses the boundary; the exception object itself is never sent to the
      // target domain.
      LibraryLoadHelper helper = new LibraryLoadHelper(e.ToString(), this);
      domain.DoCallBack(new CrossAppDomainDelegate(helper.LogExceptionSilently));
    }
  }
}
