/*
 * Checks ReentrantWriterPreferenceReadWriteLock by running timed threads that append to a shared
 * log, then comparing the log with an expected order of events. AcquireAndRelease runs one thread
 * that waits, takes one or two locks, holds them for set delays and releases them in reverse
 * order. It logs before each acquire and after each acquire and release. Tests start threads with
 * staggered delays of about 100 ms, so one thread reaches the lock while another still holds it.
 * Logs are trimmed before comparison, which makes the leading blank line of each expected string
 * irrelevant. The lock and log are fixture fields shared by all tests, and each test clears the
 * log first.
 */
using System;
using System.Text;
using System.Threading;
using JetBrains.MelbeTra.Util.Concurrency;
using NUnit.Framework;
using Sync = JetBrains.MelbeTra.Util.Concurrency.Sync;

namespace JetBrains.MelbeTra.Util {
  [TestFixture]
  public class ReentrantWriterPreferenceReadWriteLockTest
  {

    /// <summary>
    /// Scripted worker: sleeps myDelay1, takes lock1, sleeps myDelay2, takes lock2 if one was
    /// given, sleeps myDelay3, releases lock2, sleeps myDelay4, then releases lock1.
    /// </summary>
    private class AcquireAndRelease
    {
        private readonly StringBuilder myLogBuilder;
        private readonly Sync myLock1;
        private readonly string myLock1Name;
        private readonly Sync myLock2;
        private readonly string myLock2Name;
        private readonly int myDelay1;
        private readonly int myDelay2;
        private readonly int myDelay3;
        private readonly int myDelay4;

        /// <summary>
        /// Single-lock form: delay1 is the wait before acquiring, and delay2 becomes the hold time
        /// myDelay3; the other two delays are zero.
        /// </summary>
        public AcquireAndRelease(
          StringBuilder logBuilder, Sync @lock, string lockName, int delay1, int delay2)
        {
          myLogBuilder = logBuilder;
          myLock1 = @lock;
          myLock1Name = lockName;
          myLock2 = null;
          myLock2Name = null;
          myDelay1 = delay1;
          myDelay3 = delay2;
          myDelay2 = myDelay4 = 0;
        }

        public AcquireAndRelease(
          StringBuilder logBuilder, Sync lock1, string lock1Name, Sync lock2, string lock2Name, 
          int delay1, int delay2, int delay3, int delay4)
        {
          myLogBuilder = logBuilder;
          myLock1 = lock1;
          myLock1Name = lock1Name;
          myLock2 = lock2;
          myLock2Name = lock2Name;
          myDelay1 = delay1;
          myDelay2 = delay2;
          myDelay3 = delay3;
          myDelay4 = delay4;
        }

        public Thread StartThread()
        {
          Thread thread = new Thread(Run);
          thread.Start();
          return thread;
        }

        private void Run()
        {
          Thread.Sleep(myDelay1);
          // Logged before Acquire, so a blocked thread shows an Acquiring line with no matching
          // acquired line until the holder releases.
          myLogBuilder.Append("Acquiring " + myLock1Name + "...\r\n");
          myLock1.Acquire();
          // The short pause after Acquire returns lets the thread that just released append its
          // released line first, so the log shows the release before this acquisition.
          Thread.Sleep(1);
          myLogBuilder.Append(myLock1Name + " acquired\r\n");

          Thread.Sleep(myDelay2);
          if (myLock2 != null)
          {
            myLogBuilder.Append("Acquiring " + myLock2Name + "...\r\n");
            myLock2.Acquire();
            Thread.Sleep(1);
            myLogBuilder.Append(myLock2Name + " acquired\r\n");
          }

          Thread.Sleep(myDelay3);
          if (myLock2 != null)
          {
            myLock2.Release();
            myLogBuilder.Append(myLock2Name + " released\r\n");
          }

          Thread.Sleep(myDelay4);
          myLock1.Release();
          myLogBuilder.Append(myLock1Name + " released\r\n");
        }
    }

