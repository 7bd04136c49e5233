/*
 * Walks a file's elements and resolves each unqualified qualifiable reference against the current
 * symbols, storing the declared element in the manager's resolve cache for that file. Subclasses
 * override VisitQualifiableReference and call the base first so the cache is filled before they
 * read it.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Resolve
{
  /// <summary>
  /// Helper class for resolving all non-qualified references
  /// </summary>
  public class AllNonQualifiedReferencesResolver : Resolver
  {
    internal ResolveCache myCache = null;

    public override void ProcessFile(IFile file)
    {
      // The cache must be set before the base walk, since every visit indexes it.
      myCache = ((PsiManagerImpl)file.GetManager()).ResolveCache(file.IsPhysical());
      base.ProcessFile(file);
    }

    protected override void VisitElement(IElement element)
    {
      foreach (IReference reference in element.GetReferences())
        if (reference is IQualifiableReference && !((IQualifiableReference)reference).IsQualified())
          VisitQualifiableReference((IQualifiableReference)reference);
    }

    protected virtual void VisitQualifiableReference(IQualifiableReference reference)
    {
      // References with no non-null cached element are resolved, so unresolved ones are retried on
      // every visit.
      if (myCache[reference] == null)
      {
        ISymbolTable symbols = reference is IInternalReference
          ? ((IInternalReference)reference).AdaptedSymbolTable(Symbols)
          : Symbols;

        IResolveResult resolveResult = reference.Resolve(symbols, AccessContext);
        if (reference is IInternalReference)
          ((IInternalReference)reference).SetResolveError(resolveResult.ErrorType);
        myCache[reference] = resolveResult.DeclaredElement;
      }
    }
  }
}
