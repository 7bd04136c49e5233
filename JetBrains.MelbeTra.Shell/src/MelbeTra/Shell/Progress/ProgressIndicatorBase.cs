/*
 * Keeps the progress state shared by indicators: Start or Start(int) must be called once before
 * Advance, units accumulate toward the total, and Stop tops them up to the total. A total of -1
 * marks work of unknown size; Advance asserts against it and Fraction then returns -1. Subclasses
 * override the virtual members to render or forward progress, reading Fraction and TotalWorkUnits
 * to do so.
 */
using System;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell.Progress
{
    public abstract class ProgressIndicatorBase : IProgressIndicator
    {
        public virtual void Start(int totalWorkUnits)
        {
            Logger.Assert( !myStartInvoked, "Start() should not be invoked twice" );
            Logger.Assert( totalWorkUnits >= 0, "totalWorkUnits should be >= 0" );
            myStartInvoked = true;
            myTotalWorkUnits = totalWorkUnits;
            myUnits = 0;
        }

        /// <summary>
        /// Starts progress for indefinite number of work units.
        /// </summary>
        public virtual void Start()
        {
            Logger.Assert( !myStartInvoked, "Start() should not be invoked twice" );
            myStartInvoked = true;
            // -1 marks an unknown total; Fraction and Stop both treat any total not above zero as
            // having no fraction to report or fill.
            myTotalWorkUnits = -1;
        }

        public virtual void Advance(double units)
        {
            Logger.Assert( myStartInvoked, "Advance() without Start()" );
            Logger.Assert( myTotalWorkUnits > 0, "Advance() when no totalWorkUnits set" );
            Logger.Assert( Math.Ceiling(units) >= 0, "units should be non-negative" );
            Logger.Assert( (int) (myUnits + units) <= myTotalWorkUnits, "Cannot Advance() beyond totalWorkUnits" );
            myUnits += units;
        }

        public virtual string CurrentItemText
        {
            get
            {
                return myCurrentItemText;
            }
            set
            {
                myCurrentItemText = value;
            }
        }

        public virtual bool IsCanceled
        {
            get
            {
                return myCanceled;
            }
        }

        public virtual void Cancel()
        {
            myCanceled = true;
        }

        protected double Fraction
        {
            get
            {
                // With 4 of 16 units done this gives 0.25; an unknown or zero total gives -1.
                return myTotalWorkUnits > 0 ? myUnits / myTotalWorkUnits : - 1;
            }
        }

        protected int TotalWorkUnits
        {
            get
            {
                return myTotalWorkUnits;
            }
        }

        public double Units
        {
            get
            {
                return myUnits;
            }
        }

        public virtual void Stop()
        {
            // Completes the progress on stop: with 10 total and 7.5 done it advances 2.5, while an
            // unknown total of -1 gives a negative gap and nothing is advanced.
            if (TotalWorkUnits - Units > 0)
            {
                Advance(TotalWorkUnits - Units);
            }
        }

        private bool myStartInvoked;
        private int myTotalWorkUnits;
        private double myUnits;
        private string myCurrentItemText;
        private bool myCanceled;
    }
}
