/*
 * Checks ReentrantWriterPreferenceReadWriteLock in four ways. Readers and writers on different
 * threads exclude each other, and a thread holding only read locks can re-enter and take the write
 * lock. A write lock transferred to another thread blocks its former owner until it is restored,
 * and releasing an unheld write lock is reported through Logger. Other threads take a lock through
 * TakeOnOtherThread, which signals a ManualResetEvent once it holds the lock. The first two tests
 * share myLock, so each must leave it free.
 */
using System;
using System.Threading;
using JetBrains.MelbeTra.Util.Concurrency;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Tests
{
  [TestFixture]
  public class ReadWriteLockTest
  {
    private readonly ReentrantWriterPreferenceReadWriteLock myLock = new ReentrantWriterPreferenceReadWriteLock();

    /// <summary>
    /// Takes the lock on another thread and reports whether it got it within the time.
    /// </summary>
    private static Thread TakeOnOtherThread(Sync sync, ManualResetEvent taken)
    {
      // The thread holds the lock only long enough to signal; the caller decides by how long it
      // waits whether the lock was free.
      Thread thread = new Thread(delegate()
        {
          sync.Acquire();
          taken.Set();
          sync.Release();
        });
      thread.Start();
      return thread;
    }

    [Test]
    public void ReadersAndWriterExcludeEachOther()
    {
      ManualResetEvent taken = new ManualResetEvent(false);
      myLock.ReadLock.Acquire();
      Thread writer = TakeOnOtherThread(myLock.WriteLock, taken);
      // Going 300 ms without the signal is taken as the writer being blocked; the 5000 ms wait
      // after the release only bounds a hang.
      Assert.IsFalse(taken.WaitOne(300), "a writer waits for the reader");
      myLock.ReadLock.Release();
      Assert.IsTrue(taken.WaitOne(5000));
      writer.Join();

      // The event is reset so that the second half's signal comes from the reader thread, not from
      // the writer's earlier Set.
      taken.Reset();
      myLock.WriteLock.Acquire();
      Thread reader = TakeOnOtherThread(myLock.ReadLock, taken);
      Assert.IsFalse(taken.WaitOne(300), "a reader waits for the writer");
      myLock.WriteLock.Release();
      Assert.IsTrue(taken.WaitOne(5000));
      reader.Join();
    }

    [Test]
    public void SoleReaderReentersAndUpgrades()
    {
      myLock.ReadLock.Acquire();
      myLock.ReadLock.Acquire();
      // The thread holds two read locks and no other thread holds one, so the write lock is
      // granted to it rather than waiting on itself.
      myLock.WriteLock.Acquire();
      Assert.IsTrue(myLock.IsWriteLockAcquired(Thread.CurrentThread));
      myLock.WriteLock.Release();
      // Holds are counted, so after one of the two read releases the thread still holds a read
      // lock.
      myLock.ReadLock.Release();
      Assert.IsTrue(myLock.IsReadLockAcquired(Thread.CurrentThread));
      myLock.ReadLock.Release();
      Assert.IsFalse(myLock.IsReadLockAcquired(Thread.CurrentThread));

      ManualResetEvent taken = new ManualResetEvent(false);
      // Join comes first and then WaitOne(0): the other thread has finished, so the event shows at
      // once whether it got the write lock.
      TakeOnOtherThread(myLock.WriteLock, taken).Join();
      Assert.IsTrue(taken.WaitOne(0), "all holds are gone");
    }

    [Test]
    public void FormerWriterTakesTheWriteLockAgainAfterRestore()
    {
      // A fresh lock keeps the background thread's holds away from myLock.
      ReentrantWriterPreferenceReadWriteLock transferredLock = new ReentrantWriterPreferenceReadWriteLock();
      Thread testThread = Thread.CurrentThread;
      ManualResetEvent transferred = new ManualResetEvent(false);
      ManualResetEvent taken = new ManualResetEvent(false);
      Thread formerWriter = new Thread(delegate()
        {
          transferredLock.WriteLock.Acquire();
          // The former writer still holds the lock it took, so after the transfer its second
          // Acquire has to wait.
          transferredLock.TransferWriteLock(testThread);
          transferred.Set();
          transferredLock.WriteLock.Acquire();
          taken.Set();
          transferredLock.WriteLock.Release();
          transferredLock.WriteLock.Release();
        });
      // The thread is a background thread, so a thread stuck on the lock does not keep the test
      // process alive.
      formerWriter.IsBackground = true;
      formerWriter.Start();
      Assert.IsTrue(transferred.WaitOne(5000));
      Assert.IsFalse(taken.WaitOne(300), "the former writer waits while the lock is transferred");
      // RestoreWriteLock is called on the test thread, which is the thread the lock was
      // transferred to.
      transferredLock.RestoreWriteLock();
      Assert.IsTrue(taken.WaitOne(5000), "after the restore the former writer writes again");
      formerWriter.Join();
      Assert.IsFalse(transferredLock.IsWriteLockAcquired(formerWriter));
    }

    /// <summary>
    /// Records the last exception the logger reports and ignores messages and errors.
    /// </summary>
    private class ExceptionCatcher : ILogEventListener
    {
      public Exception Caught;
      public void OnMessage(string message) {}
      public void OnException(Exception e) { Caught = e; }
      public void OnError(string error) {}
    }

    [Test]
    public void ReleasingAnUnheldLockIsReported()
    {
      // A lock of its own: the failed release leaves its count wrong.
      ReentrantWriterPreferenceReadWriteLock spoiltLock = new ReentrantWriterPreferenceReadWriteLock();
      ExceptionCatcher catcher = new ExceptionCatcher();
      Logger.AppendListener(catcher);
      try
      {
        spoiltLock.WriteLock.Release();
      }
      finally
      {
        // The listener is removed in finally, so it stops collecting even if Release throws.
        Logger.RemoveListener(catcher);
      }
      // The release does not throw into the test; the fault reaches the listener as an
      // InternalErrorException.
      Assert.IsInstanceOf<InternalErrorException>(catcher.Caught);
      StringAssert.Contains("hasn't been acquired", catcher.Caught.Message);
    }
  }
}