    /// <summary>
    /// NUnit runs all tests of a fixture on one instance by default, so a test that left this lock
    /// held would disturb later tests.
    /// </summary>
    private readonly JetBrains.MelbeTra.Util.Concurrency.ReentrantWriterPreferenceReadWriteLock
      myLock = new JetBrains.MelbeTra.Util.Concurrency.ReentrantWriterPreferenceReadWriteLock();
    private readonly StringBuilder myLogBuilder = new StringBuilder();
    
    [Test]
    public void TestReadVsWrite()
    {
      DoTestLocksConflict(myLock.ReadLock, myLock.WriteLock);
    }

    [Test]
    public void TestWriteVsRead()
    {
      DoTestLocksConflict(myLock.WriteLock, myLock.ReadLock);
    }

    [Test]
    public void TestWriteVsWrite()
    {
      DoTestLocksConflict(myLock.WriteLock, myLock.WriteLock);
    }

    [Test]
    public void TestReadVsRead()
    {
      DoTestLocksDoNotConflict(myLock.ReadLock, myLock.ReadLock);
    }

    [Test]
    public void TestReentrantRead()
    {
      // thread1 takes ReadLock twice at once and holds it for 200 ms. It then drops the inner
      // hold, waits 100 ms and drops the outer hold at about 300 ms. thread2 asks for WriteLock at
      // 100 ms.
      myLogBuilder.Length = 0;
      Thread thread1 = new AcquireAndRelease(
        myLogBuilder, myLock.ReadLock, "ReadLock", myLock.ReadLock, "ReadLock", 
        0, 0, 200, 100).StartThread();
      Thread thread2 = new AcquireAndRelease(myLogBuilder, myLock.WriteLock, "WriteLock", 100, 0).StartThread();
      thread1.Join();
      thread2.Join();

      // WriteLock is granted only after both read holds are released, so releasing one level of a
      // depth-two read hold does not let the writer in.
      String expectedOutput =
          "\r\n" +
          "Acquiring ReadLock...\r\n" +
          "ReadLock acquired\r\n" +
          "Acquiring ReadLock...\r\n" +
          "ReadLock acquired\r\n" +
          "Acquiring WriteLock...\r\n" +
          "ReadLock released\r\n" +
          "ReadLock released\r\n" +
          "WriteLock acquired\r\n" +
          "WriteLock released\r\n";

      Assert.AreEqual(expectedOutput.Trim(), myLogBuilder.ToString().Trim());
      // No thread may keep any hold once its work ends, which also keeps the shared lock clean for
      // later tests.
      Assert.IsFalse(myLock.IsReadLockAcquired(thread1));
      Assert.IsFalse(myLock.IsReadLockAcquired(thread2));
      Assert.IsFalse(myLock.IsWriteLockAcquired(thread1));
      Assert.IsFalse(myLock.IsWriteLockAcquired(thread2));
    }

    [Test]
    public void TestTransferLock()
    {
      // The same thread takes two read holds, then takes the write lock while it still holds them.
      myLock.ReadLock.Acquire();
      myLock.ReadLock.Acquire();
      myLock.WriteLock.Acquire();

      Logger.Assert(myLock.IsWriteLockAcquired(Thread.CurrentThread));

      Thread workerThread = new Thread(delegate()
                                {
                                  Logger.Assert(myLock.IsWriteLockAcquired(Thread.CurrentThread));
                                  // Hands the write lock back to the thread it came from; after
                                  // Join, the main thread owns it again.
                                  myLock.RestoreWriteLock();
                                });
      // Ownership of the write lock moves to workerThread before that thread starts.
      myLock.TransferWriteLock(workerThread);

      Logger.Assert(myLock.IsWriteLockAcquired(workerThread));

      workerThread.Start();
      workerThread.Join();

      Logger.Assert(myLock.IsWriteLockAcquired(Thread.CurrentThread));

      // Releasing the write lock leaves the two read holds, which are then released one at a time.
      myLock.WriteLock.Release();
      Logger.Assert(!myLock.IsWriteLockAcquired(Thread.CurrentThread));

      myLock.ReadLock.Release();
      Logger.Assert(myLock.IsReadLockAcquired(Thread.CurrentThread)); // because we have depth=2
      myLock.ReadLock.Release();
    }

