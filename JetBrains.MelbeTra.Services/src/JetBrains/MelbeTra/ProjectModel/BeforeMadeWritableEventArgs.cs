namespace JetBrains.MelbeTra.ProjectModel
{
	public delegate void BeforeMadeWritableEventHandler(BeforeMadeWritableEventArgs args);

	/// <summary>
	/// The files of a solution that an edit is about to make writable.
	/// </summary>
	public class BeforeMadeWritableEventArgs
	{
		private readonly IProjectItem[] myFiles;

		public BeforeMadeWritableEventArgs(IProjectItem[] files)
		{
			myFiles = files;
		}

		public IProjectItem[] GetFilesToMakeWritable()
		{
			return myFiles;
		}
	}
}
