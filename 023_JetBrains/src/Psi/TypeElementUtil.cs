using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// Utility routines for type declared type elements.
	/// </summary>
	public sealed class TypeElementUtil
	{
		public static ITypeElement GetTypeElement(string qualifiedName, IProject project, string assemblyName)
		{
			// Null when the project has no assembly of that name, so callers must handle null.
			IAssembly assembly = ModuleManagerUtil.GetByName(project, assemblyName);
			if (assembly == null) {
				return null;
			}

			// The created type may not be a declared type; null is returned then rather than an
			// element.
			IDeclaredType declaredType = TypeFactory.CreateTypeInternal(qualifiedName, assembly) as IDeclaredType;
			if (declaredType == null) {
				return null;
			}
			return declaredType.GetTypeElement();
		}
	}
}
