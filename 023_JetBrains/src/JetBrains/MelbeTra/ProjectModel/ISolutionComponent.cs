using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// Implementors will be notified when solutions gets opened or closed
	/// </summary>
	public interface ISolutionComponent: IComponent
	{						
		/// <summary>
		/// Receives the visitor so the component can subscribe to its events before the solution is
		/// walked.
		/// </summary>
		void SolutionBeforeOpened(ISolutionVisitor solutionVisitor);
		/// <summary>
		/// Called before the solution closes.
		/// </summary>
		void SolutionBeforeClosed();
	}
}
