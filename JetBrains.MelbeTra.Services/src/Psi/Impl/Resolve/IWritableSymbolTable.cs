/*
 * Extends the read-only symbol table with writes: symbols are added for a scope at a given level,
 * and everything added for a scope can be removed at once.
 */
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve {
    /// <skip/>
  public interface IWritableSymbolTable: ISymbolTable {
    ISymbolInfo AddSymbol(IDeclaredElement declaredElement, IScope scope, int level);
    ISymbolInfo AddSymbol(IDeclaredElementInfo info, IScope scope, int level);
    ISymbolInfo AddSymbol(string alias, IDeclaredElement declaredElement, IScope scope, int level);
    void RemoveSymbols(IScope scope);
  }
}