    [Test]
    public void TestTransferLock2()
    {
      // Timeline: thread takes the write lock and transfers it to workerThread at about 0 ms, then
      // asks for a read lock at 100 ms; workerThread restores the write lock at 200 ms.
      myLogBuilder.Length = 0;
      Thread workerThread = new Thread(delegate()
                                {
                                  myLogBuilder.Append("Started workerThread\r\n");
                                  Thread.Sleep(200);
                                  myLogBuilder.Append("Restoring write lock...\r\n");
                                  myLock.RestoreWriteLock();
                                  Thread.Sleep(1);
                                  myLogBuilder.Append("Restored\r\n");
                                });
      Thread thread = new Thread(delegate()
                                {
                                  myLock.WriteLock.Acquire();
                                  myLogBuilder.Append("Transfering write lock...\r\n");
                                  myLock.TransferWriteLock(workerThread);
                                  workerThread.Start();
                                  Thread.Sleep(100);
                                  myLogBuilder.Append("Acquiring read lock...\r\n");
                                  myLock.ReadLock.Acquire();
                                  myLogBuilder.Append("Acquired read lock\r\n");
                                  myLock.ReadLock.Release();
                                  myLock.WriteLock.Release();
                                });
      thread.Start();
      thread.Join();
      workerThread.Join();

      // The read-lock request blocks while workerThread owns the write lock and completes only
      // after RestoreWriteLock. The Sleep(1) after restoring puts Acquired read lock before
      // Restored.
      String expectedOutput =
          "\r\n" +
          "Transfering write lock...\r\n" +
          "Started workerThread\r\n" +
          "Acquiring read lock...\r\n" +
          "Restoring write lock...\r\n" +
          "Acquired read lock\r\n" +
          "Restored\r\n";

      Assert.AreEqual(expectedOutput.Trim(), myLogBuilder.ToString().Trim());
    }

    [Test]
    public void TestUpgradeReadToWrite()
    {
      // thread1 reads, then upgrades to write at once; it holds write for 200 ms and read for 100
      // ms more. thread2 asks to read at 100 ms.
      myLogBuilder.Length = 0;
      Thread thread1 = new AcquireAndRelease(myLogBuilder, myLock.ReadLock, "ReadLock(1)", myLock.WriteLock, "WriteLock(1)", 
        0, 0, 200, 100).StartThread();
      Thread thread2 = new AcquireAndRelease(myLogBuilder, myLock.ReadLock, "ReadLock(2)", 
        100, 0).StartThread();
      thread1.Join();
      thread2.Join();

      // thread2 waits while thread1 holds write. It gets its read hold once the write lock is
      // released, even though thread1 still reads, and finishes before thread1 lets go at about
      // 300 ms.
      String expectedOutput =
          "\r\n" +
          "Acquiring ReadLock(1)...\r\n" +
          "ReadLock(1) acquired\r\n" +
          "Acquiring WriteLock(1)...\r\n" +
          "WriteLock(1) acquired\r\n" +
          "Acquiring ReadLock(2)...\r\n" +
          "WriteLock(1) released\r\n" +
          "ReadLock(2) acquired\r\n" +
          "ReadLock(2) released\r\n" +
          "ReadLock(1) released\r\n";
      Assert.AreEqual(expectedOutput.Trim(), myLogBuilder.ToString().Trim());
      Assert.IsFalse(myLock.IsReadLockAcquired(thread1));
      Assert.IsFalse(myLock.IsReadLockAcquired(thread2));
      Assert.IsFalse(myLock.IsWriteLockAcquired(thread1));
      Assert.IsFalse(myLock.IsWriteLockAcquired(thread2));
    }

