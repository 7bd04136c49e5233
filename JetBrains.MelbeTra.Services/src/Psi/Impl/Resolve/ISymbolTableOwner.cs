/*
 * Contract for an object that hands out a symbol table on request.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Resolve {
    /// <skip/>
  public interface ISymbolTableOwner {
    Psi.Resolve.ISymbolTable GetSymbolTable();
  }
}
