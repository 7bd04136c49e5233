/*
 * A project model element that can name its project.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel
{
	public interface IProjectElement: IProjectModelElement
	{
		IProject GetProject();
	}
}
