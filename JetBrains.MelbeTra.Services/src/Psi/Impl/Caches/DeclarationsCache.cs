/*
 * Gives a scoped view of declared elements. Each query fetches the solution's SymbolCache and
 * passes the stored scope with it, so this class keeps no data beyond the scope.
 */
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
	internal class DeclarationsCache : IDeclarationsCache
	{
		private DeclarationsCacheScope myScope;

		public DeclarationsCache(DeclarationsCacheScope scope)
		{
			myScope = scope;
		}

		private string ProjectName
		{
			get
			{
				// Null when the scope has no project.
				return myScope.Project == null ? null : myScope.Project.Name;
			}
		}

		public IDeclaredElementInfo this[string qualifiedName]
		{
			get {
				return SymbolCache.GetInstance(myScope.Solution)[myScope, qualifiedName];
			}
		}

		public IDeclaredElementInfo[] GetElementsAtQualifiedName(string qualifiedName)
		{
			return SymbolCache.GetInstance(myScope.Solution).GetElementsAtQualifiedName(myScope, qualifiedName);
		}

		public string[] GetAllShortNames()
		{
			return SymbolCache.GetInstance(myScope.Solution).GetAllShortNames(myScope);
		}

		public IDeclaredElementInfo[] GetElementsByShortName(string shortName)
		{
			return SymbolCache.GetInstance(myScope.Solution).GetElementsByShortName(myScope, shortName);
		}

	  /// <summary>
	  /// Looked up by qualified name; a source type's qualified name has no parameter count.
	  /// </summary>
	  public ITypeElement GetTypeElementByCLRName(string clrName)
	  {
	    // Nested-type '+' becomes '.', e.g. "N.Outer+Inner`1" turns into "N.Outer.Inner`1". If
	    // that name is not found, everything from the last backtick on is cut, giving
	    // "N.Outer.Inner". The tick > 0 test keeps a name that starts with a backtick from being
	    // cut to an empty string.
	    string name = clrName.Replace('+', '.');
	    IDeclaredElementInfo info = this[name];
	    int tick = name.LastIndexOf('`');
	    if (info == null && tick > 0)
	      info = this[name.Substring(0, tick)];
	    // A found element that is not a type yields null through the as-cast.
	    return info == null ? null : info.GetDeclaredElement() as ITypeElement;
	  }

	  public IDeclaredElementInfo[] GetPossibleInheritors(string shortTypeName)
	  {
	    return SymbolCache.GetInstance(myScope.Solution).GetPossibleInheritors(myScope,
	      shortTypeName);
	  }
	}
}
