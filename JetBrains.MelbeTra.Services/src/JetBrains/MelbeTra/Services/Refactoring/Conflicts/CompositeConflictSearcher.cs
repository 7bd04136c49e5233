/*
 * Holds the conflict searchers and conflict descriptions that refactorings use to check a planned
 * change before applying it. CompositeConflictSearcher passes each call on to every searcher it
 * holds, while QueueConflictSearcher stops at the first searcher that reports conflicts.
 * NewLocalElementConflictSearcher checks one new name against the symbols visible at a point and
 * against the declarations after that point in a scope. It records hard clashes as
 * ConflictWithDeclaredElement and leaves same-named type members to a TypeMemberQualifier.
 * SearchConflicts must run before NonResolveableConflicts or FixResolveableConflicts mean
 * anything.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.Refactoring.Util;

namespace JetBrains.MelbeTra.Services.Refactoring.Conflicts
{
  /// <summary>
  /// Runs each contained searcher in order and merges their conflicts; all searchers run, none
  /// stops the others.
  /// </summary>
  public class CompositeConflictSearcher : IConflictSearcher
  {
    /// <summary>
    /// The given array is stored as is, and its order sets the order of the merged conflicts.
    /// </summary>
    private IConflictSearcher[] myConflictSearchers;

    public CompositeConflictSearcher(IConflictSearcher[] conflictSearchers)
    {
      myConflictSearchers = conflictSearchers;
    }

    /// <summary>
    /// Rebuilt on every read from each searcher's latest results; e.g. searchers holding 1 and 2
    /// conflicts give 3, the first searcher's one first.
    /// </summary>
    public IConflict[] NonResolveableConflicts
    {
      get
      {
        ArrayList result = new ArrayList();

        foreach (IConflictSearcher searcher in myConflictSearchers)
          result.AddRange(searcher.NonResolveableConflicts);

        return (IConflict[]) result.ToArray(typeof (IConflict));
      }
    }

    public void FixResolveableConflicts()
    {
      foreach (IConflictSearcher searcher in myConflictSearchers)
        searcher.FixResolveableConflicts();
    }

    public void SearchConflicts()
    {
      foreach (IConflictSearcher searcher in myConflictSearchers)
        searcher.SearchConflicts();
    }
  }

  public class ConflictWithDeclaredElement : IConflict
  {
    private string myDeclaredElementName;
    public ConflictWithDeclaredElement(IDeclaredElement declaredElement)
    {
      Logger.Assert(declaredElement != null);

      // The name is formatted once here, so Description keeps the name the element had when the
      // conflict was found.
      DeclaredElementPresenter presenter = DeclaredElementPresenter.KIND_QUALIFIED_NAME_PRESENTER;
      myDeclaredElementName = presenter.Format(declaredElement);
    }

    public string Description
    {
      get
      {
        return "Conflict with " + myDeclaredElementName;
      }
    }
  }

  public class ConflictWithDelegateSignature : IConflict
  {
    private string myDelegateName;

    public ConflictWithDelegateSignature(IDelegate d)
    {
      // Like ConflictWithDeclaredElement, the delegate's name is formatted once, when the conflict
      // is created.
      myDelegateName = DeclaredElementPresenter.KIND_QUALIFIED_NAME_PRESENTER.Format(d);
    }

    public string Description
    {
      get
      {
        return "Signature change conflicts with signature of " + myDelegateName;
      }
    }
  }

  /// <summary>
  /// Searches for clashes with a new local name, both with elements already visible at the
  /// insertion point and with declarations from that point on inside the scope.
  /// </summary>
  public class NewLocalElementConflictSearcher : IConflictSearcher
  {
    /// <summary>
    /// A null statement means the whole scope is checked; with a null scope, SearchConflictsAfter
    /// checks nothing.
    /// </summary>
    private IStatement myStatement;
    private string myName;
    /// <summary>
    /// Matched by reference equality, since == on an interface type compares references.
    /// </summary>
    private readonly IDeclaredElement[] myElementsToIgnore;

    /// <summary>
    /// Created on the first same-named type member and not reset by SearchConflicts, so once
    /// created it is always applied by FixResolveableConflicts.
    /// </summary>
    private TypeMemberQualifier myTypeMemberQualifier;
    private ArrayList myUnresolveableConflicts = new ArrayList();
    /// <summary>
    /// Kept alongside myUnresolveableConflicts so that each element is reported once.
    /// </summary>
    private ArrayList myConflictingElements = new ArrayList();
    private IElement myScope;
    
    public NewLocalElementConflictSearcher(IElement scope, IStatement statement, string name, IDeclaredElement[] elementsToIgnore)
    {
      myStatement = statement;
      myName = name;
      myElementsToIgnore = elementsToIgnore;
      myScope = scope;
    }

    public void SearchConflicts()
    {
      // Clearing keeps repeated searches from piling up results; the qualifier is deliberately
      // left in place.
      myUnresolveableConflicts.Clear();
      myConflictingElements.Clear();

      SearchConflictsBefore();
      SearchConflictsAfter();
    }

    private void SearchConflictsBefore()
    {
      // Without a statement the lookup happens at the scope itself.
      OneReferenceResolver resolver = new OneReferenceResolver(myStatement == null ? myScope : myStatement , myName);
      ISymbolTable symbolTable = resolver.GetSymbolTable();
    
      if (symbolTable != null)
      {
        foreach(ISymbolInfo symbolInfo in symbolTable.GetAllSymbolInfos(myName))
        {
          IDeclaredElement declaredElement = symbolInfo.GetDeclaredElement();

          // A type member with the same name is not a hard conflict: its uses can be qualified, so
          // the qualifier is collected once and applied in FixResolveableConflicts.
          if (declaredElement is ITypeMember && myTypeMemberQualifier == null)
          {
            myTypeMemberQualifier = new TypeMemberQualifier(myScope);
            myTypeMemberQualifier.Collect();
          }
          else if (!(declaredElement is ITypeMember))
            AddDeclaredElementConflict(declaredElement);
        }
      }
    }

    /// <summary>
    /// An element met both by the symbol lookup and by the scope walk passes the Contains check
    /// only the first time, so it yields a single conflict.
    /// </summary>
    private void AddDeclaredElementConflict(IDeclaredElement declaredElement)
    {
      bool ignore = false;
      foreach (IDeclaredElement element in myElementsToIgnore)
      {
        if (declaredElement == element)
        {
          ignore = true;
          break;
        }
      }

      //check if already in list
      if (!ignore && !myConflictingElements.Contains(declaredElement))
      {
        myConflictingElements.Add(declaredElement);
        myUnresolveableConflicts.Add(new ConflictWithDeclaredElement(declaredElement));
      }
    }

    private class StatementProcessor : IRecursiveElementProcessor
    {
      private NewLocalElementConflictSearcher mySearcher;
      /// <summary>
      /// Flips to true once and stays true, so the statement, its interior and every later node in
      /// traversal order are checked.
      /// </summary>
      private bool myIsStatementVisited = false;

      public StatementProcessor(NewLocalElementConflictSearcher searcher)
      {
        mySearcher = searcher;
      }

      /// <summary>
      /// Nothing is pruned and ProcessingIsFinished is always false, so the walk covers every
      /// descendant of the scope.
      /// </summary>
      public bool InteriorShouldBeProcessed(IElement element)
      {
        return true;
      }

      public bool ProcessingIsFinished
      {
        get { return false; }
      }

      public void ProcessBeforeInterior(IElement element)
      {
        // A null statement means the whole scope counts; otherwise only declarations from the
        // statement onward in traversal order are checked.
        if (mySearcher.myStatement == null || (!myIsStatementVisited && element.Equals(mySearcher.myStatement)))
          myIsStatementVisited = true;

        if (!myIsStatementVisited)
          return;

        IVariableDeclaration variableDeclaration = element as IVariableDeclaration;
        if (variableDeclaration != null)
        {
          // string.Equals compares ordinally and case-sensitively, so "Count" and "count" do not
          // clash here.
          if (variableDeclaration.DeclaredName.Equals(mySearcher.myName))
            mySearcher.AddDeclaredElementConflict(variableDeclaration.DeclaredElement);
        }

        IConstantDeclaration constantDeclaration = element as IConstantDeclaration;
        if (constantDeclaration != null)
        {
          if (constantDeclaration.DeclaredName.Equals(mySearcher.myName))
            mySearcher.AddDeclaredElementConflict(constantDeclaration.DeclaredElement);
        }
      }

      public void ProcessAfterInterior(IElement element)
      {

      }
    }

    private void SearchConflictsAfter()
    {
      // A fresh processor on each search restarts the visited flag at false.
      if (myScope != null)
        myScope.ProcessDescendants(new StatementProcessor(this));
    }

    #region IConflictSearcher Members

    /// <summary>
    /// Returns a new array holding the conflicts from the last SearchConflicts.
    /// </summary>
    public IConflict[] NonResolveableConflicts
    {
      get
      {
        return (IConflict[]) myUnresolveableConflicts.ToArray(typeof(IConflict));
      }
    }

    /// <summary>
    /// Only same-named type members are fixable, by qualification; every other conflict stays
    /// reported.
    /// </summary>
    public void FixResolveableConflicts()
    {
      if (myTypeMemberQualifier != null)
        myTypeMemberQualifier.FixConflicts();
    }

    #endregion
  }

  /// <summary>
  /// Stops at the first searcher reporting conflicts and reports only those, so later searchers are
  /// checked only against an earlier clean state.
  /// </summary>
  public class QueueConflictSearcher : IConflictSearcher
  {
    private IConflictSearcher[] myConflictSearchers;

    /// <summary>
    /// Holds only the first non-empty result; later searchers' conflicts are never merged in.
    /// </summary>
    private IConflict[] myConflicts;

    public QueueConflictSearcher(IConflictSearcher[] conflictSearchers)
    {
      // Starts empty, so reading conflicts before any search gives zero items rather than null.
      IConflict[] empty = new IConflict[] {};
      myConflicts = empty;
    
      myConflictSearchers = conflictSearchers;
    }

    public IConflict[] NonResolveableConflicts
    {
      get
      {
        return myConflicts;
      }
    }

    /// <summary>
    /// Every searcher searches again before fixing, because earlier fixes may change what later
    /// ones find.
    /// </summary>
    public void FixResolveableConflicts()
    {
      foreach (IConflictSearcher searcher in myConflictSearchers)
      {
        // Conflicts found here are not stored in myConflicts, which keeps the result of the last
        // SearchConflicts.
        searcher.SearchConflicts();
        searcher.FixResolveableConflicts();
      }
    }

    public void SearchConflicts()
    {
      IConflict[] empty = new IConflict[] {};
      myConflicts = empty;

      // E.g. if A finds 0 conflicts and B finds 2, B's 2 are returned and C is never searched.
      foreach (IConflictSearcher searcher in myConflictSearchers)
      {
        searcher.SearchConflicts();
        IConflict[] result = searcher.NonResolveableConflicts;

        if (result.Length > 0)
        {
          myConflicts = result;
          return;
        }
      }
      return;
    }
  }
}
