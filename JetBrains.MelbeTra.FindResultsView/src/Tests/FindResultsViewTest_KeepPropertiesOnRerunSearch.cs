/*
 * Sets the merge and grouping options on a caret-movement tree and moves to the next usage. It
 * then reruns the search and checks the tree, so the compared text shows which view state survives
 * RerunSearch.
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
  public class FindResultsViewTest_KeepPropertiesOnRerunSearch : FindResultsViewTestBase
  {
    override protected void DoTest(IProject project)
    {
      CaretMovement[] caretMovements = GetCaretMovements();
      
      FindResultsViewManager mgr = (FindResultsViewManager) Solution.GetComponent(typeof(FindResultsViewManager));
      IFindResultsView findResView = mgr.ShowResults(new TextualItemsProvider(this, caretMovements, FindResultsItemsDisplayMode.Tree));
      findResView.MergeOccurences = false;
      findResView.Grouping = Grouping.NAMESPACES_TYPES_MEMBERS;
      findResView.GoToNextUsage();
      // The rerun comes after the options and the navigation step. The provider's caret movements
      // are not changed before it, so the rerun starts from the same items.
      findResView.RerunSearch();
            
      Check("TestKeepPropertiesOnRerunSearch", findResView.ToString(), "Tree contents check failed");
      
      // The as-cast gives null when the view is not IDisposable, so disposal is then skipped.
      IDisposable disposable = findResView as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
    
          
    [Test]
    public void TestKeepPropertiesOnRerunSearch()
    {
      DoTestFiles(new string[] { GetTestDataFilePath("TestKeepPropertiesOnRerunSearch.cs")});
    }
  }
}
