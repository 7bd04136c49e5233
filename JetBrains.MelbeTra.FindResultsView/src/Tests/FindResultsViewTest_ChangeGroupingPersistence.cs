/*
 * Builds a find-results tree from the test data's caret movements and groups it by namespaces,
 * types and members. It then switches the grouping to namespaces and types, and checks the tree
 * text, so the compared dump shows the view after a grouping change.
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
  public class FindResultsViewTest_ChangeGroupingPersistence : FindResultsViewTestBase
  {
    override protected void DoTest(IProject project)
    {
      CaretMovement[] caretMovements = GetCaretMovements();
      
      FindResultsViewManager mgr = (FindResultsViewManager) Solution.GetComponent(typeof(FindResultsViewManager));
      IFindResultsView findResView = mgr.ShowResults(new TextualItemsProvider(this, caretMovements, FindResultsItemsDisplayMode.Tree));
      findResView.MergeOccurences = false;
      findResView.Grouping = Grouping.NAMESPACES_TYPES_MEMBERS;
      // This overrides the assignment just above, so only namespace-and-type grouping is in effect
      // when the dump is taken.
      findResView.Grouping = Grouping.NAMESPACES_TYPES;
            
      Check("TestChangeGroupingPersistence", findResView.ToString(), "Tree contents check failed");
      
      // The as-cast gives null when the view does not implement IDisposable, so disposal is
      // skipped instead of throwing.
      IDisposable disposable = findResView as IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
    
          
    [Test]
    public void TestChangeGroupingPersistence()
    {
      DoTestFiles(new string[] { GetTestDataFilePath("TestChangeGroupingPersistence.cs")});
    }
  }
}
