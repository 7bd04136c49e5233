/*
 * Resolves a core type by its qualified name, looking first in the declarations cache of the
 * resolved mscorlib assembly and then in the solution-wide cache. It reuses the inherited name,
 * manager and cached-element fields. It passes no module to its base, which accepts a null module
 * only for this class.
 */
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Impl;

using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Types;

namespace JetBrains.MelbeTra.Psi.Impl
{
	internal class CoreDeclaredType : DeclaredTypeFromQualifiedName
	{
		internal static IDeclaredType CreateInstance(string name, PsiManager manager)
		{
			return new CoreDeclaredType(name, manager);
		}

		/// <summary>
		/// The null module is accepted only because the base constructor's assertion allows it for
		/// this class.
		/// </summary>
		protected CoreDeclaredType(string qname, PsiManager manager) 
			: base(qname, null, manager)
		{
			mySolution = manager.Solution;
		}

		public override ITypeElement GetTypeElement()
		{
			// Only a found element is cached, so a failed lookup is tried again on every call.
			if(myTypeElement == null)
			{
				IAssemblyReference reference = new AssemblyReference(mySolution, AssemblyReference.MSCORLIB);
				Psi.Impl.Caches.Assembly mscorlib = ModuleManager.GetInstance(mySolution).ResolvedAssembly(reference);

				IDeclaredElementInfo element = null;
				DeclarationsCacheScope scope;
				IDeclarationsCache cache;

				// mscorlib may not resolve, for example when the solution has no such reference;
				// the lookup then goes straight to the solution scope.
				if(mscorlib != null)
				{
					scope = DeclarationsCacheScope.LibraryScope(mscorlib);
					cache = myManager.GetDeclarationsCache(scope);
					element = cache[myFullQualifiedName];
				}

				if(element != null)
				{
					myTypeElement = element.GetDeclaredElement() as ITypeElement;
				}
				else
				{
					// This fallback runs both when mscorlib is missing and when it lacks the name.
					scope = DeclarationsCacheScope.SolutionScope(myManager.Solution, true);
					cache = myManager.GetDeclarationsCache(scope);
					element = cache[myFullQualifiedName];

					if(element != null)
					{
						myTypeElement = element.GetDeclaredElement() as ITypeElement;
					}
				}
			}
			
			return myTypeElement;
		}

		private readonly ISolution mySolution;
	}
}
