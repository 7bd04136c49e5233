/*
 * Resolves a type from a qualified name within one module, and caches the element it finds for
 * later calls. A project module is searched in its project scope. An assembly module is searched
 * in its library scope, then in the whole solution. A solution match counts for an assembly only
 * if it is a compiled element. Any other kind of module gives no scope, and the type stays
 * unresolved.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Types;

namespace JetBrains.MelbeTra.Psi.Impl
{
	internal class DeclaredTypeFromQualifiedName : DeclaredTypeBase
	{
		internal DeclaredTypeFromQualifiedName(string fullQualifiedName, IModule module, PsiManager manager)
		{
			Logger.Assert(fullQualifiedName != null && manager != null);
			// Only CoreDeclaredType may pass a null module, because it supplies its own lookup.
			if(module == null)
				Logger.Assert(this is CoreDeclaredType);
			myFullQualifiedName = fullQualifiedName;
			myModule = module;
			myManager = manager;
		}

		/// <summary>
		/// Here the module must be non-null, since its solution is used to find the PsiManager.
		/// </summary>
		internal DeclaredTypeFromQualifiedName(string fullQualifiedName, IModule module) 
			: this(fullQualifiedName, module, PsiManager.GetInstance(module.GetSolution()))
		{
		}

		public override ITypeElement GetTypeElement()
		{
			if(myTypeElement == null)
			{
				DeclarationsCacheScope scope = null;
				// A module that is neither a project nor an assembly leaves scope null, so the
				// first lookup is skipped.
				if(myModule is IProject)
					scope = DeclarationsCacheScope.ProjectScope((IProject) myModule, true);
				else if(myModule is IAssembly)
					scope = DeclarationsCacheScope.LibraryScope((IAssembly) myModule);
				if(scope != null)
				{
					IDeclaredElementInfo info = myManager.GetDeclarationsCache(scope)[myFullQualifiedName];
					if(info != null)
					{
						myTypeElement = info.GetDeclaredElement() as ITypeElement;
					}
				}

				// The solution-wide retry applies only to assembly modules. A source declaration
				// with the same name is rejected, so an assembly module never resolves to project
				// code.
				if(myTypeElement == null && myModule is IAssembly)
				{
					scope = DeclarationsCacheScope.SolutionScope(myManager.Solution, true);

					IDeclaredElementInfo info = myManager.GetDeclarationsCache(scope)[myFullQualifiedName];
					if(info != null)
					{
						ITypeElement element = info.GetDeclaredElement() as ITypeElement;

						if(element != null && (element is ICompiledElement))
							myTypeElement = element;
					}
				}
			}

			return myTypeElement;
		}

		private readonly IModule myModule;
		/// <summary>
		/// Protected so that CoreDeclaredType can fill the same cache in its own lookup.
		/// </summary>
		protected ITypeElement myTypeElement;
	}
}
