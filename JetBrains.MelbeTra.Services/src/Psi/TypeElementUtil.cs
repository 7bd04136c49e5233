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

		/// <summary>
		/// The types the ancestor's type parameters stand for in the type (List&lt;int&gt; for the
		/// ICollection&lt;T&gt; of a class deriving from it: T is int); empty for the type itself, null
		/// when the ancestor is none.
		/// </summary>
		public static ISubstitution GetAncestorSubstitution(ITypeElement type, ITypeElement ancestor)
		{
			if (type == null || ancestor == null)
				return null;
			if (type.Equals(ancestor))
				return Substitution.EMPTY;
			foreach (IDeclaredType superType in type.GetSuperTypes())
			{
				ITypeElement superElement = superType.GetTypeElement();
				ISubstitution inSuper = superElement == null ? null : GetAncestorSubstitution(superElement, ancestor);
				if (inSuper == null)
					continue;
				ITypeParameter[] parameters = ancestor.TypeParameters;
				IType[] types = new IType[parameters.Length];
				for (int i = 0; i < parameters.Length; i++)
					types[i] = superType.GetSubstitution().Apply(inSuper.Apply(TypeFactory.CreateType(parameters[i])));
				return new Substitution(parameters, types);
			}
			return null;
		}
	}
}
