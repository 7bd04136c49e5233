using VSLangProj;

using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.ProjectModel
{
	/// <summary>
	/// Marker interface for references to compiled assemblies.
	/// </summary>
	public interface IAssemblyReference : IModuleReference
	{
		/// <summary>
		/// Whether the caches found the assembly the reference names.
		/// </summary>
		bool IsResolved { get; }

		/// <summary>
		/// The assembly the reference names, as the caches found it; null where none was found.
		/// </summary>
		IAssembly ResolveReferencedAssembly();
	}
}
