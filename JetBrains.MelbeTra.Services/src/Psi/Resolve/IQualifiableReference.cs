/*
 * Reference that may carry a qualifier and resolves against a supplied symbol table and access
 * context.
 */
namespace JetBrains.MelbeTra.Psi.Resolve
{
   public interface IQualifiableReference : IReference
   {
      IResolveResult Resolve(ISymbolTable table, IAccessContext context);
      bool IsQualified();
      IQualifier       GetQualifier();
   }
}
