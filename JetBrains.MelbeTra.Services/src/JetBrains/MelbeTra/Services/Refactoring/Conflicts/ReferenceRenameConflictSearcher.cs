/*
 * Detects rename conflicts by performing the rename as a temporary PSI change and checking how
 * references move. A tracker is made for each renamed element before the change. The rename then
 * runs between StartTemporaryChange and FinishTemporaryChange, and each tracker reports references
 * that appeared or disappeared. Every such reference that still resolves is recorded as a
 * conflict. ReferenceCheckResult carries the added and missing reference arrays.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Services.Refactoring.Conflicts
{
  public class ReferenceRenameConflictSearcher : IConflictSearcher
  {
    /// <summary>
    /// Null until SearchConflicts runs, so NonResolveableConflicts must only be read after it.
    /// </summary>
    private ArrayList myConflicts;
    private global::MelbeTra.RenameRefactoring myRenameRefactoring;
    public ReferenceRenameConflictSearcher(global::MelbeTra.RenameRefactoring renameRefactoring)
    {
      myRenameRefactoring = renameRefactoring;
    }

    #region IConflictSearcher Members

    public IConflict[] NonResolveableConflicts
    {
      get
      {
        return (IConflict[]) myConflicts.ToArray(typeof (IConflict));
      }
    }

    /// <summary>
    /// Every conflict found here is reported as non-resolvable, so there is nothing to fix.
    /// </summary>
    public void FixResolveableConflicts()
    {
      // do nothing
    }

    public void SearchConflicts()
    {
      myConflicts = new ArrayList();

      // Trackers are made before the rename so they capture the references as they were.
      ReferenceTracker[] trackers = GetTrackers();

      PsiManager.GetInstance(myRenameRefactoring.Solution).StartTemporaryChange();
      try
      {
        myRenameRefactoring.RenameInternal();
        PerformAnalyze(trackers);
      }
      finally
      {
        // The temporary change is finished even if the rename or the analysis throws.
        PsiManager.GetInstance(myRenameRefactoring.Solution).FinishTemporaryChange();
      }
    }

    private ReferenceTracker[] GetTrackers()
    {
      // trackers[i] pairs with Renames[i]; PerformAnalyze relies on that same index.
      ReferenceTracker[] trackers = new ReferenceTracker[myRenameRefactoring.Renames.Length];
      for (int i = 0; i < myRenameRefactoring.Renames.Length; i++)
      {
        global::MelbeTra.AtomicRename rename = myRenameRefactoring.Renames[i];
        trackers[i] = new ReferenceTracker(rename.DeclaredElement);
      }
      return trackers;
    }

    private void PerformAnalyze(ReferenceTracker[] trackers)
    {
      for (int i = 0; i < trackers.Length; i++)
      {
        ReferenceTracker tracker = trackers [i];
        ReferenceCheckResult checkResult = tracker.TrackChanges(myRenameRefactoring.Renames [i].DeclaredElement);

        foreach (IReference reference in checkResult.AddedReferences) {
          // References that no longer resolve yield no conflict.
          IDeclaredElement declaredElem = reference.Resolve();
          if (declaredElem != null) {
            myConflicts.Add(new ConflictWithDeclaredElement(declaredElem));
          }
        }

        foreach (IReference reference in checkResult.MissingReferences)
        {
          IDeclaredElement declaredElem = reference.Resolve();
          if (declaredElem != null)
          {
            myConflicts.Add(new ConflictWithDeclaredElement(declaredElem));
          }
        }
      }
    }

    #endregion
  }

  /// <summary>
  /// Holds the two arrays as given by the tracker.
  /// </summary>
  public class ReferenceCheckResult
  {
    private IReference[] myAddedReferences;
    private IReference[] myMissingReferences;

    public IReference[] AddedReferences
    {
      get
      {
        return myAddedReferences;
      }
    }

    public IReference[] MissingReferences
    {
      get
      {
        return myMissingReferences;
      }
    }

    public ReferenceCheckResult(IReference[] addedReferences, IReference[] missingReferences)
    {
      myAddedReferences = addedReferences;
      myMissingReferences = missingReferences;
    }
  }
}
