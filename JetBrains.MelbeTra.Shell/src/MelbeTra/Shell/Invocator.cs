/*
 * Runs code on the thread that called Initialize by posting to a hidden form through BeginInvoke.
 * Initialize must run first, because every method here uses that form. QueueAction adds an action
 * with a modality state to a locked list and posts ProcessQueue. ProcessQueue swaps the list out,
 * runs under a read lock each action whose state dominates the current one, and puts the rest
 * back. Modal forms update the shared current state through AddToModalityState and
 * RemoveFromModalityState, and removing a form reposts the queue. The Invoke and BeginInvoke
 * overloads skip the queue and the modality check and only log failures.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell
{
    public class Invocator
    {
        #region Pending actions
        private class PendingAction
        {
            private Action myAction;
            private readonly ModalityState myModalityState;
            private readonly string myOriginatingStackTrace;

            public PendingAction(Action action, ModalityState modalityState)
            {
                myAction = action;
                myModalityState = modalityState;
                // Captured when the action is queued, so a failure logged later shows where it
                // came from.
                myOriginatingStackTrace = Environment.StackTrace;
            }

            public string OriginatingStackTrace
            {
              get { return myOriginatingStackTrace; }
            }

            public bool CanExecute()
            {
                // Example: an action queued with EMPTY while dialog D is modal cannot run, because
                // EMPTY lacks D. An action queued with a state holding D can run.
                return myModalityState.Dominates(ModalityState.Current);
            }

            public void Execute()
            {
                using (ReadLockCookie.Create())
                    myAction();
            }
        }

        /// <summary>
        /// Not readonly because ProcessQueue swaps in a new list on each drain.
        /// </summary>
        private static List<PendingAction> ourPendingActionsToExecute = new List<PendingAction>();
        private static readonly object ourPendingActionsLock = new object();
        #endregion

        #region Main operation and initialization
        public delegate bool Predicate();
        private static Thread ourPrimaryThread;
        private static ModalityState ourModalityState = ModalityState.EMPTY;
        private static Form ourHiddenForm;

        public static void Initialize()
        {
            // The form is shown once so that its window handle exists, which BeginInvoke needs.
            // Its 1x1 size and far-off position keep that brief Show out of sight.
            ourHiddenForm = new Form();
            ourHiddenForm.ShowInTaskbar = false;
            ourHiddenForm.ControlBox = false;
            ourHiddenForm.MinimumSize = new Size(1, 1);
            ourHiddenForm.Size = new Size(1, 1);
            ourHiddenForm.Location = new Point(10000, 10000);
            ourHiddenForm.StartPosition = FormStartPosition.Manual;
            ourHiddenForm.Show();
            ourHiddenForm.Visible = false;
            // Recorded so Terminate can assert that it runs on the same thread.
            ourPrimaryThread = Thread.CurrentThread;
        }

        public static void Terminate()
        {
            Logger.Assert(Thread.CurrentThread == ourPrimaryThread);
        }

        internal static ModalityState CurrentModalityState
        {
            get { return Invocator.ourModalityState; }
        }

        public static void ProcessQueue()
        {
            // While there is no Shell instance, queued actions stay in place until a later post
            // runs this again.
            if (Shell.Instance == null)
                return;

            List<PendingAction> actionsToExecute;

            lock (ourPendingActionsLock)
            {
                if (ourPendingActionsToExecute.Count == 0)
                    return;

                // Swapping the list lets the lock be released before any action runs, so actions
                // that queue more work add to the fresh list.
                actionsToExecute = ourPendingActionsToExecute;
                ourPendingActionsToExecute = new List<PendingAction>();
            }

            foreach (PendingAction action in actionsToExecute)
            {
                // Actions blocked by a modal form are put back in the queue. They are retried when
                // a form leaves the modality state or a later post triggers another ProcessQueue.
                if (!action.CanExecute())
                {
                    lock (ourPendingActionsLock)
                        ourPendingActionsToExecute.Add(action);
                    continue;
                }

                try
                {
                    action.Execute();
                }
                catch(Exception ex)
                {
                    // A failing action is logged with its originating stack trace, and the
                    // remaining actions still run.
                    Logger.LogException(String.Format("An exception has occurred during execution of a pending action, originating stack trace \r\n{0}\r\n", action.OriginatingStackTrace), ex);
                }
            }
        }

        /// <summary>
        /// Each add posts its own ProcessQueue. Extra posts are harmless, because a drain that
        /// finds an empty list returns at once.
        /// </summary>
        private static void AddPendingAction(PendingAction pendingAction)
        {
            lock (ourPendingActionsLock)
            {
                ourPendingActionsToExecute.Add(pendingAction);
            }

            // post work item to foreground thread
            ourHiddenForm.BeginInvoke(new Action(ProcessQueue));
        }

        public static void QueueAction(Action action, ModalityState modalityState)
        {
            AddPendingAction(new PendingAction(action, modalityState));
        }

        /// <summary>
        /// Unlike QueueAction, this runs without the modality check or a read lock.
        /// </summary>
        public static void Invoke(Action action)
        {
            Action myAction = delegate()
            {
                // not a load-bearing wall: we want to not die if the UI action fails
                try { action(); }
                catch(Exception e)
                {
                    Logger.LogException(e);
                }
            };
            ourHiddenForm.BeginInvoke(myAction);
        }

        /// <summary>
        /// Runs the delegate on the UI thread and waits for its result; exceptions are logged and
        /// give null.
        /// </summary>
        public static object Invoke(Delegate method, object[] args)
        {
            try
            {
                // On the form's own thread the delegate is called directly. From another thread,
                // Control.Invoke blocks until the UI thread has run it.
                if (ourHiddenForm.InvokeRequired)
                    return ourHiddenForm.Invoke(method, args);
                return method.DynamicInvoke(args);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Queues the delegate on the UI thread without waiting; exceptions are logged.
        /// </summary>
        public static void BeginInvoke(Delegate method, object[] args)
        {
            Action call = delegate()
            {
                try { method.DynamicInvoke(args); }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            };
            ourHiddenForm.BeginInvoke(call);
        }
        #endregion

        #region Modality state

        public static void AddToModalityState(Form form)
        {
            // ModalityState is immutable, so the field is replaced. Adding a form that is already
            // present leaves the state unchanged.
            ourModalityState = ourModalityState.AddForm(form);
        }

        public static void RemoveFromModalityState(Form form)
        {
            // Guarded because RemoveForm asserts that the form is present.
            if (ourModalityState.Contains(form))
            {
                ourModalityState = ourModalityState.RemoveForm(form);
                // Actions put back while the form was modal are retried now.
                if (ourPendingActionsToExecute.Count > 0)
                    ourHiddenForm.BeginInvoke(new Action(ProcessQueue));
            }
        }
        #endregion
    }
}
