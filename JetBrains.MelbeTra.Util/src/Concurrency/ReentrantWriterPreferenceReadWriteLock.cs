/*
 * Implements a reentrant read-write lock in which queued writers hold back new readers, a thread
 * that is the only reader can upgrade to writing, and the writer may also take read holds.
 * ReaderLock and WriterLock share the owner's fields and synchronise on the owner instance itself.
 * Every state change happens under that monitor, while blocking happens outside it on four events
 * that only hint when a recheck may succeed. Per-thread read counts live in ThreadToCountMap.
 * TransferWriteLock and RestoreWriteLock work as a pair: the writer hands its write lock to
 * another thread, which later gives it back with the former owner's hold counts restored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace JetBrains.MelbeTra.Util.Concurrency
{
	/// <summary>
	/// A <see cref="ReadWriteLock"/> that favours access to a writer thread rather than
	/// the reader threads. It also allows these locks to be acquired multiple times by the same
	/// thread.
	/// </summary>
	public class ReentrantWriterPreferenceReadWriteLock : ReadWriteLock
	{
    /// <summary>
    /// Snapshot taken by TransferWriteLock so RestoreWriteLock can put back the former owner's
    /// write and read hold counts; while it is non-null, the former owner's Acquire calls wait
    /// instead of competing.
    /// </summary>
    private class WriteLockTransferCookie
    {
      public readonly Thread FormerWriteLockOwner;
      public readonly Thread NewWriteLockOwner;
      public readonly int FormerOwnerWriteHolds;
      public readonly int FormerOwnerReadHolds;

      public WriteLockTransferCookie(Thread formerWriteLockOwner, Thread newWriteLockOwner, int formerOwnerWriteHolds, int formerOwnerReadHolds)
      {
        FormerWriteLockOwner = formerWriteLockOwner;
        NewWriteLockOwner = newWriteLockOwner;
        FormerOwnerWriteHolds = formerOwnerWriteHolds;
        FormerOwnerReadHolds = formerOwnerReadHolds;
      }
    }

    private class ReaderLock : Sync
    {
      private readonly ReentrantWriterPreferenceReadWriteLock myOwner;
			public ReaderLock(ReentrantWriterPreferenceReadWriteLock owner)
			{
				myOwner = owner;
			}

      public void Acquire()
      {
        Thread thread = Thread.CurrentThread;

        bool isFormerWriteLockOwner;
        int readHolds;
        lock (myOwner)
        {
          readHolds = myOwner.myReaders[thread];
          // Reentrant fast path: a thread already reading, or the active writer, just bumps its
          // count, so a writer can read without releasing and queued writers do not block threads
          // that already read.
          if (readHolds > 0 || ReferenceEquals(thread, myOwner.myActiveWriter))
          {
            myOwner.myReaders[thread] = readHolds + 1;
            return;
          }

          // A thread that handed its write lock away must not queue as an ordinary reader; it
          // waits for RestoreWriteLock, after which it is the writer again and its read is counted
          // on top of the restored holds.
          isFormerWriteLockOwner = myOwner.myWriteLockTransfer != null && ReferenceEquals(myOwner.myWriteLockTransfer.FormerWriteLockOwner, thread);
        }

        if (isFormerWriteLockOwner)
        {
          myOwner.myWriteLockNotTransferredEvent.WaitOne();
          lock (myOwner)
          {
            Logger.Assert(ReferenceEquals(thread, myOwner.myActiveWriter));
            myOwner.myReaders[thread]++;
          }
          return;
        }

        // Events only hint: another thread may get in between WaitOne and taking the monitor, so
        // the condition is rechecked and the wait repeated. A queued writer keeps new readers out
        // even when no writer is active.
        for (;;)
        {
          myOwner.myCanReadEvent.WaitOne();
          lock (myOwner)
            if (myOwner.myActiveWriter == null && myOwner.myWaitingWriters == 0)
            {
              myOwner.myReaders[thread] = 1;
              // With any reader present no plain writer can enter; once there are two readers, the
              // sole-reader upgrade case no longer holds either.
              myOwner.myCanWriteEvent.Reset();
              if (myOwner.myReaders.Count == 2)
                myOwner.myCanWriteExceptOneReaderEvent.Reset();
              return;
            }
        }
      }

      public void Release()
      {
        Thread thread = Thread.CurrentThread;

        int readHolds;
        lock (myOwner)
        {
          readHolds = myOwner.myReaders[thread];
          Logger.Assert(readHolds > 0, "Attempt to release read-lock which hasn't been acquired");
          myOwner.myReaders[thread] = readHolds - 1;

          // The reader count changes only when this thread drops its last hold, since a zero count
          // removes the entry. Count 0 lets any writer try, and Count 1 lets the one remaining
          // reader try to upgrade. While a writer is active the events stay reset.
          if (readHolds == 1 && myOwner.myActiveWriter == null)
            if (myOwner.myReaders.Count == 0)
              myOwner.myCanWriteEvent.Set();
            else if (myOwner.myReaders.Count == 1)
              myOwner.myCanWriteExceptOneReaderEvent.Set();
        }
      }
    }

    private class WriterLock : Sync
    {
      private readonly ReentrantWriterPreferenceReadWriteLock myOwner;
			public WriterLock(ReentrantWriterPreferenceReadWriteLock owner)
			{
				myOwner = owner;
			}

      public void Acquire()
      {
        Thread thread = Thread.CurrentThread;

        bool upgrade;
        int readHolds;
        bool isFormerWriteLockOwner;
        lock (myOwner)
        {
          // free to write if either already the writer or the only reader
          readHolds = myOwner.myReaders[thread];
          upgrade = readHolds > 0;
          // Fast path: the sole reader upgrades in place, or the current writer re-enters.
          // Resetting the events on the first hold keeps new readers and other writers waiting.
          if ((upgrade && myOwner.myReaders.Count == 1) || ReferenceEquals(thread, myOwner.myActiveWriter))
          {
            myOwner.myActiveWriter = thread;
            ++myOwner.myWriteHolds;
            if (myOwner.myWriteHolds == 1)
            {
              myOwner.myCanReadEvent.Reset();
              myOwner.myCanWriteEvent.Reset();
              myOwner.myCanWriteExceptOneReaderEvent.Reset();
            }
            return;
          }

          isFormerWriteLockOwner = myOwner.myWriteLockTransfer != null && ReferenceEquals(myOwner.myWriteLockTransfer.FormerWriteLockOwner, thread);
          if (!isFormerWriteLockOwner)
          {
            // New readers are held back while a writer waits.
            ++myOwner.myWaitingWriters;
            myOwner.myCanReadEvent.Reset();
          }
        }

        if (isFormerWriteLockOwner)
        {
          // Once the write lock is restored, this thread is the writer again.
          myOwner.myWriteLockNotTransferredEvent.WaitOne();
          lock (myOwner)
          {
            Logger.Assert(ReferenceEquals(thread, myOwner.myActiveWriter));
            ++myOwner.myWriteHolds;
          }
          return;
        }

        // An upgrading thread still holds its read count, so it waits until exactly one reader,
        // itself, remains; others wait for none. The check is repeated under the monitor because
        // one Set can wake several waiters.
        for (;;)
        {
          if (upgrade)
            myOwner.myCanWriteExceptOneReaderEvent.WaitOne();
          else
            myOwner.myCanWriteEvent.WaitOne();

          lock (myOwner)
          {
            if (myOwner.myReaders.Count == (upgrade ? 1 : 0) && myOwner.myActiveWriter == null)
            {
              myOwner.myActiveWriter = thread;
              ++myOwner.myWriteHolds;
              --myOwner.myWaitingWriters;
              myOwner.myCanReadEvent.Reset();
              myOwner.myCanWriteEvent.Reset();
              myOwner.myCanWriteExceptOneReaderEvent.Reset();
              break;
            }
          }
        }
      }

      public void Release()
      {
        Thread thread = Thread.CurrentThread;

        int readHolds;
        lock (myOwner)
        {
          if (!ReferenceEquals(thread, myOwner.myActiveWriter))
            Logger.Assert(false, "Attempt to release write-lock which hasn't been acquired, current thread: {0}, lock owner:{1}", thread.Name, (myOwner.myActiveWriter == null ? "null" : myOwner.myActiveWriter.Name));

          // Nested holds unwind one at a time; for example, three Acquire calls need three Release
          // calls before anyone else gets in.
          --myOwner.myWriteHolds;
          if (myOwner.myWriteHolds == 0)
          {
            myOwner.myActiveWriter = null;
            // Readers are let back in only if no writer is queued, which keeps the writer
            // preference.
            if (myOwner.myWaitingWriters == 0)
              myOwner.myCanReadEvent.Set();

            readHolds = myOwner.myReaders[thread];
            // The releasing thread may still hold reads taken while writing or from before an
            // upgrade; then it is the only reader, so only an upgrading writer can proceed.
            if (readHolds == 0)
            {
              Logger.Assert(myOwner.myReaders.Count == 0);
              myOwner.myCanWriteEvent.Set();
              myOwner.myCanWriteExceptOneReaderEvent.Set();
            }
            else
            {
              Logger.Assert(myOwner.myReaders.Count == 1);
              myOwner.myCanWriteExceptOneReaderEvent.Set();
            }
          }
        }
      }
    }

    /// <summary>
    /// Maps threads to read hold counts with two parallel lists searched linearly and a one-entry
    /// cache of the last thread touched. A thread with count zero has no entry, so Count is the
    /// number of threads currently holding reads. The getter writes the cache too, so all access
    /// must be under the owner's monitor, as every use here is.
    /// </summary>
    private sealed class ThreadToCountMap
    {
      private readonly ReentrantWriterPreferenceReadWriteLock myOwner;
      private Thread myLastThread;
      private int myLastCounter;
      private ArrayList myThreads = new ArrayList();
      private List<int> myCounters = new List<int>();

      public ThreadToCountMap(ReentrantWriterPreferenceReadWriteLock owner)
      {
        myOwner = owner;
      }

      public int this[Thread thread]
      {
        get
        {
          if (ReferenceEquals(thread, myLastThread))
            return myLastCounter;

          int index = myThreads.IndexOf(thread);
					int counter = (index >= 0) ? myCounters[index] : 0;
          myLastThread = thread;
          myLastCounter = counter;
          return counter;
        }
        set
        {
          // Setting zero removes the entry, and setting an absent thread to zero adds nothing,
          // keeping Count exact. The cache is refreshed either way, so the next read of the same
          // thread skips the search.
          int existingIndex = myThreads.IndexOf(thread);
          if (existingIndex >= 0)
          {
            if (value == 0)
            {
              myThreads.RemoveAt(existingIndex);
							myCounters.RemoveAt(existingIndex);
            }
            else
              myCounters[existingIndex] = value;
          }
          else if (value != 0)
          {
            myThreads.Add(thread);
						myCounters.Add(value);
          }

          myLastThread = thread;
          myLastCounter = value;
        }
      }

      public int Count
      {
        get { return myThreads.Count; }
      }
    }

    private readonly ReaderLock myReaderLock;
    private readonly WriterLock myWriterLock;
    
    /// <summary>
    /// Shared state, read and written only under the lock on this instance: the writer thread and
    /// its nested hold count, how many threads are queued for writing, and the per-thread read
    /// counts.
    /// </summary>
    private Thread myActiveWriter;
		private int myWriteHolds;
    private int myWaitingWriters;
    private ThreadToCountMap myReaders;
    private WriteLockTransferCookie myWriteLockTransfer;

    /// <summary>
    /// A signalled event means the matching acquisition may be possible now; waiters still recheck
    /// the real state under the monitor. The last event is reset for the span of a write-lock
    /// transfer.
    /// </summary>
    private NativeManualResetEvent myCanReadEvent = new NativeManualResetEvent(true, "CanRead");
    private NativeManualResetEvent myCanWriteEvent = new NativeManualResetEvent(true, "CanWrite");
    private NativeManualResetEvent myCanWriteExceptOneReaderEvent = new NativeManualResetEvent(true, "CanWriteExceptOneReader");
    private NativeManualResetEvent myWriteLockNotTransferredEvent = new NativeManualResetEvent(true, "WriteLockNotTransferred");

    public ReentrantWriterPreferenceReadWriteLock()
		{
      myReaderLock = new ReaderLock(this);
      myWriterLock = new WriterLock(this);
      myReaders = new ThreadToCountMap(this);
		}

    public Sync WriteLock
    {
      get { return myWriterLock; }
    }

    public Sync ReadLock
    {
      get { return myReaderLock; }
    }

    /// <summary>
    /// Takes the monitor to read a consistent state, but the answer may already be stale once the
    /// monitor is released.
    /// </summary>
    public bool IsReadLockAcquired(Thread thread)
    {
      lock (this)
        return myReaders[thread] > 0;
    }

    public bool IsWriteLockAcquired(Thread thread)
    {
      lock (this)
        return myActiveWriter == thread;
    }

	  /// <summary>
	  /// The caller must be the active writer with no transfer pending. Its read holds are dropped
	  /// from the map and the other thread becomes writer with one hold. For example, a former
	  /// owner with 2 write holds and 1 read hold is recorded as such, and the new owner starts at
	  /// 1.
	  /// </summary>
	  public void TransferWriteLock(Thread anotherThread)
    {
      lock (this)
      {
        Logger.Assert(myActiveWriter == Thread.CurrentThread);
        Logger.Assert(myWriteLockTransfer == null);

        myWriteLockTransfer = new WriteLockTransferCookie(myActiveWriter, anotherThread, myWriteHolds, myReaders[myActiveWriter]);

        myReaders[myActiveWriter] = 0;
        myActiveWriter = anotherThread;
        myWriteHolds = 1;

        myWriteLockNotTransferredEvent.Reset();
      }
    }

    /// <summary>
    /// Called by the receiving thread while it has its single write hold. It returns the lock with
    /// the former owner's saved counts (2 write and 1 read in the example above), then signals the
    /// event so the former owner's pending Acquire calls continue as writer.
    /// </summary>
    public void RestoreWriteLock()
    {
      lock (this)
      {
        Logger.Assert(myWriteLockTransfer != null);
        Logger.Assert(myActiveWriter == Thread.CurrentThread);
        Logger.Assert(Thread.CurrentThread == myWriteLockTransfer.NewWriteLockOwner);
        Logger.Assert(myWriteHolds == 1, "Imbalance, write holds: {0}", myWriteHolds);

        myActiveWriter = myWriteLockTransfer.FormerWriteLockOwner;
        myWriteHolds = myWriteLockTransfer.FormerOwnerWriteHolds;

        myReaders[myActiveWriter] = myWriteLockTransfer.FormerOwnerReadHolds;

        myWriteLockTransfer = null;
        myWriteLockNotTransferredEvent.Set();
      }
    }
  }
}
