/*
 * Opens a tree on the first two caret movements and moves to the next usage. It then replaces the
 * provider's movements with the third and fourth, reruns the search and checks what the view shows
 * after its items change.
 */
using System;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.TestFramework;
using NUnit.Framework;

namespace JetBrains.MelbeTra.FindResultsView.Tests
{
  [TestFixture]
  public class FindResultsViewTest_RestoreOnRerunSearch : FindResultsViewTestBase
  {
    override protected void DoTest(IProject project)
    {
      CaretMovement[] caretMovements = GetCaretMovements();
      
      FindResultsViewManager mgr = (FindResultsViewManager) Solution.GetComponent(typeof(FindResultsViewManager));
      // The provider is kept in a local so its movements can be replaced later. The test data must
      // supply at least four caret movements, or indexing throws.
      TextualItemsProvider itemsProvider = new TextualItemsProvider(this, new CaretMovement[] { caretMovements[0], caretMovements[1] }, FindResultsItemsDisplayMode.Tree);
      IFindResultsView findResView = mgr.ShowResults(itemsProvider);
      findResView.MergeOccurences = false;
      findResView.Grouping = Grouping.NAMESPACES_TYPES_MEMBERS;
      findResView.GoToNextUsage();
      // This swap happens after GoToNextUsage, so the navigation state was built on movements 0
      // and 1 while the rerun works with movements 2 and 3.
      itemsProvider.SetCaretMovements(new CaretMovement[] { caretMovements[2], caretMovements[3] });
      findResView.RerunSearch();
            
      Check("TestRestoreOnRerunSearch", findResView.ToString(), "Tree contents check failed");
      
      // The as-cast gives null when the view is not IDisposable, so disposal is then skipped.
      IDisposable disposable = findResView as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
    
          
    [Test]
    public void TestRestoreOnRerunSearch()
    {
      DoTestFiles(new string[] { GetTestDataFilePath("TestRestoreOnRerunSearch.cs")});
    }
  }
}
