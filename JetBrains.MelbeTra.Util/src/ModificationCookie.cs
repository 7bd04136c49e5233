/*
 * Carries an EnsureWritableResult plus user data, and on Dispose calls every ModificationFinished
 * subscriber with itself.
 */
using System;
using System.Runtime.CompilerServices;

namespace JetBrains.MelbeTra.Util
{
  public class ModificationCookie : UserDataHolder, IDisposable
  {
    EnsureWritableResult myEnsureWritableResult;
    ModificationFinishedHandler modificationFinishedHandler;
    public event ModificationFinishedHandler ModificationFinished 
    {
      // Subscription is synchronized on the instance, so concurrent add and remove calls do not
      // lose handlers.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        modificationFinishedHandler += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        modificationFinishedHandler -= value;
      }
    }
    
    public ModificationCookie(EnsureWritableResult ensureWritableResult)
    {
      myEnsureWritableResult = ensureWritableResult;
    }

    public EnsureWritableResult EnsureWritableResult
    {
      get { return myEnsureWritableResult; }
    }

    #region IDisposable Members

    /// <summary>
    /// Each Dispose call raises the event again; with no subscribers it does nothing.
    /// </summary>
    public void Dispose()
    {
      if (modificationFinishedHandler != null) 
      {
        modificationFinishedHandler(this);
      }
    }      
    #endregion
  }
}
