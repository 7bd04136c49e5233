/*
 * A progress indicator that ignores every call, shared through the single INSTANCE because the
 * private constructor blocks other instances; it never reports cancellation and its
 * CurrentItemText can only be set.
 */
using System;
using System.Windows.Forms;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Shell.Progress
{
	public class NullProgressIndicator : IProgressIndicator
	{
        public static readonly NullProgressIndicator INSTANCE = new NullProgressIndicator();

        private NullProgressIndicator()
        {}

        public void Start(int totalWorkUnits)
        {}

        public void Start()
        {}

        public void Advance(double units)
        {}

        public string CurrentItemText
        {
            set {} // do nothing
        }

        public bool IsCanceled
        {
            get
            {
                return false;
            }
        }

        public void Stop()
        {}
    }
}
