/*
 * A declared element that can report the module containing it.
 */
namespace JetBrains.MelbeTra.Psi
{
	public interface ICompiledElement : IDeclaredElement
	{
		JetBrains.MelbeTra.ProjectModel.IModule GetContainingModule();
	}
}
