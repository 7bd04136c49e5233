/*
 * Tests backward navigation in the find-results tree. Caret marks from the test data file become
 * textual hits, which the view groups by namespace, type and member. The test then moves forward
 * twice and back once, and compares the view's text dump with the expected text for TestGoToPrev.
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
  public class FindResultsViewTest_GoToPrev : FindResultsViewTestBase
  {
    override protected void DoTest(IProject project)
    {
      CaretMovement[] caretMovements = GetCaretMovements();
      
      FindResultsViewManager mgr = (FindResultsViewManager) Solution.GetComponent(typeof(FindResultsViewManager));
      IFindResultsView findResView = mgr.ShowResults(new TextualItemsProvider(this, caretMovements, FindResultsItemsDisplayMode.Tree));
      // Merging is turned off before grouping, so each hit keeps its own node for navigation to
      // step through.
      findResView.MergeOccurences = false;
      findResView.Grouping = Grouping.NAMESPACES_TYPES_MEMBERS;
      // Two steps forward and one back should leave the first usage selected.
      findResView.GoToNextUsage();
      findResView.GoToNextUsage();
      // Stepping back tests the reverse order across the member groups.
      findResView.GoToPreviousUsage();
            
      Check("TestGoToPrev", findResView.ToString(), "Tree contents check failed");
      
      // The view is disposed only if it implements IDisposable, and only after Check has returned.
      IDisposable disposable = findResView as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
    
          
    [Test]
    public void TestGoToPrev()
    {
      DoTestFiles(new string[] { GetTestDataFilePath("TestGoToPrev.cs")});
    }
  }
}
