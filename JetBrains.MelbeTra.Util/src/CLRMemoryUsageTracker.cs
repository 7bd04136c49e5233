/*
 * Raises GC2Detected after the runtime performs a generation-2 collection. On Windows the
 * constructor builds a WMI watcher for changes to this process's CLR memory counter in which the
 * Gen2 collection count rises. Elsewhere no watcher exists, and Start instead polls
 * GC.CollectionCount(2) once a second on a timer. Start, Stop and Dispose each choose their path
 * by whether the watcher was built.
 */
using System;
using System.Diagnostics;
using System.Management;

namespace JetBrains.MelbeTra.Util
{
    /// <summary>
    /// Tracker of CLR memory usage in current process. Raises <see cref="GC2Detected"/> when GC2 has occurred. This class is thread-safe.
    /// </summary>
    public class CLRMemoryUsageTracker : IDisposable
    {
        private ManagementEventWatcher myWatcher;
        private System.Threading.Timer myPollTimer;
        private int myGen2Collections;

        public event EventHandler GC2Detected;

        /// <summary>
        /// The placeholders receive the machine name and the current process name, which is used as
        /// the counter instance name.
        /// </summary>
        private const string ourPath = @"\\{0}\root\CIMV2:Win32_PerfRawData_NETFramework_NETCLRMemory.Name='{1}'";

        public CLRMemoryUsageTracker()
        {
            // Off Windows there is no WMI: the runtime's own count of Gen2 collections is polled
            // as often instead (see Start).
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return;
            string path = string.Format(ourPath,
                                        Environment.MachineName,
                                        Process.GetCurrentProcess().ProcessName);
            ManagementPath managementPath = new ManagementPath(path);
            // WITHIN 1 makes WMI check every second, and an event arrives only when the new Gen2
            // count exceeds the previous one.
            string queryString = string.Format(@"SELECT * FROM __InstanceModificationEvent WITHIN 1 WHERE  
            TargetInstance ISA 'Win32_PerfRawData_NETFramework_NETCLRMemory' AND 
            TargetInstance.NumberGen2Collections > PreviousInstance.NumberGen2Collections");

            ManagementScope scope = new ManagementScope(managementPath);
            WqlEventQuery query = new WqlEventQuery(queryString);
            myWatcher = new ManagementEventWatcher(scope, query);
            myWatcher.EventArrived += OnGC2CollectionDetected;
        }

        private void OnGC2CollectionDetected(Object sender, EventArrivedEventArgs e)
        {
            if (GC2Detected != null)
            {
                GC2Detected(this, EventArgs.Empty);
            }
        }

        private void OnPoll(object state)
        {
            int collections = GC.CollectionCount(2);
            // The baseline is taken in Start, so collections before Start never fire; several
            // collections between two polls raise one event, e.g. a count going from 3 to 5 fires
            // once and sets the baseline to 5.
            if (collections > myGen2Collections)
            {
                myGen2Collections = collections;
                // The event itself is always raised with EventArgs.Empty, whichever path detected
                // the collection.
                OnGC2CollectionDetected(this, null);
            }
        }

        public void Start()
        {
            if (myWatcher == null)
            {
                myGen2Collections = GC.CollectionCount(2);
                // The first check runs after 1000 ms and then every 1000 ms, on thread-pool
                // threads.
                myPollTimer = new System.Threading.Timer(new System.Threading.TimerCallback(OnPoll), null, 1000, 1000);
                return;
            }
            myWatcher.Start();
        }

        public void Stop()
        {
            if (myWatcher == null)
            {
                // The null check lets Stop run before Start or twice on the polling path.
                if (myPollTimer != null)
                    myPollTimer.Dispose();
                myPollTimer = null;
                return;
            }
            myWatcher.Stop();
        }

        public void Dispose()
        {
            Stop();
            // Stop runs first so the watcher is halted before it is disposed; on the polling path
            // Stop has already released the timer.
            if (myWatcher != null)
                myWatcher.Dispose();
        }
    }
}
