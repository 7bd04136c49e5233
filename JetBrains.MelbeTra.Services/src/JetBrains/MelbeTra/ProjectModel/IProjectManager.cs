/*
 * Keeps the open solutions and the current one, creates, opens and closes solutions, and ensures a
 * project path given as an array of parts exists. Listeners and events report solutions opening
 * and about to close, projects added, removed and renamed, items added, removed, renamed and
 * moved, references added and removed, external changes and changes of project output. It also
 * gets and sets session variables.
 */
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.ProjectModel
{
	public interface IProjectManager : IShellComponent, ISessionPersistence
	{		
		ISolution[] GetSolutions();
		ISolution GetCurrentSolution();
		ISolution CreateSolution(string solutionFilePath);
		ISolution OpenSolution(string solutionFilePath);
		void CloseSolution(ISolution solution);
		IProjectItem EnsureProjectPathExists(string[] projPath);

		void AddListener(ProjectEventListener listener);
		void RemoveListener(ProjectEventListener listener);

		event SolutionOpenedEventHandler SolutionOpened;
		event SolutionBeforeCloseEventHandler SolutionBeforeClose;
		event ProjectAddedEventHandler ProjectAdded;
		event ProjectRemovedEventHandler ProjectRemoved;
		event ProjectRenamedEventHandler ProjectRenamed;

		event ItemAddedEventHandler ItemAdded;
		event ItemRemovedEventHandler ItemRemoved;
		event ItemRenamedEventHandler ItemRenamed;
		event ItemMovedEventHandler ItemMoved;

		event ReferenceAddedEventHandler ReferenceAdded;
		event ReferenceRemovedEventHandler ReferenceRemoved;

		event ExternalChangeEventHandler ExternalChange;

		event ProjectOutputChangedHandler ProjectOutputChanged;		
	}

}
