/*
 * Maps a nested task's progress onto a fixed slice of a parent indicator: each Advance forwards
 * units scaled by the slice size over the nested total, and Dispose makes sure the parent receives
 * the whole slice. Item text is set on both indicators, and cancellation is read from the parent.
 */
using System;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell.Progress
{
    public class SubProgressIndicator : ProgressIndicatorBase, IDisposable
    {
        public SubProgressIndicator(IProgressIndicator progress, double units)
        {
            Logger.Assert(units >= 0, "units should not be negative");
            myOriginalProgress = progress;
            myUnitsInOriginal = units;
        }

        public override void Advance(double units)
        {
            base.Advance(units);
            if (TotalWorkUnits > 0)
                myOriginalProgress.Advance(units * myUnitsInOriginal / TotalWorkUnits);
        }

        public void Dispose()
        {
            Logger.Assert( !myDisposeInvoked, "Dispose() should not be invoked twice" );
            myDisposeInvoked = true;

            if (TotalWorkUnits > 0)
            {
                // Stop() will do everything we need if we know the number of total units
                Stop();
            }
            else
            {
                // With no known total, including when Start was never called and the total is
                // still 0, the whole slice is added to the parent at once.
                myOriginalProgress.Advance(myUnitsInOriginal);
            }
        }

        public override string CurrentItemText
        {
            get
            {
                return base.CurrentItemText;
            }
            set
            {
                base.CurrentItemText = value;
                myOriginalProgress.CurrentItemText = value;
            }
        }

        public override bool IsCanceled
        {
            get
            {
                return myOriginalProgress.IsCanceled;
            }
        }

        private readonly IProgressIndicator myOriginalProgress;
        private readonly double myUnitsInOriginal;
        private bool myDisposeInvoked;
    }
}
