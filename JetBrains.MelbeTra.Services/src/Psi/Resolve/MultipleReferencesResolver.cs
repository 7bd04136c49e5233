/*
 * Resolves a fixed set of references in one walk of the Resolver base class and stores each result
 * in the file's resolve cache. The constructor maps each reference to the element that should be
 * visited and records every IScope ancestor of those elements. ScopeShouldBeVisited then lets the
 * walk enter only scopes that hold a target. VisitElement resolves the unqualified references of
 * target elements that are not yet cached, and ProcessingIsFinished turns true once the number of
 * target visits equals the size of the target set.
 */
using System;

using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Search;

using JetBrains.DataStructures;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Resolve {
  internal class MultipleReferencesResolver : Resolver {
    HashSet myScopeHashset= new HashSet();
    ResolveCache myCache;
    int  myVisitedTargetsCount = 0;
    HashSet myTargetElementsSet;

    public MultipleReferencesResolver(IFile file, IReference[] refs) {
      // Which cache is used depends on whether the file is physical; the cast requires the manager
      // to be a PsiManagerImpl, or it throws InvalidCastException.
      myCache = ((PsiManagerImpl)file.GetManager()).ResolveCache(file.IsPhysical());
      myTargetElementsSet = new HashSet();
      
      foreach (IReference reference in refs){
        IElement element = ElementByReference(reference);
        if (element != null) {
          // All references must lie in the file passed in, since they share that file's cache and
          // are found by walking that file.
          Logger.Assert( element.GetContainingFile() == file);
          myTargetElementsSet.Add(element);
          FillScopeHashset(element);
        }
      }
    }

    /// <summary>
    /// Follows the qualifier chain down to its innermost unqualified reference. For "c" in "a.b.c",
    /// the qualifier "a.b" leads to "b", whose qualifier "a" has none, so the element of "a" is
    /// returned. Non-qualifiable references and qualifiers of other kinds give null, and the
    /// constructor skips them.
    /// </summary>
    private static IElement ElementByReference(IReference reference) {
      IQualifiableReference sourceReference = reference as IQualifiableReference;
      if (sourceReference == null)
        return null;
      IQualifier qualifier = sourceReference.GetQualifier();
      if (qualifier == null)
        return sourceReference.GetElement();
      if (qualifier is IReferenceExpression)
        return ElementByReference(((IReferenceExpression) qualifier).Reference);
      if (qualifier is IReferenceName)
        return ElementByReference(((IReferenceName) qualifier).Reference);
      return null;
    }
    
    private void FillScopeHashset(IElement element) {
      // Starts at the parent, so an element that is itself a scope is not added unless one of its
      // own targets lies deeper.
      ITreeNode node = element.ToTreeNode().Parent;
      while(node != null) {
        if (node.ToElement() is IScope)
          myScopeHashset.Add(node);
        node = node.Parent;
      }
    }
    
    protected override void VisitElement(IElement element) {
      if (myTargetElementsSet.Contains(element)) {
        myVisitedTargetsCount++;
        foreach (IReference reference in element.GetReferences()) {
          if (reference is IQualifiableReference) {
            IQualifiableReference qualifiableReference = (IQualifiableReference) reference;
            // Qualified references and those already cached are left alone, so a reference is
            // resolved at most once while it stays cached.
            if ( !qualifiableReference.IsQualified() && 
              myCache[reference] == null ) {
              // An internal reference may adapt the symbol table collected so far before it
              // resolves against it.
              ISymbolTable adaptedSymbolTable = 
                reference is IInternalReference ?
                ((IInternalReference) reference).AdaptedSymbolTable(Symbols) : 
                Symbols;
              IResolveResult resolvedResult = 
              qualifiableReference.Resolve(adaptedSymbolTable, AccessContext);
              
              // The error type is stored on internal references so it can be read back later along
              // with the cached element.
              if (reference is IInternalReference) {
                ((IInternalReference) reference).SetResolveError(resolvedResult.ErrorType);
              }
              myCache[reference] = resolvedResult.DeclaredElement;
            }
          } 
        }
      }
    }

    protected override bool ScopeShouldBeVisited(IScope scope) {
      return myScopeHashset.Contains(scope);
    }

    public override bool ProcessingIsFinished {
      get {
        // A target element that is visited more than once also raises the count.
        return myVisitedTargetsCount == myTargetElementsSet.Count;
      }
    }
  }



}
