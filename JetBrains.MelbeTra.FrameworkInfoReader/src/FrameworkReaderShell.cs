/*
 * Gives the command-line reader the base shell's logging and component setup while making every
 * lock and access hook do nothing. The constructor sets up the logger and then initializes
 * components. Every access and lock-held flag reports false, and each lock, grant and assert
 * method returns without acting. InvokeReentrantSafe runs the action at once on the calling
 * thread.
 */
using System;
using System.Threading;
using System.Reflection;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
using Action = JetBrains.MelbeTra.Shell.Action;

namespace JetBrains.MelbeTra.FrameworkInfoReader
{
    public class FrameworkReaderShell : ShellBase
    {
        /// <summary>
        /// The base receives the parsed command line, this assembly, a resource name inside this
        /// assembly's namespace, null and an empty string.
        /// </summary>
        public FrameworkReaderShell(string[] args)
            : base(new CommandLine(args), Assembly.GetExecutingAssembly(), "JetBrains.MelbeTra.FrameworkInfoReader.src.AllAssemblies.xml", null, string.Empty)
        {
            // The logger is set up first so it is ready before component initialization runs.
            Logger.Init();
            InitializeComponents();
        }

        public override ProgramConfigurations ProgramConfiguration
        {
            // Always returns the same configuration, whatever the command line holds.
            get { return ProgramConfigurations.JETBRAINS_ANNOTATIONS;	}
        }

        public override void GrantWriteAccess(Thread thread) {}
        public override void RevokeWriteAccess(Thread thread) {}
        public override void AcquireReadLock() {}
        public override void AcquireWriteLock() {}
        public override void ReleaseReadLock() {}
        public override void ReleaseWriteLock() {}

        public override bool IsTestShell
        {
            get { return false; }
        }

        public override bool IsInInternalMode
        {
            get { return false; }
        }

        public override bool IsInAutomationMode
        {
            get { return false; }
        }

        public override bool IsReadAccessAllowed
        {
            // Reports false even though no lock is ever taken, so code that checks these flags
            // sees no access granted.
            get { return false; }
        }

        public override bool IsWriteAccessAllowed
        {
            get { return false; }
        }

        public override bool IsReadLockHeld
        {
            get { return false; }
        }

        public override bool IsWriteLockHeld
        {
            get { return false; }
        }

        public override void AssertReadAccessAllowed() {}
        public override void AssertWriteAccessAllowed() {}
        /// <summary>
        /// No queueing or reentrancy check: the action runs synchronously before this returns.
        /// </summary>
        public override void InvokeReentrantSafe(Action action)            {action.Invoke();}
        public override void WriteToXml() {}
        public override void TransferWriteLock(Thread anotherThread) {}
        public override void RestoreWriteLock() {}
    }
}
