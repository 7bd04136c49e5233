namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// Walks down from the element it is given: a solution visits its projects, a project and
	/// each item visit their sub items. A file is handed to VisitProjectFile before its sub items.
	/// </summary>
	public class RecursiveProjectVisitor : ProjectVisitor
	{
		public override void VisitSolution(ISolution solution)
		{
			foreach (IProject project in solution.GetAllProjects())
				project.Accept(this);
		}

		public override void VisitProject(IProject project)
		{
			VisitSubItems(project);
		}

		public override void VisitProjectItem(IProjectItem projectItem)
		{
			IProjectFile projectFile = projectItem as IProjectFile;
			if (projectFile != null)
				VisitProjectFile(projectFile);
			VisitSubItems(projectItem);
		}

		private void VisitSubItems(IProjectItem projectItem)
		{
			foreach (IProjectItem subItem in projectItem.GetSubItems())
				subItem.Accept(this);
		}
	}
}
