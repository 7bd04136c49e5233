using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// A solution: its projects and its components.
	/// </summary>
	public interface ISolution : IProjectModelElement, IComponentContainer
	{
		IProject CreateProject(string name);
		IProject GetProject(string name);
		/// <summary>
		/// Adds an existing project file to the solution.
		/// </summary>
		IProject AddProject(string projectFilePath);
		/// <summary>
		/// The same, read as a task of the executor.
		/// </summary>
		IProject AddProject(FileSystemPath projectFilePath, Shell.Progress.ITaskExecutor executor);

		void RemoveProject(IProject project);
		IProject[] GetAllProjects();
		/// <summary>
		/// Only the projects at the top of the solution tree, while GetAllProjects also includes
		/// nested ones.
		/// </summary>
		IProject[] GetTopLevelProjects();

		string SolutionFilePath { get; }
		string Name { get; }

		/// <summary>
		/// Finds the item at the file location.
		/// </summary>
		IProjectItem FindProjectItem(string location);

		/// <summary>
		/// The project of the solution's own files, beside those of its projects; null where the
		/// solution can make no project.
		/// </summary>
		IProject SolutionProject { get; }

		/// <summary>
		/// Raised before files of the solution are made writable for an edit (the document
		/// manager's EnsureWritable), so that a version control can check them out.
		/// </summary>
		event BeforeMadeWritableEventHandler MakingWritable;

		/// <summary>
		/// The provider whose changes (ProjectModelChange) the change manager hands on when the
		/// solution's projects and items change.
		/// </summary>
		Shell.IChangeProvider ChangeProvider { get; }
	}
}
