/*
 * Any project model element: it accepts a project visitor and names its solution.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel
{
	public interface IProjectModelElement : IUserDataHolder
	{
		void Accept(ProjectVisitor projectVisitor);
		ISolution GetSolution();
	}
}
