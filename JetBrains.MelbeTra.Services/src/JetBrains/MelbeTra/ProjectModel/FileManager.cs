/*
 * Abstract solution component that reports each project's root directories and raises
 * ExternalChange for files changed outside the project model. GetInstance looks the registered
 * instance up in a solution, and subclasses implement the open, close and commit hooks alongside
 * the ProjectEventListener callbacks.
 */
using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.ProjectModel
{
	public abstract class FileManager : ProjectEventListener, ISolutionVisitorComponent
	{
		public abstract string[] GetRootDirectories(IProject project);
		public static FileManager GetInstance(ISolution solution)
		{
			return (FileManager) solution.GetComponent(typeof (FileManager));
		}

		public virtual void Init()
		{
		}

		public void Dispose()
		{
		}

		public abstract event ExternalChangeEventHandler ExternalChange;
		public abstract void SolutionBeforeOpened(ISolutionVisitor solutionVisitor);
		public abstract void BeforeSolutionClosed();
		public virtual void AfterSolutionOpened() {}
		public abstract void CommitExternalChanges();
	}
}
