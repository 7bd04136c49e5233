using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel.Impl
{
	/// <summary>
	/// An item of the engine's own project model (a file of TestProject): it leaves its project.
	/// </summary>
	public abstract class ProjectItemBase : DefaultUserDataHolderImpl
	{
		/// <summary>
		/// The item leaves its project, which tells the solution's listeners and change provider.
		/// </summary>
		public abstract void DoRemove();
	}

	/// <summary>
	/// A project of the engine's own project model (TestProject): a file is made in it.
	/// </summary>
	public abstract class ProjectFolderImpl : DefaultUserDataHolderImpl
	{
		/// <summary>
		/// A new file of the project at the path, which tells the solution's listeners and change
		/// provider.
		/// </summary>
		public abstract IProjectFile DoCreateFile(FileSystemPath path);
	}
}
