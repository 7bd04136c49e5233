/*
 * Keeps the common state of a progress indicator: a total of work units, the units done so far,
 * the current item text and a cancel flag. Start may be called only once, and it must come before
 * Advance. Start(int) sets a nonnegative total, while Start() sets the total to -1, meaning the
 * work is unknown, so a later Advance fails its assertions. Subclasses read progress through
 * Fraction, TotalWorkUnits and Units, and Stop advances the rest of the way to the total.
 */
using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Progress
{
	/// <summary>
	/// This is abstract class which implements IProgressIndicator and adds
	/// additional features.
	/// </summary>
	public abstract class ProgressIndicatorBase : IProgressIndicator
	{
		protected ProgressIndicatorBase()
		{
		}

		public virtual void Start( int totalWorkUnits )
		{
			Logger.Assert( !myStartInvoked, "Start() should not be invoked twice" );
			Logger.Assert( totalWorkUnits >= 0, "totalWorkUnits should be >= 0" );

			myStartInvoked = true;

			myTotalWorkUnits = totalWorkUnits;
			myUnits = 0;
		}

		public virtual void Start()
		{
			Logger.Assert( !myStartInvoked, "Start() should not be invoked twice" );

			myStartInvoked = true;

			myTotalWorkUnits = -1;
		}

		public virtual void Advance( double units )
		{
			Logger.Assert( myStartInvoked, "Advance() without Start()" );
			Logger.Assert( myTotalWorkUnits > 0, "Advance() when no totalWorkUnits set" );
			Logger.Assert( Math.Ceiling( units ) >= 0, "units should be non-negative" );
			// The sum is truncated to int before the comparison, so with a total of 10, reaching
			// 10.4 still passes but 11.0 fails.
			Logger.Assert( ( (int) ( myUnits + units ) ) <= myTotalWorkUnits, "Cannot Advance() beyond totalWorkUnits" );

			myUnits += units;
		}

		public virtual string CurrentItemText
		{
			get { return myCurrentItemText; }
			set { myCurrentItemText = value; }
		}

		public virtual bool IsCanceled
		{
			get { return myCanceled; }
		}

		public void Cancel()
		{
			myCanceled = true;
		}

		protected double Fraction
		{
			get
			{
				if ( myTotalWorkUnits > 0 )
				{
					// For example, 2.5 units done of a total of 10 gives 0.25.
					return myUnits/myTotalWorkUnits;
				}
				else
				{
					// -1 signals that there is no positive total, as after Start() or Start(0).
					return -1;
				}
			}
		}

		protected string TaskName
		{
			get { return myTaskName; }
		}

		protected int TotalWorkUnits
		{
			get { return myTotalWorkUnits; }
		}

		public double Units
		{
			get { return myUnits; }
		}

		/// <summary>
		/// Advances by the remaining units to reach the total. Without a positive total there is
		/// nothing to advance.
		/// </summary>
		public virtual void Stop()
		{
			if ( TotalWorkUnits > 0 )
			{
				Advance( TotalWorkUnits - Units );
			}
		}

		#region Data members

		int myTotalWorkUnits;
		double myUnits;

		bool myStartInvoked = false;
		string myTaskName = null;
		string myCurrentItemText = null;

		bool myCanceled = false;

		#endregion
	}
}
