using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;

using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Psi {
  public abstract class PsiManager : ProjectEventListener {
    /// <summary>
    /// The manager is one component per solution; the cast fails if the registered component is not
    /// a PsiManager.
    /// </summary>
    public static PsiManager GetInstance(ISolution solution) {
      return (PsiManager) solution.GetComponent(typeof(PsiManager));
    }

    public abstract IFinder Finder { get; }
    public abstract CSharp.ICSharpElementFactory ElementFactory { get; }
    public abstract Predefined Predefined { get; }

    /// <summary>
    /// Shortcut that finds the item's solution, then its manager, to get the parsed file.
    /// </summary>
    public static IFile PsiFile(IProjectItem projectItem) {
      return GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
    }

    public abstract ISolution Solution { get; }

    public abstract IFile GetPsiFile(IProjectItem prjItem);
    public abstract IDeclarationsCache GetDeclarationsCache(DeclarationsCacheScope cacheScope);

    public abstract void CommitAllDocuments();
    public abstract void Commit(IProjectItem prjItem);
    public abstract bool IsCommitted(IProjectItem prjItem);
    public abstract bool IsValid(IFile file);
    public abstract IFile CreateTemporaryFile(IProject project, char[] fileText);

    /// <summary>
    /// Start and finish bracket a temporary change; the flag reports whether one is open.
    /// </summary>
    public abstract void StartTemporaryChange();
    public abstract bool IsTemporaryChangeInProgress { get; }
    public abstract void FinishTemporaryChange();

    public abstract bool DoBulkOperation(BulkOperationHandler handler);

    private Shell.WriteLockCookie myTransactionLock;
    private bool myIsTransactionOpen;

    /// <summary>
    /// Start and commit bracket a transaction (PsiTransactionCookie): the tree edits made between
    /// them are made under one write lock.
    /// </summary>
    public void StartTransaction() {
      myTransactionLock = Shell.WriteLockCookie.Create(true);
      myIsTransactionOpen = true;
    }

    public void CommitTransaction() {
      if (!myIsTransactionOpen)
        return;
      myIsTransactionOpen = false;
      myTransactionLock.Dispose();
    }

    /// <summary>
    /// Runs the handler as a transaction (StartTransaction, CommitTransaction): its tree edits are
    /// made under one write lock. An exception thrown by the handler fails the transaction, and the
    /// result tells why.
    /// </summary>
    public TransactionResult DoTransaction(PsiTransactionHandler handler, params object[] parameters) {
      StartTransaction();
      try {
        handler(parameters);
        return new TransactionResult(null);
      }
      catch (System.Exception e) {
        Util.Logger.LogException(e);
        return new TransactionResult(e.ToString());
      }
      finally {
        CommitTransaction();
      }
    }

    public abstract INamespace GetNamespace(string qname);
    
    /// <summary>
    /// Start and stop bracket a span in which parsing any file raises an assertion.
    /// </summary>
    public abstract void StartAssertOnParsingAnyFile();
    public abstract void StopAssertOnParsingAnyFile();
    
    public abstract bool IsAccessToUncommittedPsiAllowed {
      set; 
    }

    public abstract event PsiChangedEventHandler PsiChanged;
    public abstract event PsiFileCreatedEventHandler PsiFileCreated;

    /// <summary>
    /// Raised after the caches have taken in a change of the PSI, with the file changed (null for a change of the
    /// solution's make-up).
    /// </summary>
    public event CachesChangedHandler CachesChanged;

    protected internal void OnCachesChanged(IProjectFile file) {
      if (CachesChanged != null)
        CachesChanged(file);
    }

    /// <summary>
    /// The caches are built while the solution opens and follow each change of the PSI on the thread that makes it, so
    /// once the documents are committed they hold what the documents say.
    /// </summary>
    public virtual bool WaitForCaches() {
      CommitAllDocuments();
      return true;
    }
  }

  public delegate void PsiTransactionHandler(object[] parameters);

  /// <summary>
  /// How a transaction (PsiManager.DoTransaction) ended: Succeded, or FailureDescription says why
  /// not.
  /// </summary>
  public class TransactionResult {
    private readonly string myFailureDescription;

    public TransactionResult(string failureDescription) {
      myFailureDescription = failureDescription;
    }

    public bool Succeded {
      get { return myFailureDescription == null; }
    }

    public string FailureDescription {
      get { return myFailureDescription; }
    }
  }
  public delegate void CachesChangedHandler(IProjectFile file);
}
