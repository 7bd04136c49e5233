/*
 * Funnels additions to a writable symbol table into two storage hooks that derived tables
 * implement, with RemoveSymbols undoing a scope's additions; the level is passed through
 * unchanged.
 */
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	/// <summary>
	/// Routes every AddSymbol overload to the abstract adders, using the element's short name
	/// unless an alias is given.
	/// </summary>
	internal abstract class WritableSymbolTableBase : SymbolTableBase, IWritableSymbolTable, ISymbolTable
	{
		/// <summary>
		/// Returning null signals the name was not accepted, as the single-name and multi-name
		/// tables do for names outside their set.
		/// </summary>
		protected abstract ISymbolInfo AddSymbolInternal(string name, IDeclaredElementInfo info, IScope scope, int level);
		protected abstract ISymbolInfo AddSymbolInternal(string name, IDeclaredElement element, IScope scope, int level);

		public abstract void RemoveSymbols(IScope scope);

		public ISymbolInfo AddSymbol(IDeclaredElement declaredElement, IScope scope, int level)
		{
			return AddSymbolInternal(declaredElement.ShortName, declaredElement, scope, level);
		}

		public ISymbolInfo AddSymbol(IDeclaredElementInfo elementInfo, IScope scope, int level)
		{
			return AddSymbolInternal(elementInfo.ShortName, elementInfo, scope, level);
		}

		/// <summary>
		/// The alias replaces the short name as the lookup key; element infos have no alias
		/// overload.
		/// </summary>
		public ISymbolInfo AddSymbol(string alias, IDeclaredElement declaredElement, IScope scope, int level)
		{
			return AddSymbolInternal(alias, declaredElement, scope, level);
		}
	}
}
