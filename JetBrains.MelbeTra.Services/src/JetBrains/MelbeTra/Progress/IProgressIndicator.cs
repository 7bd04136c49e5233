/*
 * Progress of a task: start it with or without a total, advance it, stop it, set the current item
 * text, and check for cancel.
 */
using System;

namespace JetBrains.MelbeTra.Progress
{
	public interface IProgressIndicator
	{
		void Start(int totalWorkUnits);
		void Start();
		void Advance(double units);
		void Stop();

		string CurrentItemText { set; }
		bool IsCanceled { get; }
	}
}
