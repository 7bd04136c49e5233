/*
 * Builds a tree from caret-movement items, grouped by namespaces, types and members. It advances
 * to the next usage twice and checks the tree dump, so the compared text records where navigation
 * ends after two steps.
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
  [Ignore("Test doesn't work well on build machine")]
  public class FindResultsViewTest_GoToNext : FindResultsViewTestBase
  {
    override protected void DoTest(IProject project)
    {
      CaretMovement[] caretMovements = GetCaretMovements();
      
      FindResultsViewManager mgr = (FindResultsViewManager) Solution.GetComponent(typeof(FindResultsViewManager));
      IFindResultsView findResView = mgr.ShowResults(new TextualItemsProvider(this, caretMovements, FindResultsItemsDisplayMode.Tree));
      findResView.MergeOccurences = false;
      findResView.Grouping = Grouping.NAMESPACES_TYPES_MEMBERS;
      findResView.GoToNextUsage();
      // The second call moves on from the first call's position; the dump taken next reflects the
      // position after both.
      findResView.GoToNextUsage();
            
      Check("TestGoToNext", findResView.ToString(), "Tree contents check failed");
      
      // The as-cast gives null when the view is not IDisposable, so disposal is then skipped.
      IDisposable disposable = findResView as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
    
          
    [Test]
    public void TestGoToNext()
    {
      DoTestFiles(new string[] { GetTestDataFilePath("TestGoToNext.cs")});
    }
  }
}
