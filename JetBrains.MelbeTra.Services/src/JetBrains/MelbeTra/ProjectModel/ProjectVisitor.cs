namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// Visitor over the project model; each element's Accept calls the method for its kind. The
	/// methods do nothing here.
	/// </summary>
	public abstract class ProjectVisitor
	{
		public virtual void VisitSolution(ISolution solution)
		{
		}

		public virtual void VisitProject(IProject project)
		{
		}

		public virtual void VisitProjectItem(IProjectItem projectItem)
		{
		}

		public virtual void VisitProjectFile(IProjectFile projectFile)
		{
		}

		public virtual void VisitAssemblyReference(IAssemblyReference assemblyReference)
		{
		}
	}
}
