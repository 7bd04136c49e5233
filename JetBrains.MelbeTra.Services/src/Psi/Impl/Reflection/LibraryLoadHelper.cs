/*
 * Carries a string and a LibraryEventHandler so library-load stages can be reported through the
 * handler; each public method forwards to the matching handler method, passing the stored string
 * to all of them except BeforeTransferringLibraries.
 */
using System;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  /// <summary>
  /// Being serializable, the helper can be passed by value to another domain, and the handler field
  /// is serialized with it, so the handler must itself be serializable or marshal-by-reference.
  /// </summary>
  [Serializable]
  internal class LibraryLoadHelper
  {
    private string myStringData;
    private LibraryEventHandler myLibraryEventHandler;

    public LibraryLoadHelper(string stringData, LibraryEventHandler libraryEventHandler)
    {
      myStringData = stringData;
      myLibraryEventHandler = libraryEventHandler;
    }

    //----------------------------------------
    // used to execute code in remote application domains (DoCallBack method)
    public void BeforeLibraryLoad()
    {
      myLibraryEventHandler.BeforeLibaryLoad(myStringData);
    }

    public void AfterLibraryLoad()
    {
      myLibraryEventHandler.AfterLibraryLoad(myStringData);
    }

    public void BeforePsiBuilt()
    {
      myLibraryEventHandler.BeforePsiBuilt(myStringData);
    }

    public void AfterPsiBuilt()
    {
      myLibraryEventHandler.AfterPsiBuilt(myStringData);
    }

    public void BeforeTransferringLibraries()
    {
      myLibraryEventHandler.BeforeTransferringLibraries();
    }

    public void SignalToTaskList()
    {
      myLibraryEventHandler.SignalToTaskList(myStringData);
    }

    public void LogExceptionSilently()
    {
      myLibraryEventHandler.LogExceptionSilently(myStringData);
    }
  }
}
