/*
 * An assembly that is both a module and a project model element, with a name and a location.
 */
namespace JetBrains.MelbeTra.ProjectModel
{
	public interface IAssembly : IModule, IProjectModelElement
	{				
		new ISolution GetSolution();
		string Name{get;}
		string Location{get;}
	}
}
