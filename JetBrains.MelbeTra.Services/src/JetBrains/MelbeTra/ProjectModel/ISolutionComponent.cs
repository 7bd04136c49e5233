using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// Implementors will be notified when solutions gets opened or closed
	/// </summary>
	public interface ISolutionComponent: IComponent
	{						
		/// <summary>
		/// Called once the solution is opened and walked, or when the component joins a solution that
		/// is already open.
		/// </summary>
		void AfterSolutionOpened();
		/// <summary>
		/// Called before the solution closes, or before the component leaves a solution that stays
		/// open.
		/// </summary>
		void BeforeSolutionClosed();
	}

	/// <summary>
	/// A solution component that also takes part in the opening walk of the solution.
	/// </summary>
	public interface ISolutionVisitorComponent: ISolutionComponent
	{
		/// <summary>
		/// Receives the visitor so the component can subscribe to its events before the solution is
		/// walked.
		/// </summary>
		void SolutionBeforeOpened(ISolutionVisitor solutionVisitor);
	}
}
