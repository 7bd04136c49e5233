using VSLangProj;

using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// Marker interface for references to compiled assemblies.
	/// </summary>
	public interface IAssemblyReference : IModuleReference
	{
	}
}
