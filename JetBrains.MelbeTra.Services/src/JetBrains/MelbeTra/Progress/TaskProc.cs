namespace JetBrains.MelbeTra.Progress
{
	/// <summary>
	/// A method that does a task's work with progress; a TaskWithProgress is made from it.
	/// </summary>
	public delegate object TaskProc(IProgressIndicator progress);
}
