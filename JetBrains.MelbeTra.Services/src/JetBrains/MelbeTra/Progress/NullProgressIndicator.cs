/*
 * Implements IProgressIndicator with members that ignore every call and an IsCanceled that is
 * always false; SimpleTaskExecutor hands the shared INSTANCE to its tasks.
 */
using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Progress
{
	/// <summary>
	/// Does nothing
	/// </summary>
	public class NullProgressIndicator : IProgressIndicator
	{
		public static readonly NullProgressIndicator INSTANCE = new NullProgressIndicator();

		/// <summary>
		/// Private, so INSTANCE is the only object of this type.
		/// </summary>
		private NullProgressIndicator()
		{
		}

		public void Start( int totalWorkUnits )
		{
		}

		public void Start()
		{
		}

		public void Advance( double units )
		{
		}

		public string CurrentItemText
		{
			set
			{
			}
		}

		public bool IsCanceled
		{
			get { return false; }
		}

		public void Stop()
		{
		}
	}
}