    [Test]
    public void TestUpgradeReadToWrite2()
    {
      // thread1 reads at 0 ms and asks for write at 300 ms; thread2 reads at 100 ms and holds
      // until about 400 ms.
      myLogBuilder.Length = 0;
      Thread thread1 = new AcquireAndRelease(myLogBuilder, myLock.ReadLock, "ReadLock(1)", 
        myLock.WriteLock, "WriteLock(1)", 0, 300, 0, 0).StartThread();
      Thread thread2 = new AcquireAndRelease(myLogBuilder, myLock.ReadLock, "ReadLock(2)", 
        100, 300).StartThread();
      thread1.Join();
      thread2.Join();

      // Reads share, so ReadLock(2) is granted while ReadLock(1) is held. The upgrade then waits
      // until the other reader leaves.
      String expectedOutput =
          "\r\n" +
          "Acquiring ReadLock(1)...\r\n" +
          "ReadLock(1) acquired\r\n" +
          "Acquiring ReadLock(2)...\r\n" +
          "ReadLock(2) acquired\r\n" +
          "Acquiring WriteLock(1)...\r\n" +
          "ReadLock(2) released\r\n" +
          "WriteLock(1) acquired\r\n" +
          "WriteLock(1) released\r\n" +
          "ReadLock(1) released\r\n";
      Assert.AreEqual(expectedOutput.Trim(), myLogBuilder.ToString().Trim());
      Assert.IsFalse(myLock.IsReadLockAcquired(thread1));
      Assert.IsFalse(myLock.IsReadLockAcquired(thread2));
      Assert.IsFalse(myLock.IsWriteLockAcquired(thread1));
      Assert.IsFalse(myLock.IsWriteLockAcquired(thread2));
    }

    /// <summary>
    /// Lock1 is held from 0 to about 200 ms, and Lock2 is requested at 100 ms; the expected log
    /// requires Lock2 to wait for Lock1's release. The same lock may be passed twice, as in
    /// TestWriteVsWrite, so two threads on one write lock must still exclude each other.
    /// </summary>
    private void DoTestLocksConflict(Sync lock1, Sync lock2)
    {
      myLogBuilder.Length = 0;
      Thread thread1 = new AcquireAndRelease(myLogBuilder, lock1, "Lock1", 0, 200).StartThread();
      Thread thread2 = new AcquireAndRelease(myLogBuilder, lock2, "Lock2", 100, 0).StartThread();
      thread1.Join();
      thread2.Join();

      String expectedOutput =
          "\r\n" +
          "Acquiring Lock1...\r\n" +
          "Lock1 acquired\r\n" +
          "Acquiring Lock2...\r\n" +
          "Lock1 released\r\n" +
          "Lock2 acquired\r\n" +
          "Lock2 released\r\n";

      Assert.AreEqual(expectedOutput.Trim(), myLogBuilder.ToString().Trim());
    }

    /// <summary>
    /// Same timing as DoTestLocksConflict, but Lock2 must be granted at once and released before
    /// Lock1 lets go at about 200 ms.
    /// </summary>
    private void DoTestLocksDoNotConflict(Sync lock1, Sync lock2)
    {
      myLogBuilder.Length = 0;
      Thread thread1 = new AcquireAndRelease(myLogBuilder, lock1, "Lock1", 0, 200).StartThread();
      Thread thread2 = new AcquireAndRelease(myLogBuilder, lock2, "Lock2", 100, 0).StartThread();
      thread1.Join();
      thread2.Join();

      String expectedOutput =
          "\r\n" +
          "Acquiring Lock1...\r\n" +
          "Lock1 acquired\r\n" +
          "Acquiring Lock2...\r\n" +
          "Lock2 acquired\r\n" +
          "Lock2 released\r\n" +
          "Lock1 released\r\n";

      Assert.AreEqual(expectedOutput.Trim(), myLogBuilder.ToString().Trim());
    }
  }
}
