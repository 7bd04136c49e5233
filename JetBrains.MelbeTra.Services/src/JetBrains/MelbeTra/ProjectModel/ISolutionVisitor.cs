namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// When visiting a solution, all callbacks are invoked in the order as they are declared here
	/// </summary>
	public interface ISolutionVisitor
	{		
		/// <summary>
		/// Each "Before" event is raised ahead of the children of the element it names, each
		/// "After" event once they are done.
		/// </summary>
		event ProjectItemVisitedHandler				BeforeProjectItemVisited;
		event ProjectItemVisitedHandler				AfterProjectItemVisited;
		event ProjectVisitedHandler					BeforeProjectVisited;
		event ProjectVisitedHandler					AfterProjectVisited;
		event SolutionVisitedHandler				BeforeSolutionVisited;
		event SolutionVisitedHandler				AfterSolutionVisited;
		/// <summary>
		/// Assembly events come after the solution events.
		/// </summary>
		event AssemblyReferenceVisitedHandler		AssemblyReferenceVisited;
		event BeforeAssembliesVisitedHandler		BeforeAssembliesVisited;
	}
}
