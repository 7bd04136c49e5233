/*
 * A project element that refers to a module by name and location, flagged when it is an assembly
 * reference.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel
{
	public interface IModuleReference: IProjectElement
	{
		string Location{get;}
		string Name{get;}
		bool IsAssemblyReference{get;}
	}
}
