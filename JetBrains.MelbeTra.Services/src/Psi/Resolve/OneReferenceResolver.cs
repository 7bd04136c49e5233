/*
 * Runs the Resolver walk over a file until one target element is reached, so that Symbols holds
 * what is visible at that point. CreateSymbolTable can narrow the collected symbols to one name or
 * to several names. As in the multiple-reference resolver, only IScope ancestors of the target are
 * entered. GetSymbolTable walks the containing file when the file belongs to a project. For any
 * other element it first collects symbols at the nearest resolve context and then walks the
 * subtree that holds that context. The target is cleared afterwards, so later calls return Symbols
 * without walking again.
 */
using System;

using JetBrains.MelbeTra.Psi.Impl.Resolve;


using JetBrains.DataStructures;
using JetBrains.MelbeTra.Util;


namespace JetBrains.MelbeTra.Psi.Resolve {
  internal class OneReferenceResolver : Resolver {
    IElement myTargetElement = null;
    string myReferenceName = null;
    string[] myReferenceNames = null;
    HashSet myScopeHashset = new HashSet();
    bool myTargetIsVisited = false;

    public OneReferenceResolver(IElement targetElement, string referenceName) {
      Logger.Assert(targetElement != null);
      myReferenceName = referenceName;
      myTargetElement = targetElement;
      FillScopeHashset(myTargetElement);
    }

    /// <summary>
    /// The cast picks the single-name constructor; with a null name, CreateSymbolTable falls
    /// through to an unrestricted SymbolTable.
    /// </summary>
    public OneReferenceResolver(IElement targetElement):this(targetElement, (string)null){}

    public OneReferenceResolver(IElement targetElement, string[] referenceNames) {
      Logger.Assert(targetElement != null);
      myReferenceNames = referenceNames;
      myTargetElement = targetElement;
      FillScopeHashset(myTargetElement);
    }
    
    private void FillScopeHashset(IElement element) {
      ITreeNode node = element.ToTreeNode().Parent;
      while(node != null) {
        if (node.ToElement() is IScope)
          myScopeHashset.Add(node);
        node = node.Parent;
      }
    }

    /// <summary>
    /// Each constructor sets at most one of the two name fields, so at most one branch applies. A
    /// single name is checked first.
    /// </summary>
    protected override IWritableSymbolTable CreateSymbolTable() {
      if (myReferenceName != null)
        return new NameSymbolTable(myReferenceName);
      if (myReferenceNames != null)
        return new MultiNameSymbolTable(myReferenceNames);
      return new SymbolTable();
    }


    protected override void VisitElement(IElement element) {
      if (element.Equals(myTargetElement)) {
        // Setting this makes ProcessingIsFinished true, which lets the base walk stop once the
        // target is reached.
        myTargetIsVisited = true;
      }
    }

    public ISymbolTable GetSymbolTable() {
      if (myTargetElement != null) {
        IFile file = myTargetElement.GetContainingFile();        
        if (file != null && file.GetProject() != null) {
          ProcessFile(file);
        } else {
          // Climbs from the target to the first node that reports a resolve context. If no node
          // does, nothing is walked and Symbols is returned as collected so far.
          ITreeNode currNode = myTargetElement.ToTreeNode();
          ITreeNode resolveContext = null;
          while(currNode != null) {
            resolveContext = ResolveUtil.GetResolveContext(currNode);
            if (resolveContext != null) break;
            currNode = currNode.Parent;
          }
          if (resolveContext != null) {
            // Temporarily retargets to the context element and recurses, so the symbols visible at
            // the context are collected first. The recursive call nulls myTargetElement, which is
            // why the held element is restored afterwards.
            IElement holdElement = myTargetElement;
            myTargetElement = resolveContext.ToElement();
            FillScopeHashset(myTargetElement);
            GetSymbolTable();
            // Clears the flag the recursive walk set, so the walk below runs on until the real
            // target is visited. The scope set now holds the scopes of both ancestor chains.
            myTargetIsVisited = false;
            myTargetElement = holdElement;
            // Walks the subtree of the node that supplied the context, with the same before and
            // after hooks the base walk uses for an interior.
            ProcessBeforeInterior(currNode.ToElement());
            currNode.ToElement().ProcessDescendants(this);
            ProcessAfterInterior(currNode.ToElement());
          }
        }
        // Clearing the target makes any further call skip the walk and just return Symbols.
        myTargetElement = null;
      }
      return Symbols;
    }

    protected override bool ScopeShouldBeVisited(IScope scope) {
      return myScopeHashset.Contains(scope);
    }
    
    public override bool ProcessingIsFinished{
      get
      {
        return myTargetIsVisited;
      }
    }
  }

  
}
