/*
 * Maps a sub-task's own work units onto a fixed share of a parent indicator. Each Advance is
 * scaled and forwarded, item text is copied to the parent, and cancellation is read from the
 * parent. Dispose may be called only once.
 */
using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Progress
{
	/// <summary>
	/// Represents sub-task in another progress indicator
	/// </summary>
	public class SubProgressIndicator : ProgressIndicatorBase, IDisposable
	{
		private readonly IProgressIndicator myOriginalProgress;
		private readonly double myUnitsInOriginal;
		private bool myDisposeInvoked = false;

		public SubProgressIndicator(IProgressIndicator progress, double units)
		{
		    Logger.Assert(units >= 0, "units should not be negative");
		    myOriginalProgress = progress;
			myUnitsInOriginal = units;
		}

		public override void Advance( double units )
		{
			base.Advance( units );
			// With a share of 5 parent units and a total of 20, advancing by 4 moves the parent by
			// 4 * 5 / 20 = 1.
			myOriginalProgress.Advance( units * myUnitsInOriginal / TotalWorkUnits );
		}

		public void Dispose()
		{
		    Logger.Assert( !myDisposeInvoked, "Dispose() should not be invoked twice" );
		    myDisposeInvoked = true;
			
			if ( TotalWorkUnits > 0)
			{
				Stop();
			}
			else
			{
				// With no positive total, no scaled Advance could run, so the whole share is
				// passed to the parent at once.
				myOriginalProgress.Advance( myUnitsInOriginal );
			}
		}

		public override string CurrentItemText
		{
			set
			{
				base.CurrentItemText = value;
				myOriginalProgress.CurrentItemText = value;
			}
		}

		public override bool IsCanceled
		{
			get { return myOriginalProgress.IsCanceled; }
		}
	}
}
