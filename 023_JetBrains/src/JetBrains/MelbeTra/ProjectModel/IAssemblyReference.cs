using VSLangProj;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.VSIntegration.ProjectModel;

namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// Marker interface for references to compiled assemblies.
	/// </summary>
	public interface IAssemblyReference : IModuleReference
	{
	}
}
